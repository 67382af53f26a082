/*
 * Enables "Explore To..." only for one selected disk that has a known source and a real mount
 * point, and opens that mount point's root behind a wait form.
 */
using static mm.GUI.MountControler;
using static mm.GUI.MountControler.DiskColection;
using dorlafen.Controls.Forms;
using dorlafen.Controls;

namespace mm.GUI.Actions
{
    class ExplorerToAction : BaseStorageAction
    {
        public ExplorerToAction(string appIconName, IMountManager mountManager, IMainContainer mainContainer)
            : base("Explore To...", "folder", "View", mainContainer, mountManager, appIconName)
        {
        }

        protected override bool IsEnable()
        {
            if (!base.IsEnable())
            {
                return false;
            }

            if (this.Lenght != 1)
            {
                return false;
            }
            
            if (this[0].sourceType == SourceType.Free || this[0].sourceType == SourceType.Unknown)
            {
                return false;
            }

            if (this[0].mountPoint == " :")
            {
                return false;
            }

            return true;
        }

        public override void Do(object obj)
        {
            // Do relies on IsEnable having allowed exactly one disk, so this[0] is that disk; a
            // backslash is appended, e.g. "E:" becomes "E:\", and Open runs through the wait
            // form's delegate.
            WaitFormHelper.Wait(_mainContainer.MainForm, new DescriptionForm(_appIconName, "Opening...")
                , new dorlafen.Controls.Utils.ThreadFuncDelegate1<string>(Open), this[0].mountPoint + @"\");
        }

        void Open(string path)
        {
            // Process.Start given a folder path hands it to the shell, which opens the folder in a
            // file window.
            System.Diagnostics.Process.Start(path);
        }
    }
}
