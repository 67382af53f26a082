/*
 * Enables "Read Log..." only when exactly one disk is selected and it comes from storage, then
 * shows that disk's log in a modal form built on the forensic storage manager.
 */
using static mm.GUI.MountControler;
using dorlafen.Controls.Forms;
using dorlafen.Controls;
using System.Windows.Forms;
using dorlafen.Controls.Common;
using static mm.GUI.MountControler.DiskColection;

namespace mm.GUI.Actions
{
    class ReadForensicStorageAction : BaseStorageAction
    {
        IForensicStorageManager _forensicStorageManager;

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

            // Plugin and Remote disks, which the unmount actions accept, are excluded here.
            return this[0].sourceType == SourceType.Storage;
        }

        public ReadForensicStorageAction(string appIconName, IForensicStorageManager forensicStorageManager, IMainContainer mainContainer)
            : base("Read Log...", "read_log", "View", mainContainer, forensicStorageManager, appIconName)
        {
            _forensicStorageManager = forensicStorageManager;
        }

        public override void Do(object obj)
        {
            // this[0] is the single disk IsEnable required; the form is disposed once the dialog
            // closes.
            StorageLogForm logDlg = new StorageLogForm(this[0].mountPoint, _forensicStorageManager, _appIconName);
            logDlg.ShowDialog(_mainContainer.MainForm);
            logDlg.Dispose();
        }
    }
}
