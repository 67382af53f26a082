/*
 * Opens and closes the LogicalDiskView document as a toggle. IsChecked and Do both find the view
 * by the name "LogicalDiskView"; Do creates and docks it when it is absent and closes it when it
 * is present. Opening needs the mount driver, and without it the action shows a warning and
 * creates nothing. CheckedChanged fires after a view is added and again from the close handler,
 * and RefreshAction listens to it.
 */
using mm.GUI.Views;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Actions;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace mm.GUI.Actions
{
    public class OpenViewActions: BaseGUIAction
    {
        string _appIcon;
        bool _fShowOpenView;
        MountControler _controler;
        IMainContainer _mainContainer;
        IMountManager _mountManager;


        public OpenViewActions(MountControler controler, string appIcon, IMainContainer mainContainer, bool fShowOpenView, IMountManager mountManager)
            :base("Mounted Disk Viewer", "mountdisk", "View")
        {
            _appIcon = appIcon;
            _fShowOpenView = fShowOpenView;
            _controler = controler;
            _mainContainer = mainContainer;

            _mountManager = mountManager;
            
        }

        protected override bool IsChecked()
        {
            LogicalDiskView view = _mainContainer.GetOpenView<LogicalDiskView>("LogicalDiskView", true);
            return view != null;
        }

        public override void Do(object obj)
        {
            LogicalDiskView view = _mainContainer.GetOpenView<LogicalDiskView>("LogicalDiskView", true);
            if (view == null)
            {
                if (!_mountManager.MountDriverIsPresent)
                {
                     MessageBox.Show(_mainContainer.MainForm, " The p2eemnt mount driver is not found. You can't use this functionally without the driver." +
                                " Please install the p2eemnt driver", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                     return;
                }
                view = new LogicalDiskView(_mainContainer, _appIcon, _controler, _fShowOpenView);
                // The name must match the lookup string passed to GetOpenView in these actions, or
                // the open view would not be found.
                view.Name = "LogicalDiskView";
                view.FormClosed += new FormClosedEventHandler(view_FormClosed);
                _mainContainer.AddViewer(view, DockState.Document);
                OnCheckedChanged();
            }
            else
            {
                    // CheckedChanged is not raised here; view_FormClosed raises it once the form
                    // has actually closed.
                    view.Close();
                }
         }

        void view_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogicalDiskView view = sender as LogicalDiskView;
            // Delegates with the same target and method compare equal, so removing a new instance
            // detaches the handler added when the view opened.
            view.FormClosed -= new FormClosedEventHandler(view_FormClosed);
            OnCheckedChanged();
        }

    }
}
