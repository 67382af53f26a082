/*
 * Declares delegate signatures for grid cell events: editable-mode changes, link clicks and cell
 * changes.
 */
namespace LANNERIX.Framework.GUI
{
	using System.Windows.Forms;

	public delegate void EditableModeChangedEvent(int index, TarpanGrid.EditableMode mode);
	public delegate void CellLinkClickedEventHanlder(TarpanGrid.CellLink cell);
	public delegate void CellChangedEvent(TarpanGrid.Cell cell);

}
