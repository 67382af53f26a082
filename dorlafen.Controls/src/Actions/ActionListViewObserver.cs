using System;
using System.Windows.Forms;
using Elegant.Grid;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Observer for rows derived from BaseListActions: the context menu holds the row's
	/// ContextMenuActions, Enter and double-click run the row's DoubleClick action, and a cell's
	/// style goes to the IOnModifyCellStyle of its column.
	/// </summary>
	public class ActionListViewObserver : IObserver
	{
		public void PrepareContextMenu(object obj, ContextMenuStrip strip)
		{
			foreach(IGUIAction action in ((BaseListActions)obj).ContextMenuActions)
			{
				if(action is SplitGUIAction)
					strip.Items.Add(new ToolStripSeparator());
				else
					strip.Items.Add(new ActionToolStripMenuItem(strip, obj, action));
			}
		}

		public void OnKeyUp(object[] items, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Enter)
				OnDoubleClick(items, e);
		}

		/// <summary>Runs the DoubleClick action of the first selected row when it is enabled.</summary>
		public void OnDoubleClick(object[] items, EventArgs e)
		{
			if(items.Length == 0)
				return;
			IGUIAction action = ((BaseListActions)items[0]).DoubleClick;
			if(action != null && action.Enable)
				action.Do(items[0]);
		}

		public void OnModifyCellStyle(object obj, ModifyCellStyleEventArgs e)
		{
			IOnModifyCellStyle style = ((DataValue)e.Cell.DataValue).Column.OnModifyCellStyle;
			if(style != null)
				style.OnModifyCellStyle(obj, e);
		}
	}
}
