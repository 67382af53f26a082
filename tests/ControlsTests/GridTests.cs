/*
 * Tests the disk grid LightListView and its helpers. Row classes with [Column] fields define the
 * columns, and a shown form is filled through ColumnAttributeUpdater. The tests then call the
 * inner grid's protected input handlers by reflection, as mouse input would. Resources.Install
 * makes ControlManager use a resource object that records errors and knows one red icon, so
 * several tests end by asserting that no error reached it. Covered are drawing, numeric sorting,
 * Fit Grid, grouping, the Columns dialog, the row menu, Enter and double-click actions,
 * right-click selection, and refilling with the same or another row type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using dorlafen.Controls;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Common;
using dorlafen.Controls.Controls;
using dorlafen.Controls.ListView;
using Elegant.Grid;
using Xunit;

namespace ControlsTests
{
	/// <summary>The disk grid: LightListView over rows described by [Column] fields.</summary>
	public class GridTests
	{
		/// <summary>Records errors; headers are their keys; the one icon "red" is a red square.</summary>
		private class Resources : IResourceManager, IErrorObserver, ILanguageManager, IIconsKeeper
		{
			/// <summary>
			/// Every error sent through ControlManager lands here, so a test can assert that the
			/// list stays empty.
			/// </summary>
			public List<Exception> Errors = new List<Exception>();
			private ImageList _images = new ImageList();
			public IIconsKeeper IconsKeeper { get { return this; } }
			public IErrorObserver ErrorObserver { get { return this; } }
			public ILanguageManager LanguageManager { get { return this; } }
			public void OnError(Exception ex) { Errors.Add(ex); }
			public void OnError(object sender, Exception e) { Errors.Add(e); }
			public string GetHeader(string text) { return text; }
			public string GetMessage(string text) { return text; }
			public Icon GetIcon(string name) { return null; }
			/// <summary>
			/// Only "red" maps to image 0, the red square added in Install; any other name gives
			/// -1.
			/// </summary>
			public int GetIndex(string name) { return name == "red" ? 0 : -1; }
			public Image GetImage(string name) { return null; }
			public ImageList ImageList { get { return _images; } }

			/// <summary>
			/// Puts a 16x16 bitmap cleared to red into the image list at index 0 and makes this
			/// object the current ControlManager. Each test that calls this replaces whatever an
			/// earlier test installed.
			/// </summary>
			public static Resources Install()
			{
				Resources resources = new Resources();
				Bitmap red = new Bitmap(16, 16);
				using(Graphics g = Graphics.FromImage(red))
					g.Clear(Color.Red);
				resources._images.Images.Add(red);
				ControlManager.SetControlManager(resources);
				return resources;
			}
		}

		/// <summary>
		/// Style hook named in the Name column's attribute. For each cell it sets the left image to
		/// the index of the row's icon, so a row whose icon is "red" shows the red square.
		/// </summary>
		private class IconStyle : IOnModifyCellStyle
		{
			public void OnModifyCellStyle(object obj, ModifyCellStyleEventArgs e)
			{
				e.Style.LeftImageIndex = ControlManager.IconsKeeper.GetIndex(((Row)obj).icon);
			}
		}

		/// <summary>
		/// Its two [Column] fields become the Name and Size columns, with widths 80 and 90 and
		/// their sorters. The icon field has no attribute, so it gets no column.
		/// </summary>
		private class Row : BaseListActions
		{
			public string icon = "red";
			[Column("Name", 80, typeof(StringSorting), typeof(IconStyle))]
			public string name;
			[Column("Size", 90, typeof(IntSorting))]
			public string size;

			public Row(string name, string size)
			{
				this.name = name;
				this.size = size;
			}
		}

		/// <summary>
		/// A second row type with a single column, used to show that another type rebuilds the
		/// columns.
		/// </summary>
		private class Other : BaseListActions
		{
			[Column("Other", 50)]
			public string other = "x";
		}

		private class CountAction : BaseGUIAction
		{
			/// <summary>
			/// When false, IsEnable reports the action disabled; the observer test uses this to
			/// check that a disabled double-click action does not run.
			/// </summary>
			public bool Enabled = true;
			public List<object> Done = new List<object>();
			public CountAction() : base("Count", "", "") { }
			protected override bool IsEnable() { return Enabled; }
			public override void Do(object obj) { Done.Add(obj); }
		}

		/// <summary>
		/// Twenty passes of the message loop, so layout and painting after a fill are done before
		/// the test measures or draws.
		/// </summary>
		private static void Pump()
		{
			for(int i = 0; i < 20; i++)
				Application.DoEvents();
		}

		/// <summary>
		/// The LightListView holds exactly one DataGridView among its controls; Single fails
		/// otherwise.
		/// </summary>
		private static DataGridView Inner(LightListView list)
		{
			return list.Controls.OfType<DataGridView>().Single();
		}

		/// <summary>Calls a protected On... method of the inner grid, as the user's input would.</summary>
		private static void Raise(DataGridView grid, string method, EventArgs e)
		{
			// Finds the protected overload whose single parameter has exactly this event-args type
			// and invokes it on the grid, so the grid reacts as it would to real input.
			typeof(DataGridView).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(grid, new object[] { e });
		}

		/// <summary>
		/// Shows a 400x300 form with the list filling it, then fills the list through one updater.
		/// Every argument must be a Row, because the foreach casts each one.
		/// </summary>
		private static LightListView Fill(Form form, params object[] rows)
		{
			LightListView list = new LightListView(new ActionListViewObserver());
			list.Dock = DockStyle.Fill;
			form.Size = new Size(400, 300);
			form.Controls.Add(list);
			form.Show();
			ColumnAttributeUpdater<Row> updater = new ColumnAttributeUpdater<Row>();
			foreach(Row row in rows)
				updater.Add(row);
			list.OnFillList(updater);
			Pump();
			return list;
		}

		private static Point CellPoint(LightListView list, int column, int row)
		{
			DataGridView grid = Inner(list);
			Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
			// Centre of the cell in the list's coordinates: the cell rectangle is relative to the
			// inner grid, so the grid's offset is added.
			return new Point(grid.Left + cell.X + cell.Width / 2, grid.Top + cell.Y + cell.Height / 2);
		}

		[Fact]
		public void LightListViewShowsSortsSelectsGroupsAndEditsAttributeColumns()
		{
			Resources resources = Resources.Install();
			using(Form form = new Form())
			{
				// As text the sizes sort 1,000,000 < 20,000 < 999, and as numbers 999 < 20,000 <
				// 1,000,000, so the sort result shows which comparison was used.
				Row a = new Row("a", "1,000,000"), b = new Row("b", "999"), c = new Row("c", "20,000");
				LightListView list = Fill(form, a, b, c);
				DataGridView grid = Inner(list);
				Assert.Equal(new[] { "Name", "Size" }, list.Columns.Select(column => column.Title));
				Assert.Equal(3, grid.Rows.Count);

				// the style delegate draws the red icon at the left of the Name cell
				Bitmap shot = new Bitmap(grid.Width, grid.Height);
				grid.DrawToBitmap(shot, new Rectangle(0, 0, grid.Width, grid.Height));
				Rectangle name = grid.GetCellDisplayRectangle(0, 0, false);
				// A point 8 pixels in from the Name cell's left edge, at mid-height, lies inside
				// the 16-pixel icon. It is red only if the style hook set LeftImageIndex to 0.
				Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(name.X + 8, name.Y + name.Height / 2).ToArgb());

				// a click on the Size header sorts by number; the selection comes back as the rows
				Raise(grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(1, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
				foreach(DataRow row in ((DataTable)list.DataSource).Rows)
					list.SetDataSourceItemSelection(((DataValue)row[0]).Row, true);
				// b, c, a is ascending by number: 999, 20,000, 1,000,000.
				Assert.Equal(new object[] { b, c, a }, list.SelectedItem);

				// Fit Grid: on after the first fill, off brings back the attribute widths
				Assert.Equal(ColumnAutoSizeMode.Fill, list.ColumnsAutoSizeMode);
				list.OnFitGrid(null);
				Assert.Equal(ColumnAutoSizeMode.None, list.ColumnsAutoSizeMode);
				Assert.Equal(new[] { 80, 90 }, list.Columns.Select(column => column.Width));

				// Columns Grouping: the Name header dropped on the box groups, the toggle ungroups
				list.OnAllowColumnGroup(null);
				Assert.True(list.GroupByBoxVisible);
				Rectangle header = grid.GetColumnDisplayRectangle(0, false);
				// The press is on the Name header. The release at y = -5 lies above the grid,
				// where the group-by box is, which completes the drag.
				Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, header.X + 10, grid.ColumnHeadersHeight / 2, 0));
				Raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, -5, 0));
				Assert.Equal(1, list.SortGroupCount);
				// Three data rows plus three group rows, one for each distinct name.
				Assert.Equal(6, grid.Rows.Count);
				Assert.IsType<GroupRowCell>(list.GetRenderableFromPoint(CellPoint(list, 0, 0)));
				list.OnAllowColumnGroup(null);
				Assert.False(list.GroupByBoxVisible);
				Assert.Equal(3, grid.Rows.Count);

				// Columns...: Size moved up, Name hidden, applied on OK
				Timer timer = new Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					ColumnsForm dlg = Application.OpenForms.OfType<ColumnsForm>().FirstOrDefault();
					if(dlg == null)
						return;
					timer.Stop();
					CheckedListBox items = (CheckedListBox)dlg.Controls["list"];
					// Index 1 is Size; moving it up puts it first, so Name is at index 1 when it
					// is hidden next.
					items.SelectedIndex = 1;
					((Button)dlg.Controls["button_move_up"]).PerformClick();
					items.SelectedIndex = 1;
					((Button)dlg.Controls["button_hide"]).PerformClick();
					((Button)dlg.Controls["button_ok"]).PerformClick();
				};
				timer.Start();
				list.OnColumns(null);
				// Name is hidden and Size is shown first, as chosen in the dialog.
				Assert.False(list.Columns[0].Visible);
				Assert.Equal(0, list.Columns[1].DisplayIndex);
				Assert.Empty(resources.Errors);
			}
		}

		[Fact]
		public void IntSortingComparesThousandsAsNumbersAndPutsNonNumbersFirst()
		{
			IntSorting sorting = new IntSorting();
			// Commas are ignored, so 1,000,000 sorts above 999 even though it is lower as text. An
			// empty string and a non-number both sort below a number.
			Assert.True(sorting.Compare("1,000,000", "999") > 0);
			Assert.True(sorting.Compare("20,000", "3,000") > 0);
			Assert.True(sorting.Compare("", "0") < 0);
			Assert.True(sorting.Compare("12", "abc") > 0);
		}

		[Fact]
		public void ObserverFillsTheRowMenuAndRunsDoubleClickOnEnterWhenEnabled()
		{
			Resources.Install();
			CountAction action = new CountAction();
			Row row = new Row("a", "1");
			// The row's double-click action and its context menu entries are the BaseListActions
			// members set here.
			row.DoubleClick = action;
			row.ContextMenuActions.AddRange(new IGUIAction[] { action, new SplitGUIAction("") });
			ActionListViewObserver observer = new ActionListViewObserver();

			ContextMenuStrip strip = new ContextMenuStrip();
			// The action becomes an ActionToolStripMenuItem and the SplitGUIAction a separator, in
			// the order given.
			observer.PrepareContextMenu(row, strip);
			Assert.IsType<ActionToolStripMenuItem>(strip.Items[0]);
			Assert.IsType<ToolStripSeparator>(strip.Items[1]);

			// Space runs nothing and Enter runs the double-click action with the selection. The
			// double-click after disabling the action runs nothing, so Done ends with one entry.
			observer.OnKeyUp(new object[] { row }, new KeyEventArgs(Keys.Space));
			observer.OnKeyUp(new object[] { row }, new KeyEventArgs(Keys.Enter));
			action.Enabled = false;
			observer.OnDoubleClick(new object[] { row }, EventArgs.Empty);
			Assert.Equal(new object[] { row }, action.Done);
		}

		[Fact]
		public void RightClickOnAnUnselectedRowSelectsOnlyThatRow()
		{
			Resources resources = Resources.Install();
			using(Form form = new Form())
			{
				Row a = new Row("a", "1"), b = new Row("b", "2");
				LightListView list = Fill(form, a, b);
				// Row a is selected first, so the right click on row b must drop a, not add b.
				list.SetDataSourceItemSelection(((DataTable)list.DataSource).Rows[0], true);
				Point point = CellPoint(list, 1, 1);
				DataGridView grid = Inner(list);
				// Mouse coordinates for the inner grid are its own, so the offset that CellPoint
				// added is taken off again.
				Raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, point.X - grid.Left, point.Y - grid.Top, 0));
				Assert.Equal(new object[] { b }, list.SelectedItem);
				Assert.Empty(resources.Errors);
			}
		}

		[Fact]
		public void RefillWithTheSameRowTypeKeepsTheColumnsAndAnotherTypeRebuildsThem()
		{
			Resources.Install();
			using(Form form = new Form())
			{
				LightListView list = Fill(form, new Row("a", "1"));
				// Hiding Size lets the refill show whether the existing columns were kept or
				// rebuilt.
				list.Columns[1].Visible = false;
				Row b = new Row("b", "2");
				ColumnAttributeUpdater<Row> same = new ColumnAttributeUpdater<Row>();
				same.Add(b);
				list.OnFillList(same);
				Assert.False(list.Columns[1].Visible);
				list.SetDataSourceItemSelection(((DataTable)list.DataSource).Rows[0], true);
				// The single data row now refers to b, the row of the second fill.
				Assert.Equal(new object[] { b }, list.SelectedItem);

				// Even an empty updater of another type replaces the columns with that type's
				// columns.
				list.OnFillList(new ColumnAttributeUpdater<Other>());
				Assert.Equal(new[] { "Other" }, list.Columns.Select(column => column.Title));
			}
		}
	}
}
