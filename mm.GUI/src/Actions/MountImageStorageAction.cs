/*
 * Opens a storage-mount dialog for a disk mount point. The action is enabled only when the mount
 * driver is present, a registration type is set and the base class also allows it. The
 * parameterless Do takes the first selected disk. The three-argument Do shows the dialog modally
 * while holding the mount manager's SyncObject lock, so other code locking that object waits until
 * the dialog closes.
 */
using System.Windows.Forms;
using System.Threading;

using dorlafen.Controls.Forms;

using mm.GUI.Views;

namespace mm.GUI.Actions
{
    class MountImageStorageAction : BaseMountStorageAction
    {
        MountManager _pluginMountManager;
        MountControler _mountControler;
        protected override bool IsEnable()
        {
            if(!_pluginMountManager.MountDriverIsPresent)
                return false;
            
            if(_pluginMountManager.RegisterType == RegisterType.None)
                return false;

            return base.IsEnable();

        }

        public MountImageStorageAction(string appIconName, MountManager pluginMountManager, IMainContainer mainContainer, MountControler mountControler)
            : base("Mount Storage...", "mount_image", "File", mainContainer, pluginMountManager, appIconName)
        {
            _mountControler = mountControler;
            _appIconName = appIconName;
            _pluginMountManager = pluginMountManager;
            _mainContainer = mainContainer;

            // Each change of selection re-raises the enabled state, so IsEnable is checked again
            // against the new selection.
            _mainContainer.SelectedItemChanged+=new SelectedItemChangedHandler(_mainContainer_SelectedItemChangedEx);
        }

        void _mainContainer_SelectedItemChangedEx(object SelectedItem)
        {
            OnEnableChanged();

        }

        public void Do(object obj, string diskMountPoint, string pathOfShellImage) {
            StrorageMountForm f = new StrorageMountForm(diskMountPoint, _pluginMountManager, _appIconName, _mountControler, pathOfShellImage);

            object syncObject = _pluginMountManager.SyncObject;
            Monitor.Enter(syncObject);

            try {
                f.ShowDialog(_mainContainer.MainForm);
            } finally {
                Monitor.Exit(syncObject);
            }
            f.Dispose();
        }

        public override void Do(object obj)
        {
            // With no selected disk there is no mount point to offer, so nothing opens.
            if(Lenght == 0)
                return;

            // The shell image path is passed as null here; only callers of the three-argument
            // overload supply one.
            Do(obj, this[0].mountPoint, null);
        }
    }
}
