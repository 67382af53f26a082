/*
 * Force-unmounts each selected disk in turn. Each unmount runs behind a wait form that calls
 * UnmountAnyway on the mount manager with the disk's mount point and id.
 */
using System.Collections.Generic;
using dorlafen.Controls.Forms;
using System.Windows.Forms;
using dorlafen.Controls;
using dorlafen.Controls.Utils;

namespace mm.GUI.Actions
{
    public class UnmountActionForce : BaseUnMountStorageAction
    {
        IMountManager _mountManager;
        public UnmountActionForce(string appIconName, IMountManager mountManager, IMainContainer mainContainer)
            : base("Unmount Forced", "unmountdisk", "File", mainContainer, mountManager, appIconName)
        {
            _mountManager = mountManager;
        }

        public override void Do(object obj)
        {
            // The selection is copied first, so the unmount loop does not read the indexer while
            // disks are being removed.
            List<MountControler.DiskColection.Disk> lstDisk = new List<MountControler.DiskColection.Disk>();
            for (int i = 0; i < Lenght; i++)
            {
                lstDisk.Add(this[i]);
            }

            foreach (MountControler.DiskColection.Disk disk in lstDisk)
                 {
                    // The cast picks the two-argument delegate form, so mountPoint and diskId are
                    // passed as its string and int arguments.
                    WaitFormHelper.Wait(_mainContainer.MainForm, new DescriptionForm(_appIconName, "Disk forced unmounting " 
                                                               + disk.mountPoint + " in progress")
                    , (ThreadFuncDelegate2<string, int>)_mountManager.UnmountAnyway, disk.mountPoint, disk.diskId);

        }
     }
    }

}
