// Stand-in for the Elegant grid (Elegant.Grid), which no registry serves. It has only the members
// the project calls and does the work on a WinForms DataGridView: rows are read from DataSource
// (a DataTable, DataView or DataSet with DataMember) on UpdateBinding, sorted by SortRules, the
// first SortGroupCount rules group the rows under group rows, cells are drawn with the style that
// ModifyCellStyle hands out (LeftImageIndex draws an ImageList image at the cell's left). A column
// header dragged onto the group-by box groups by that column; a click on the box ungroups. Right
// clicks outside the data cells show the control's ContextMenuStrip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Grid
{
	public class BoundGridControl : Control, ISupportInitialize
	{
		private DataGridView _grid = new GridView();
		private Label _groupByBox = new Label();
		private ColumnCollection _columns;
		private List<SortRule> _sortRules = new List<SortRule>();
		private List<CellStyle> _cellStyles = new List<CellStyle>();
		private List<object> _items = new List<object>();
		private int _sortGroupCount;
		private bool _groupByBoxVisible;
		private bool _rebuilding;
		private int _dragColumn = -1;
		private ColumnAutoSizeMode _columnsAutoSizeMode = ColumnAutoSizeMode.None;

		public BoundGridControl()
		{
			_columns = new ColumnCollection(this);
			_grid.Dock = DockStyle.Fill;
			_grid.AllowUserToAddRows = false;
			_grid.AllowUserToDeleteRows = false;
			_grid.AllowUserToResizeRows = false;
			_grid.ReadOnly = true;
			_grid.RowHeadersVisible = false;
			_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			_grid.MultiSelect = true;
			_grid.BackgroundColor = SystemColors.Window;
			_grid.CellPainting += new DataGridViewCellPaintingEventHandler(grid_CellPainting);
			_grid.RowPostPaint += new DataGridViewRowPostPaintEventHandler(grid_RowPostPaint);
			_grid.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(grid_ColumnHeaderMouseClick);
			_grid.MouseDown += new MouseEventHandler(grid_MouseDown);
			_grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
			_grid.MouseUp += new MouseEventHandler(grid_MouseUp);
			_grid.KeyUp += new KeyEventHandler(grid_KeyUp);
			_grid.DoubleClick += new EventHandler(grid_DoubleClick);
			_groupByBox.Dock = DockStyle.Top;
			_groupByBox.Height = 28;
			_groupByBox.TextAlign = ContentAlignment.MiddleLeft;
			_groupByBox.BackColor = SystemColors.ControlDark;
			_groupByBox.ForeColor = SystemColors.ControlLightLight;
			_groupByBox.Visible = false;
			_groupByBox.Click += new EventHandler(groupByBox_Click);
			Controls.Add(_grid);
			Controls.Add(_groupByBox);
			UpdateGroupByBoxText();
		}

		#region ISupportInitialize

		public void BeginInit()
		{
			((ISupportInitialize)_grid).BeginInit();
		}

		public void EndInit()
		{
			((ISupportInitialize)_grid).EndInit();
		}

		#endregion ISupportInitialize

		#region Binding

		public object DataSource { get; set; }
		public string DataMember { get; set; }

		public ColumnCollection Columns
		{
			get { return _columns; }
		}

		public List<SortRule> SortRules
		{
			get { return _sortRules; }
		}

		public List<CellStyle> CellStyles
		{
			get { return _cellStyles; }
		}

		/// <summary>The first SortGroupCount sort rules group the rows.</summary>
		public int SortGroupCount
		{
			get { return _sortGroupCount; }
			set
			{
				_sortGroupCount = value;
				UpdateGroupByBoxText();
				UpdateBinding();
			}
		}

		/// <summary>Reads the rows of the data source again, sorts and groups them.</summary>
		public void UpdateBinding()
		{
			List<DataRowView> rows = new List<DataRowView>();
			DataView view = GetView();
			if(view != null)
				foreach(DataRowView row in view)
					rows.Add(row);
			List<SortRule> rules = new List<SortRule>();
			for(int i = 0; i < _sortRules.Count; i++)
				if(i < _sortGroupCount || _sortRules[i].Direction != SortDirection.None)
					rules.Add(_sortRules[i]);
			List<int> order = new List<int>();
			for(int i = 0; i < rows.Count; i++)
				order.Add(i);
			order.Sort(delegate(int x, int y)
			{
				foreach(SortRule rule in rules)
				{
					int result = Comparer.Default.Compare(rows[x][rule.Column.DataMember], rows[y][rule.Column.DataMember]);
					if(result != 0)
						return rule.Direction == SortDirection.Descending ? -result : result;
				}
				return x - y;
			});
			_items.Clear();
			string groupKey = null;
			foreach(int index in order)
			{
				string key = GroupKey(rows[index]);
				if(key != null && key != groupKey)
					_items.Add(new GroupRow(key));
				groupKey = key;
				_items.Add(rows[index]);
			}
			bool hadSelection = _grid.SelectedRows.Count > 0;
			_rebuilding = true;
			_grid.Rows.Clear();
			if(_items.Count > 0 && _grid.Columns.Count > 0)
				_grid.Rows.Add(_items.Count);
			_grid.ClearSelection();
			_rebuilding = false;
			if(hadSelection)
				OnSelectionChanged();
			foreach(Column column in _columns)
				column.View.HeaderCell.SortGlyphDirection = SortOrder.None;
			for(int i = _sortGroupCount; i < _sortRules.Count; i++)
				if(_sortRules[i].Direction != SortDirection.None)
					_sortRules[i].Column.View.HeaderCell.SortGlyphDirection =
						_sortRules[i].Direction == SortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
			_grid.Invalidate();
		}

		private DataView GetView()
		{
			object source = DataSource;
			if(source is DataSet)
				source = ((DataSet)source).Tables[DataMember];
			if(source is DataTable)
				source = ((DataTable)source).DefaultView;
			return source as DataView;
		}

		private string GroupKey(DataRowView row)
		{
			if(_sortGroupCount == 0)
				return null;
			string key = "";
			for(int i = 0; i < _sortGroupCount && i < _sortRules.Count; i++)
				key += (i > 0 ? ", " : "") + _sortRules[i].Column.Title + ": " + row[_sortRules[i].Column.DataMember];
			return key;
		}

		public void BeginUpdate()
		{
			_grid.SuspendLayout();
		}

		public void EndUpdate()
		{
			_grid.ResumeLayout();
			_grid.Invalidate();
		}

		public void AdjustScrollBars()
		{
		}

		#endregion Binding

		#region Selection

		public event EventHandler SelectionChanged;

		protected void OnSelectionChanged()
		{
			if(SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		/// <summary>The selected data rows (DataRowView) in the order shown.</summary>
		public IEnumerable SelectedDataSourceItems
		{
			get
			{
				ArrayList items = new ArrayList();
				for(int i = 0; i < _items.Count && i < _grid.Rows.Count; i++)
					if(_items[i] is DataRowView && _grid.Rows[i].Selected)
						items.Add(_items[i]);
				return items;
			}
		}

		/// <summary>item is a DataRowView of the source or its DataRow.</summary>
		public void SetDataSourceItemSelection(object item, bool selected)
		{
			for(int i = 0; i < _items.Count && i < _grid.Rows.Count; i++)
			{
				DataRowView row = _items[i] as DataRowView;
				if(row != null && (row == item || row.Row == item))
					_grid.Rows[i].Selected = selected;
			}
		}

		public void ClearSelection()
		{
			_grid.ClearSelection();
		}

		public Cell FocusedCell { get; set; }

		/// <summary>The cell at point (client coordinates), a GroupRowCell on a group row, or null.</summary>
		public object GetRenderableFromPoint(Point point)
		{
			DataGridView.HitTestInfo hit = _grid.HitTest(point.X - _grid.Left, point.Y - _grid.Top);
			if(hit.Type != DataGridViewHitTestType.Cell || hit.RowIndex < 0 || hit.RowIndex >= _items.Count)
				return null;
			return CellAt(hit.RowIndex, hit.ColumnIndex);
		}

		private Cell CellAt(int row, int column)
		{
			if(_items[row] is GroupRow)
				return new GroupRowCell(((GroupRow)_items[row]).Text, _grid.Rows[row].Selected);
			DataRowView data = (DataRowView)_items[row];
			return new Cell(data[_columns.At(_grid.Columns[column]).DataMember], _grid.Rows[row].Selected);
		}

		#endregion Selection

		#region Look

		public ImageList ImageList { get; set; }

		public event ModifyCellStyleEventHandler ModifyCellStyle;

		public ColumnAutoSizeMode ColumnsAutoSizeMode
		{
			get { return _columnsAutoSizeMode; }
			set
			{
				_columnsAutoSizeMode = value;
				foreach(Column column in _columns)
					column.View.AutoSizeMode = AutoSizeMode;
			}
		}

		internal DataGridViewAutoSizeColumnMode AutoSizeMode
		{
			get { return _columnsAutoSizeMode == ColumnAutoSizeMode.Fill ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None; }
		}

		public bool GroupByBoxVisible
		{
			get { return _groupByBoxVisible; }
			set
			{
				_groupByBoxVisible = value;
				_groupByBox.Visible = value;
			}
		}

		public Font GroupByBoxInfoTextFont
		{
			get { return _groupByBox.Font; }
			set { _groupByBox.Font = value; }
		}

		public Color CellHorizontalBorderColor
		{
			get { return _grid.GridColor; }
			set { _grid.GridColor = value; }
		}

		public Color CellVerticalBorderColor
		{
			get { return _grid.GridColor; }
			set { _grid.GridColor = value; }
		}

		public bool DockRepositionExpected { get; set; }
		public bool FullRowFocus { get; set; }
		public bool ShowFocusRectangle { get; set; }
		public bool ShowSelectionAlways { get; set; }
		public string HeaderLeftHoveredCustomGlyphName { get; set; }
		public string HeaderLeftNormalCustomGlyphName { get; set; }
		public string HeaderRightHoveredCustomGlyphName { get; set; }
		public string HeaderRightNormalCustomGlyphName { get; set; }
		public bool HorizontalScrollBarEnabled { get; set; }
		public int HorizontalScrollBarHeight { get; set; }
		public int HorizontalScrollBarLargeChange { get; set; }
		public int HorizontalScrollBarMaximum { get; set; }
		public int HorizontalScrollBarSmallChange { get; set; }
		public int HorizontalScrollBarValue { get; set; }
		public bool HorizontalScrollBarVisible { get; set; }
		public bool ShowHorizontalScrollBarButtons { get; set; }
		public bool ShowVerticalScrollBarButtons { get; set; }
		public bool VerticalScrollBarEnabled { get; set; }
		public int VerticalScrollBarLargeChange { get; set; }
		public int VerticalScrollBarMaximum { get; set; }
		public int VerticalScrollBarSmallChange { get; set; }
		public int VerticalScrollBarValue { get; set; }
		public bool VerticalScrollBarVisible { get; set; }
		public int VerticalScrollBarWidth { get; set; }

		private void UpdateGroupByBoxText()
		{
			_groupByBox.Text = "";
			for(int i = 0; i < _sortGroupCount && i < _sortRules.Count; i++)
				_groupByBox.Text += (i > 0 ? ", " : "Grouped by: ") + _sortRules[i].Column.Title;
			if(_groupByBox.Text == "")
				_groupByBox.Text = "Drag a column header here to group by that column.";
		}

		#endregion Look

		#region Inner grid

		private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if(e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= _items.Count)
				return;
			bool selected = _grid.Rows[e.RowIndex].Selected;
			using(SolidBrush back = new SolidBrush(selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor))
				e.Graphics.FillRectangle(back, e.CellBounds);
			e.Handled = true;
			Cell cell = CellAt(e.RowIndex, e.ColumnIndex);
			if(cell is GroupRowCell)
				return;
			CellStyle style = null;
			foreach(CellStyle s in _cellStyles)
				if(style == null && s is TextCellStyle)
					style = s.Clone();
			if(style == null)
				style = new TextCellStyle();
			if(ModifyCellStyle != null)
				ModifyCellStyle(this, new ModifyCellStyleEventArgs(cell, style));
			Rectangle bounds = e.CellBounds;
			if(ImageList != null && style.LeftImageIndex >= 0 && style.LeftImageIndex < ImageList.Images.Count)
			{
				ImageList.Draw(e.Graphics, bounds.X + 2, bounds.Y + (bounds.Height - ImageList.ImageSize.Height) / 2, style.LeftImageIndex);
				bounds.X += ImageList.ImageSize.Width + 2;
				bounds.Width -= ImageList.ImageSize.Width + 2;
			}
			Font font = style is TextCellStyle && ((TextCellStyle)style).TextFont != null ? ((TextCellStyle)style).TextFont : Font;
			TextRenderer.DrawText(e.Graphics, Convert.ToString(cell.DataValue), font, bounds,
				selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}

		private void grid_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
		{
			if(e.RowIndex >= _items.Count || !(_items[e.RowIndex] is GroupRow))
				return;
			Rectangle bounds = e.RowBounds;
			e.Graphics.DrawLine(SystemPens.ControlDark, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
			using(Font bold = new Font(Font, FontStyle.Bold))
				TextRenderer.DrawText(e.Graphics, ((GroupRow)_items[e.RowIndex]).Text, bold, bounds,
					_grid.Rows[e.RowIndex].Selected ? SystemColors.HighlightText : SystemColors.WindowText,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}

		private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if(e.Button != MouseButtons.Left)
				return;
			Column column = _columns.At(_grid.Columns[e.ColumnIndex]);
			SortDirection direction = SortDirection.Ascending;
			for(int i = _sortRules.Count - 1; i >= _sortGroupCount; i--)
			{
				if(_sortRules[i].Column == column && _sortRules[i].Direction == SortDirection.Ascending)
					direction = SortDirection.Descending;
				_sortRules.RemoveAt(i);
			}
			_sortRules.Add(new SortRule(column, direction));
			UpdateBinding();
		}

		private void grid_MouseDown(object sender, MouseEventArgs e)
		{
			DataGridView.HitTestInfo hit = _grid.HitTest(e.X, e.Y);
			_dragColumn = hit.Type == DataGridViewHitTestType.ColumnHeader && e.Button == MouseButtons.Left ? hit.ColumnIndex : -1;
		}

		private void grid_MouseUp(object sender, MouseEventArgs e)
		{
			Point point = new Point(e.X + _grid.Left, e.Y + _grid.Top);
			if(_dragColumn >= 0 && _groupByBoxVisible && _groupByBox.Bounds.Contains(point))
			{
				Column column = _columns.At(_grid.Columns[_dragColumn]);
				_sortRules.RemoveAll(delegate(SortRule rule) { return rule.Column == column; });
				_sortRules.RemoveRange(0, Math.Min(_sortGroupCount, _sortRules.Count));
				_sortRules.Insert(0, new SortRule(column, SortDirection.Ascending));
				SortGroupCount = 1;
			}
			_dragColumn = -1;
			OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta));
			Cell cell = GetRenderableFromPoint(point) as Cell;
			if(e.Button == MouseButtons.Right && ContextMenuStrip != null && (cell == null || cell is GroupRowCell))
				ContextMenuStrip.Show(this, point);
		}

		private void groupByBox_Click(object sender, EventArgs e)
		{
			if(_sortGroupCount > 0)
				SortGroupCount = 0;
		}

		private void grid_SelectionChanged(object sender, EventArgs e)
		{
			if(!_rebuilding)
				OnSelectionChanged();
		}

		private void grid_KeyUp(object sender, KeyEventArgs e)
		{
			OnKeyUp(e);
		}

		private void grid_DoubleClick(object sender, EventArgs e)
		{
			OnDoubleClick(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			_grid.Focus();
		}

		protected override void WndProc(ref Message m)
		{
			// WM_CONTEXTMENU: the menus are shown from the mouse-up above.
			if(m.Msg == 0x007B)
				return;
			base.WndProc(ref m);
		}

		internal DataGridView Grid
		{
			get { return _grid; }
		}

		#endregion Inner grid

		private class GridView : DataGridView
		{
			public GridView()
			{
				DoubleBuffered = true;
			}

			// Enter stays on the row: the KeyUp handlers run the row's action with it.
			protected override bool ProcessDataGridViewKey(KeyEventArgs e)
			{
				return e.KeyCode == Keys.Enter || base.ProcessDataGridViewKey(e);
			}

			protected override bool ProcessDialogKey(Keys keyData)
			{
				return (keyData & Keys.KeyCode) == Keys.Enter || base.ProcessDialogKey(keyData);
			}
		}

		private class GroupRow
		{
			public string Text;

			public GroupRow(string text)
			{
				Text = text;
			}
		}
	}

	public class Column
	{
		private string _dataMember;
		private DataGridViewTextBoxColumn _view = new DataGridViewTextBoxColumn();

		/// <summary>A column showing the source field dataMember under title.</summary>
		public Column(string dataMember, string title, int width)
		{
			_dataMember = dataMember;
			_view.HeaderText = title;
			_view.Width = width;
			_view.SortMode = DataGridViewColumnSortMode.Programmatic;
		}

		public string DataMember
		{
			get { return _dataMember; }
		}

		public string Title
		{
			get { return _view.HeaderText; }
		}

		public int Width
		{
			get { return _view.Width; }
			set { _view.Width = value; }
		}

		public bool Visible
		{
			get { return _view.Visible; }
			set { _view.Visible = value; }
		}

		/// <summary>Place of the column on the screen, from 0 at the left; the others move aside.</summary>
		public int DisplayIndex
		{
			get { return _view.DisplayIndex; }
			set { Collection.Move(this, value); }
		}

		internal ColumnCollection Collection { get; set; }

		internal DataGridViewTextBoxColumn View
		{
			get { return _view; }
		}
	}

	public class ColumnCollection : IEnumerable<Column>
	{
		private BoundGridControl _owner;
		private List<Column> _list = new List<Column>();

		internal ColumnCollection(BoundGridControl owner)
		{
			_owner = owner;
		}

		public Column this[int index]
		{
			get { return _list[index]; }
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public void Add(Column column)
		{
			_list.Add(column);
			column.Collection = this;
			column.View.AutoSizeMode = _owner.AutoSizeMode;
			_owner.Grid.Columns.Add(column.View);
		}

		public void Clear()
		{
			_list.Clear();
			_owner.Grid.Columns.Clear();
		}

		/// <summary>
		/// Puts column at displayIndex by adding the grid's columns again in the new order (Mono's
		/// DisplayIndex does not move the other columns aside).
		/// </summary>
		internal void Move(Column column, int displayIndex)
		{
			List<DataGridViewColumn> order = new List<DataGridViewColumn>();
			foreach(DataGridViewColumn view in _owner.Grid.Columns)
				order.Add(view);
			order.Sort(delegate(DataGridViewColumn x, DataGridViewColumn y) { return x.DisplayIndex.CompareTo(y.DisplayIndex); });
			order.Remove(column.View);
			order.Insert(displayIndex, column.View);
			_owner.Grid.Columns.Clear();
			_owner.Grid.Columns.AddRange(order.ToArray());
			_owner.UpdateBinding();
		}

		internal Column At(DataGridViewColumn view)
		{
			return _list.Find(delegate(Column column) { return column.View == view; });
		}

		public IEnumerator<Column> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}

	public enum SortDirection
	{
		None,
		Ascending,
		Descending
	}

	public class SortRule
	{
		public SortRule(Column column, SortDirection direction)
		{
			Column = column;
			Direction = direction;
		}

		public Column Column { get; private set; }
		public SortDirection Direction { get; set; }
	}

	public enum ColumnAutoSizeMode
	{
		None,
		Fill
	}

	/// <summary>A cell found by GetRenderableFromPoint or handed to ModifyCellStyle.</summary>
	public class Cell
	{
		private object _dataValue;
		private bool _selected;

		internal Cell(object dataValue, bool selected)
		{
			_dataValue = dataValue;
			_selected = selected;
		}

		/// <summary>The value of the cell's field in its source row.</summary>
		public object DataValue
		{
			get { return _dataValue; }
		}

		public bool Selected
		{
			get { return _selected; }
		}
	}

	/// <summary>A cell of a group row; its DataValue is the group's text.</summary>
	public class GroupRowCell : Cell
	{
		internal GroupRowCell(string text, bool selected)
			: base(text, selected)
		{
		}
	}

	public class CellStyle
	{
		private int _leftImageIndex = -1;

		/// <summary>Index into the grid's ImageList of the image drawn at the cell's left; -1 for none.</summary>
		public int LeftImageIndex
		{
			get { return _leftImageIndex; }
			set { _leftImageIndex = value; }
		}

		public CellStyle Clone()
		{
			return (CellStyle)MemberwiseClone();
		}
	}

	public class TextCellStyle : CellStyle
	{
		public bool AllowEdit { get; set; }
		public Font TextFont { get; set; }
	}

	public class ModifyCellStyleEventArgs : EventArgs
	{
		public ModifyCellStyleEventArgs(Cell cell, CellStyle style)
		{
			Cell = cell;
			Style = style;
		}

		public Cell Cell { get; private set; }

		/// <summary>A copy of the cell's style for this one drawing; changes show in this cell only.</summary>
		public CellStyle Style { get; private set; }
	}

	public delegate void ModifyCellStyleEventHandler(object sender, ModifyCellStyleEventArgs e);
}
