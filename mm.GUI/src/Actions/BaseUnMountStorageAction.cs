/*
 * Decides whether an unmount-style action is enabled: on top of the base checks, every selected
 * disk must come from storage, a plugin or a remote source. UnmountAction inherits this rule and
 * supplies Do.
 */
using static mm.GUI.MountControler.DiskColection;
using static mm.GUI.MountControler;
using dorlafen.Controls.Forms;

namespace mm.GUI.Actions
{
    public abstract class BaseUnMountStorageAction : BaseStorageAction
    {
        public BaseUnMountStorageAction(string name, string iconName, string groupName, IMainContainer mainContainer, IMountManager mountManager, string appIconName)
            : base(name, iconName, groupName, mainContainer, mountManager, appIconName)
        {
        }
        protected override bool IsEnable()
        {
            if (!base.IsEnable())
            {
                return false;
            }

            // With no selection the loop does nothing, so the result is whatever the base check
            // allowed; a single disk of any other type disables the action.
            for (int i = 0; i < this.Lenght; i++)
            {
                Disk disk = this[i];

                if (disk.sourceType != SourceType.Storage &&
                    disk.sourceType != SourceType.Plugin &&
                    disk.sourceType != SourceType.Remote)
                {
                    return false;
                }
            }
            return true;
        }

    }
}
