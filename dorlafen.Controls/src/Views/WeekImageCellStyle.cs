/*
 * Subclasses CellStyle without adding state or behavior, and the constructor is empty.
 */
using Elegant.Grid;


namespace dorlafen.Controls.Views
{
    public class WeekImageCellStyle : CellStyle
    {
        public WeekImageCellStyle()
        {
          
        }
    }
}
