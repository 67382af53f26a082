/*
 * Toggles a "Fit Grid" check mark under the View menu and passes each call's argument on to
 * OnFitGrid of the disk list in the LogicalDiskView.
 */
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
using dorlafen.Controls.ListView;

namespace mm.GUI.Actions
{
    class FitGridAction : BaseGUIAction
    {
        IMainContainer mainContainer;  
        LightListView _list;
        bool fChecked;
        public FitGridAction(IMainContainer mainContainer)
            :base("Fit Grid", "", "View")
        {
            this.fChecked = false;
            this.mainContainer = mainContainer;
        }
        protected override bool IsChecked()
        {
            return fChecked;
        }
        public override void Do(object obj)
        {
            // The flag flips on every call without reading the list's state, so the check mark
            // only tracks how many times the action has run.
            fChecked = !fChecked;
            OnCheckedChanged();

            _list = mainContainer.GetOpenView<GUI.Views.LogicalDiskView>("LogicalDiskView", false).ListDisk;

            _list.OnFitGrid(obj);

        }
    }
}
