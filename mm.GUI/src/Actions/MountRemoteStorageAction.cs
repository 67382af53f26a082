/*
 * Offers "Mount Disk..." for a remote source only while the mount driver is present, registration
 * is Full and the remote manager reports a source, then opens a modal mount dialog for the
 * selected disk's mount point.
 */
using System;
using static mm.GUI.MountControler;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Actions;

namespace mm.GUI.Actions
{
    class MountRemoteStorageAction : BaseMountStorageAction
    {
        IRemoteMountManager _remoteMountManager;

        /// <summary>
        /// The remote-specific checks run first, so any of them failing disables the action without
        /// consulting the base rule.
        /// </summary>
        protected override bool IsEnable()
        {
            if (!_remoteMountManager.MountDriverIsPresent)
                return false;

            if (_remoteMountManager.RegisterType != RegisterType.Full)
                return false;

            if (!_remoteMountManager.HasSource)
                return false;

            return base.IsEnable();
        }

        public MountRemoteStorageAction(string appIconName, IRemoteMountManager remoteMountManager, IMainContainer mainContainer)
            :base("Mount Disk...", "mount_agent_disk", "File", mainContainer, remoteMountManager, appIconName)
        {
            _remoteMountManager = remoteMountManager;
            // HasSource can change after construction, so the action listens for it and raises
            // OnEnableChanged to have its enabled state checked again.
            _remoteMountManager.HasSourceChanged += new EventHandler(_remoteMountManager_HasSourceChanged);
        }

        void _remoteMountManager_HasSourceChanged(object sender, EventArgs e)
        {
            OnEnableChanged();
        }

        public override void Do(object obj)
        {
            DiscMountForm mountDlg = new DiscMountForm(this[0].mountPoint, _remoteMountManager, _appIconName);
            mountDlg.ShowDialog(_mainContainer.MainForm);
            mountDlg.Dispose();
        }
    }
}
