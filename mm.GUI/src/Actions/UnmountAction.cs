/*
 * Unmounts each selected disk in turn behind a wait form; when a normal unmount fails the user is
 * asked whether to force it, and Yes runs the forced unmount for that disk. Enablement comes from
 * BaseUnMountStorageAction, so the selected disks are storage, plugin or remote ones.
 */
using System;
using static mm.GUI.MountControler;
using static mm.GUI.MountControler.DiskColection;
using System.Collections.Generic;
using dorlafen.Controls.Forms;
using dorlafen.Controls;
using dorlafen.Controls.Actions;

namespace mm.GUI.Actions
{
    public class UnmountAction : BaseUnMountStorageAction
    {
        IMountManager _mountManager;
        public UnmountAction(string appIconName, IMountManager mountManager, IMainContainer mainContainer)
            : base("Unmount", "unmountdisk", "File", mainContainer, mountManager, appIconName)
        {
            _mountManager = mountManager;
        }

        public override void Do(object obj)
        {
            // The selection is copied first, so Lenght and the indexer are read before any unmount
            // runs and the loop walks this fixed list.
            List<Disk> disks = new List<Disk>();

            for (int i = 0; i < this.Lenght; i++)
            {
                disks.Add(this[i]);
            }

            foreach (Disk disk in disks)
            {  
                try
                {
                    // The title shows only the first character of the mount point, e.g. "E" for
                    // "E:".
                    WaitFormHelper.Wait(_mainContainer.MainForm, new DescriptionForm(_appIconName, "Disk " + disk.mountPoint[0] + " unmounting is in progress"), new dorlafen.Controls.Utils.ThreadFuncDelegate2<string, int>(_mountManager.Unmount), disk.mountPoint, disk.diskId);

                }
                catch(Exception)
                {
                    // Any exception from the normal unmount leads to this prompt; No leaves the
                    // disk mounted and moves on, while an exception from the forced unmount leaves
                    // Do.
                    if (System.Windows.Forms.MessageBox.Show(_mainContainer.MainForm,
                        "This local disk in currently in use. Are you sure you want to unmount it?",
                        "Warning", System.Windows.Forms.MessageBoxButtons.YesNo
                        , System.Windows.Forms.MessageBoxIcon.Warning)  == System.Windows.Forms.DialogResult.Yes)
                    {
                        WaitFormHelper.Wait(_mainContainer.MainForm, new DescriptionForm(_appIconName, "Disk forced unmounting " + disk.mountPoint + " in progress"), new dorlafen.Controls.Utils.ThreadFuncDelegate2<string, int>(_mountManager.UnmountAnyway), disk.mountPoint, disk.diskId);
                    }
                }
            }
        }
    }
}
