/*
 * Force-unmounts every mounted disk after the user confirms, showing a progress description while
 * the mount manager's UnmountAlAnyway runs through WaitFormHelper.
 */
using dorlafen.Controls.Forms;
using System.Windows.Forms;
using dorlafen.Controls;
using dorlafen.Controls.Utils;

namespace mm.GUI.Actions
{
    public class UnmountAllActionForce : BaseStorageAction
    {
        IMountManager _mountManager;
        MountControler _controler;

        protected override bool IsEnable()
        {
            // With no disks mounted the action is disabled at once; otherwise it also needs a
            // selected Disk from the base check.
            if (_controler.MountedDiskCount == 0)
                return false;

            return base.IsEnable();
        }

        public UnmountAllActionForce(string appIconName, IMountManager mountManager, IMainContainer mainContainer, MountControler controler)
            : base("Unmount All Forced", "unmountdisk_all", "File", mainContainer, mountManager, appIconName)
        {
            _mountManager = mountManager;
            _controler = controler;
        }

        public override void Do(object obj)
        {
            // Button2 makes No the default, so pressing Enter cancels the forced unmount.
            if (DialogResult.No ==
                MessageBox.Show(
                _mainContainer.MainForm,
                "Volume may be used. Force unmount?",
                "Warning",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation,
                MessageBoxDefaultButton.Button2))
            {
                return;
            }

            // The main form is passed as the owner of the wait display.
            WaitFormHelper.Wait(_mainContainer.MainForm,
                new DescriptionForm(_appIconName, "All disk forced unmounting in progress"),
                new ThreadFuncDelegate(_mountManager.UnmountAlAnyway));
        }
    }
}
