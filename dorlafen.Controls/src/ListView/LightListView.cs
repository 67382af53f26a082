/*
 * Shows rows whose first column holds DataValue objects and passes user input to an IObserver as
 * each row's Parent object. Filling goes through OnFillList, where an IUpdater sets up the columns
 * only when it differs from the current one, then fills rows inside BeginUpdate and EndUpdate. The
 * updating flag set there makes SelectedItem return null and the cell-style callback return early
 * while rows are rebuilt. A fixed menu toggles columns setup, fit-to-width and group-by, while a
 * right click builds a new strip that the observer fills for the clicked row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Grid;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Utils;

namespace dorlafen.Controls.ListView
{
	public class LightListView : BoundGridControl
	{
		#region Ctor

		/// <summary>
		/// The observer is called without a null check from the mouse, key, double-click and
		/// cell-style handlers.
		/// </summary>
		public LightListView(IObserver observer)
		{
			_observer = observer;

			BeginInit();

			ImageList = Common.ControlManager.IconsKeeper.ImageList;
			
			// Cells are read-only, and both border colors match the window background so no grid
			// lines are drawn.
			textCellStyle.AllowEdit = false;
			CellHorizontalBorderColor = SystemColors.Window;
			CellVerticalBorderColor = SystemColors.Window;
			DataMember = null;
			DockRepositionExpected = false;
			FocusedCell = null;
			FullRowFocus = true;
			GroupByBoxInfoTextFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
			Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
			HeaderLeftHoveredCustomGlyphName = null;
			HeaderLeftNormalCustomGlyphName = null;
			HeaderRightHoveredCustomGlyphName = null;
			HeaderRightNormalCustomGlyphName = null;
			HorizontalScrollBarEnabled = false;
			HorizontalScrollBarHeight = -1;
			HorizontalScrollBarLargeChange = 595;
            HorizontalScrollBarMaximum = 0;
			HorizontalScrollBarSmallChange = 1;
			HorizontalScrollBarValue = 0;
			HorizontalScrollBarVisible = false;
			ShowFocusRectangle = false;
			ShowHorizontalScrollBarButtons = true;
			ShowSelectionAlways = true;
			ShowVerticalScrollBarButtons = true;
			VerticalScrollBarEnabled = false;
			VerticalScrollBarLargeChange = 1;
			VerticalScrollBarMaximum = 0;
			VerticalScrollBarSmallChange = 1;
			VerticalScrollBarValue = 0;
			VerticalScrollBarVisible = false;
			VerticalScrollBarWidth = -1;

			textCellStyle.TextFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
			
			CellStyles.AddRange(new CellStyle[] {
													textCellStyle});
			ContextMenuStrip = contextMenu;

			// Each handler is wrapped in SafeObjectHandler, and its action is kept in the actions
			// list before a menu item is bound to it.
			IGUIAction columnsAction = new SimpleGUIAction("GridView.menuItemColumns", "columns", new SafeObjectHandler(new ObjectHandler(OnColumns)));
			actions.Add(columnsAction);
			menuItemColumns = new ActionToolStripMenuItem(this, null, columnsAction);

			IGUIAction fitGridAction = new SimpleGUIAction("GridView.menuItemFitGrid", "", new SafeObjectHandler(new ObjectHandler(OnFitGrid)));
			actions.Add(fitGridAction);
			menuItemFitGrid = new ActionToolStripMenuItem(this, null, fitGridAction);

			IGUIAction allowColumnGroupAction = new SimpleGUIAction("GridView.menuItemAllowColumnGroup", "", new SafeObjectHandler(new ObjectHandler(OnAllowColumnGroup)));
			actions.Add(allowColumnGroupAction);
			menuItemAllowColumnGroup = new ActionToolStripMenuItem(this, null, allowColumnGroupAction);
			contextMenu.Items.AddRange(new ToolStripItem[] { menuItemColumns, menuItemFitGrid, menuItemAllowColumnGroup });
			// This handler only ever sets the group-by check mark, so it adds nothing once
			// OnAllowColumnGroup has set it.
			contextMenu.Opening += new System.ComponentModel.CancelEventHandler(contextMenu_Opening);
			DoubleClick += new SafeEventHandler(new EventHandler(ActionListView_DoubleClick));
			KeyUp +=new SafeKeyEventHandler(new KeyEventHandler(ActionListView_KeyUp));
			MouseUp +=new SafeMouseEventHandler(new MouseEventHandler(ActionListView_MouseUp));
			ModifyCellStyle += new ModifyCellStyleEventHandler(LightListView_ModifyCellStyle);
			EndInit();
		}

		#endregion Ctor

		private void ActionListView_MouseUp(object sender, MouseEventArgs e)
		{
			// Only the right button is handled. A data cell that is not yet selected replaces the
			// selection and takes focus before the observer fills the strip. Empty space or a
			// group row shows the strip without asking the observer.
			if(e.Button != MouseButtons.Right)
				return;
			// The strip shown by the last click is closed by now, so it is released first.
			if(_lastStrip != null)
				_lastStrip.Dispose();
			ContextMenuStrip strip = _lastStrip = new ContextMenuStrip();
			Cell cell = GetRenderableFromPoint(e.Location) as Cell;
			if(cell != null && !(cell is GroupRowCell))
			{
				DataValue dataValue = (DataValue)(cell.DataValue);
				if(!cell.Selected)
				{
					ClearSelection();
					SetDataSourceItemSelection(dataValue.Row, true);
					FocusedCell = cell;
					Refresh();
				}
				Focus();
				_observer.PrepareContextMenu(dataValue.Parent, strip);
				OnSelectionChanged();
			}
			// Opening is raised during Show, so the handler is needed only around that call.
			strip.Opening += new System.ComponentModel.CancelEventHandler(contextMenu_Opening);
			strip.Show(PointToScreen(e.Location));
			strip.Opening -= new System.ComponentModel.CancelEventHandler(contextMenu_Opening);
		}

		private void ActionListView_KeyUp(object sender, KeyEventArgs e)
		{
			// This is null only while updating, and otherwise may be an empty array.
			object[] items = SelectedItem;
			if(items == null)
				return;
			_observer.OnKeyUp(items, e);
		}

		private void ActionListView_DoubleClick(object sender, EventArgs e)
		{
			object[] items = SelectedItem;
			if(items == null)
				return;
			_observer.OnDoubleClick(items, e);
		}

		private void LightListView_ModifyCellStyle(object sender, ModifyCellStyleEventArgs e)
		{
			// Style changes reach the observer only for data cells, and an observer exception goes
			// to the error observer instead of escaping the paint path.
			if(updating)
				return;
			try
			{
				bool isGroupRow = e.Cell is GroupRowCell;
				bool isDataRow = e.Cell.DataValue != null;
				if(!isGroupRow && isDataRow)
					_observer.OnModifyCellStyle(((DataValue)(e.Cell.DataValue)).Parent, e);
			}
			catch(Exception ex)
			{
				Common.ControlManager.ErrorObserver.OnError(ex);
			}
		}
		
		public object [] SelectedItem
		{
			get
			{
				if(updating)
					return null;
				// With two selected rows, this returns the two Parent objects in
				// SelectedDataSourceItems order.
				ArrayList items = new ArrayList();
				foreach(DataRowView row in SelectedDataSourceItems)
					items.Add((row.Row.ItemArray[0] as DataValue).Parent);
				return items.ToArray();
			}
		}
		
		public void OnFillList(IUpdater updater)
		{
			try
			{
				BeginUpdate();
				// The first call has no updater and sets up columns. A different updater repeats
				// the setup, but OnFitGrid toggles: the first call saves sizes and fills, and the
				// next setup switches back to None and restores sizes. Each setup adds a sort rule
				// on Columns[0], so OnColumns must create at least one column.
				if(_updater == null || !_updater.Compare(updater))
				{
					_updater = updater;
					_updater.OnColumns(this);
					OnFitGrid(null);
					SortRules.Add(new SortRule(Columns[0], SortDirection.None));
				}
				updater.OnFillList(this);
				UpdateBinding();
			}
			finally
			{
				EndUpdate();
			}
		}

		#region IUpdater

		public void BeginUpdate()
		{
			// The flag is set before base.BeginUpdate so callbacks raised during the update are
			// skipped.
			updating = true;
			base.BeginUpdate();
			SuspendLayout();
		}

		public void EndUpdate()
		{
			updating = false;
			base.EndUpdate();
			// Passing false resumes layout without forcing an immediate layout pass.
			ResumeLayout(false);
		}
		
		public void Clear()
		{
			// Nothing is cleared before the first OnFillList, since no updater exists yet.
			if(_updater != null)
				_updater.ClearList(this);
		}
		#endregion IUpdater

		#region Events handlers

		private void contextMenu_Opening(object sender, EventArgs e)
		{
			if(GroupByBoxVisible)
				menuItemAllowColumnGroup.Checked = true;
		}

		#endregion Events handlers

		#region Private fields

		private IObserver _observer;
		private IUpdater _updater;
		private ContextMenuStrip _lastStrip;
		private bool updating;
		private TextCellStyle textCellStyle = new TextCellStyle();
		private ContextMenuStrip contextMenu = new ContextMenuStrip();
		private ToolStripMenuItem menuItemColumns = new ToolStripMenuItem();
		private ToolStripMenuItem menuItemFitGrid = new ToolStripMenuItem();
		private ToolStripMenuItem menuItemAllowColumnGroup = new ToolStripMenuItem();
		private List<IGUIAction> actions = new List<IGUIAction>();

		#endregion Private fields

		#region Menu items

		/// <summary>
		/// The dialog is modal and gets the current updater, which is null before the first
		/// OnFillList; its changes reach the grid on OK.
		/// </summary>
		public void OnColumns(object obj)
		{
			GridColumnsForm dlg = new GridColumnsForm(this, _updater);
			if(dlg.ShowDialog(this) == DialogResult.OK)
				dlg.Apply();
		}

		public void OnFitGrid(object obj)
		{
			// Sizes are saved before switching to Fill and restored after switching back to None,
			// so a user's widths survive the round trip.
			if(menuItemFitGrid.Checked)
			{
				ColumnsAutoSizeMode = ColumnAutoSizeMode.None;
				if(this._updater != null)
					this._updater.RestoreColumnsSizes(this);
				menuItemFitGrid.Checked = false;
			}
			else
			{
				if(_updater != null)
					_updater.SaveColumnsSizes(this);
				ColumnsAutoSizeMode = ColumnAutoSizeMode.Fill;
				menuItemFitGrid.Checked = true;
			}
		}

		public void OnAllowColumnGroup(object obj)
		{
			if(menuItemAllowColumnGroup.Checked)
			{
				GroupByBoxVisible = false;
				menuItemAllowColumnGroup.Checked = false;
				// Hiding the group-by box also resets SortGroupCount to zero, which removes any
				// grouping already applied.
				SortGroupCount = 0;
			}
			else
			{
				GroupByBoxVisible = true;
				menuItemAllowColumnGroup.Checked = true;
			}
		}
		#endregion Menu items
	}

}
