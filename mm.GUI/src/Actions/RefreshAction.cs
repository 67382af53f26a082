/*
 * Runs the mount controller's Refresh, and is enabled only while the LogicalDiskView is open. It
 * follows that state by listening to CheckedChanged on OpenViewActions and re-raising its own
 * enabled state. Any exception from the refresh is shown in an error box instead of propagating.
 */
using System;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
using System.Windows.Forms;

namespace mm.GUI.Actions
{
    public class RefreshAction:BaseGUIAction
    {
        string _appIconName;
        MountControler _mountControler;
        IMainContainer _mainContainer;

#region constructors
        OpenViewActions _openViewActions;
        public RefreshAction(string appIconName, MountControler mountControler, IMainContainer mainContainer,OpenViewActions openViewActions, Keys button):
            base("Refresh", "refresh_mount", "View", button)
        {
            _openViewActions = openViewActions;
            _appIconName = appIconName;
            _mountControler = mountControler;
            _mainContainer = mainContainer;

            // The bool argument is ignored; IsEnable works out the state again from the view
            // lookup.
            openViewActions.CheckedChanged += new dorlafen.Controls.Utils.BoolHandler(openViewActions_CheckedChanged);
        }

        void openViewActions_CheckedChanged(bool fValue)
        {
            OnEnableChanged();
        }
#endregion

        protected override bool IsEnable()
        {
            Views.LogicalDiskView view = _mainContainer.GetOpenView<GUI.Views.LogicalDiskView>("LogicalDiskView", true);
            if(view==null)
                return false;

            return true;
        }

        public override void Do(object obj) {
            try {
                _mountControler.Refresh();
            } catch(Exception e) {
                MessageBox.Show(_mainContainer.MainForm, e.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
