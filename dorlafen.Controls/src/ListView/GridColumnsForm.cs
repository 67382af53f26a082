using System.Windows.Forms;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Controls;

namespace dorlafen.Controls.ListView
{
	/// <summary>
	/// The Columns... dialog of a LightListView: ColumnsForm over the grid's columns in their
	/// screen order (the first one cannot be hidden). Apply, called after OK, gives the grid the
	/// edited visibility, order and widths.
	/// </summary>
	public class GridColumnsForm : ColumnsForm
	{
		private LightListView _list;

		public GridColumnsForm(LightListView list, IUpdater updater)
			: base(false)
		{
			_list = list;
			Column[] columns = new Column[list.Columns.Count];
			for(int i = 0; i < columns.Length; i++)
			{
				Elegant.Grid.Column column = list.Columns[i];
				columns[column.DisplayIndex] = new Column(i, column.Title, column.Visible, column.Width);
			}
			Data = columns;
		}

		public void Apply()
		{
			for(int i = 0; i < Data.Length; i++)
			{
				Elegant.Grid.Column column = _list.Columns[Data[i].index];
				column.Visible = Data[i].visible;
				column.Width = Data[i].width;
				column.DisplayIndex = i;
			}
		}
	}
}
