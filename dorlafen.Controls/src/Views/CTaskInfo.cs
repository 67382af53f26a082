/*
 * A row model for the list view. Each public field carries a Column attribute giving its header
 * and width. The constructor fills the name and description and sets a colour, which WeekImageCell
 * paints as a block.
 */
using dorlafen.Controls.Actions;
using System.Drawing;

namespace dorlafen.Controls.Views
{
    public class CTaskInfo : BaseListActions
    {
        [
            Column("Name", 50),
        ]                
        public string _name = null;

        [
            Column("Description", 100),
        ]      
        public string _desc = null;

        [
            Column("test", 200 ,typeof(WeekImageCell)),
        ]
        public Color obj = default(Color);

        public CTaskInfo(string name, string desc) {
            this._name = name;
            this._desc = desc;
            obj = Color.Red;
        }
    }
}
