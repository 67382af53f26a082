/*
 * Toggles a checked state shown in the View menu. Each run also asks the list in the open
 * LogicalDiskView to apply column grouping, passing along the argument it was run with.
 */
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
using dorlafen.Controls.ListView;
using mm.GUI.Views;

namespace mm.GUI.Actions
{
    public class ColumnGroupingAction : BaseGUIAction
    {
        IMainContainer mainContainer = null;
        LightListView _list = null;
        private bool fChecked;
        public ColumnGroupingAction(IMainContainer mainContainer)
            : base("Columns Grouping", "", "View")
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
            // The flag flips and listeners are told before the view is looked up, so the checked
            // state changes even if the lookup or the list call fails.
            this.fChecked = !this.fChecked;
            OnCheckedChanged();
            _list = mainContainer.GetOpenView<LogicalDiskView>("LogicalDiskView", false).ListDisk;
            _list.OnAllowColumnGroup(obj);
        }
    }
}
