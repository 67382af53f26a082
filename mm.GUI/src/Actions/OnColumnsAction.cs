/*
 * Opens the column dialog of the list in the open LogicalDiskView. It looks the view up again on
 * each call and passes through the argument Do receives.
 */
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
using mm.GUI.Views;
using dorlafen.Controls.ListView;

namespace mm.GUI.Actions
{
    class OnColumnsAction : BaseGUIAction
    {
        IMainContainer mainContainer = null;
        LightListView _list = null;
        public OnColumnsAction(IMainContainer mainContainer, string appIcon)
            : base("Columns...", appIcon, "View")
        {
            this.mainContainer = mainContainer;
        }

        public override void Do(object obj)
        {
            _list = mainContainer.GetOpenView<LogicalDiskView>("LogicalDiskView", false).ListDisk;
            _list.OnColumns(obj);

        }
    }
}
