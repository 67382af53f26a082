/*
 * Menu and toolbar action that runs the mount manager's unmount-all behind a wait form. It is
 * enabled only while the controller reports at least one mounted row. A failed attempt leads to a
 * confirmation, and only Yes starts the forced variant behind a second wait form.
 */
using System;

using dorlafen.Controls.Actions;
using dorlafen.Controls;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Utils;

using System.Windows.Forms;

namespace mm.GUI.Actions
{
    /// <summary>
    /// Unmounts every disk. If the normal attempt throws, the user is asked whether to force the
    /// unmount.
    /// </summary>
    public class UnmountAllAction : BaseStorageAction
    {
        private IMountManager _mountManager;
          
        /// <summary>
        /// Supplies MountedDiskCount, which counts every row with a disk id other than -1, unmapped
        /// rows included.
        /// </summary>
        private MountControler _controler;
        public UnmountAllAction(string appIconName, 
            IMountManager mountManager, IMainContainer mainContainer, MountControler controler):
            base("Unmount All", "unmountdisk_all", "File", mainContainer, mountManager, appIconName)
        {
            _controler = controler;
            _mountManager = mountManager;
        }

        protected override bool IsEnable()
        {
            // The action stays disabled while no row has a disk id.
            if (_controler.MountedDiskCount == 0) return false;
            // Once at least one disk is mounted, the base class decides.
            return base.IsEnable();
        }

        public override void Do(object obj)
        {            
            try
            {
                WaitFormHelper.Wait(_mainContainer.MainForm, 
                    new DescriptionForm(_appIconName, "Disks unmounting is in progress"),
                    _mountManager.UnmountAll);
            }
            catch (Exception)
            {
                // The exception is discarded, so this question appears whatever made the first
                // attempt fail.
                if (DialogResult.Yes == MessageBox.Show(_mainContainer.MainForm,
                    "One or more local disks are currently in use. Do you really want to unmount all disks?",
                        "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    // An exception from the forced unmount is not caught in this method.
                    WaitFormHelper.Wait(_mainContainer.MainForm,
                        new DescriptionForm(_appIconName, "All disk forced unmounting in progress"), 
                            _mountManager.UnmountAlAnyway);
                }

            }
        }
        
    }

}
