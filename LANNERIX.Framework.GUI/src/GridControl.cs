/*
 * Extends the Grid with fixed display defaults, a shared Copy and Fit Grid cell context menu, even
 * column stretching, and row sorting that leaves the first row of a range in place. Cells built by
 * CreateCell or CreateCellLink all pass through UpdateCellProperties, which styles them, adds the
 * shared menu items and routes their value changes to the CellChanged event. The constructor calls
 * Initialize, which creates the menu items that cells later receive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TarpanGrid;

namespace LANNERIX.Framework.GUI
{
	public class GridControl	: Grid
	{		
		private MenuItem	copy;
		private MenuItem	to_bookmark;
		private MenuItem	devider1;
		private MenuItem	devider2;
		private MenuItem	fit_grid;
		
		private System.ComponentModel.Container	components;
		
		/// <summary>
		/// Pixel width given to column 0 by StretchColumnsToFitWidth; the other columns share the
		/// rest of the client width.
		/// </summary>
		private int			firstColumnWidth	= 30;
		
		public GridControl()
		{
			Initialize();
		}
		
		/**
		*	Initializes the GridControl.
		*/
		private void Initialize()
		{
			// Layout is suspended while the properties are set, and ResumeLayout(false) forces no
			// layout pass at the end.
			this.SuspendLayout();
			this.AutoSizeMinHeight			= 20;
			this.AutoSizeMinWidth			= 20;
			this.BackColor					= Color.Silver;
			this.CellsContainerCursor		= Cursors.Default;
			this.CellsContainerToolTipText	= "";
			this.Cols						= 0;
			this.CustomScrollArea			= new System.Drawing.Size(0, 0);
			this.CustomScrollPosition		= new System.Drawing.Point(0, 0);
			this.Dock						= DockStyle.Fill;
			this.EnableMultiSelection		= false;
			this.EnableRowColSpan			= true;
			this.FixedCols					= 0;
			this.FixedRows					= 0;
			this.GridContextMenu			= GridContextMenu.None;
			this.GridScrollPosition			= new System.Drawing.Point(0, 0);
			this.Location					= new System.Drawing.Point(0, 0);
			this.Redraw						= true;
			this.Rows						= 0;
			this.TabIndex					= 0;
			this.ToolTipActive				= true;
			this.Selection.SelectionMode	= GridSelectionMode.Row;
			
			// These menu items are built once, and the same instances go into every cell's context
			// menu.
			copy		= new MenuItem("Copy",				new EventHandler(SelectedCopy));
			devider1	= new MenuItem("-",					new EventHandler(OnDeviderMenuItemClick));
			devider2	= new MenuItem("-",					new EventHandler(OnDeviderMenuItemClick));
			fit_grid	= new MenuItem("Fit Grid",			new EventHandler(OnFitGridMenuItemClick));
			
			this.ResumeLayout(false);
		}
		
		private void SelectedCopy(object sender, EventArgs e)
		{
			this.Selection.InvokeClipboardCopy();
		}
		
		private void OnDeviderMenuItemClick(object sender, System.EventArgs e)
		{
			
		}
		
		/**
		*	General handler for the FitGrid Menu item.
		*/
		private void OnFitGridMenuItemClick(object sender, System.EventArgs e)
		{
			StretchColumnsToFitWidth();
		}
		
		/**
		*	Creates a cell link object.
		*/
		private CellLink CreateCellLink(object value, ICellModel cellModel)
		{
			// Declared as Cell because UpdateCellProperties takes a ref Cell; that method never
			// replaces the object, so the cast on return holds.
			Cell cell			= new CellLink(value);
			
			UpdateCellProperties(ref cell);
			
			return ((CellLink)cell);
		}
		
		/**
		*	Creates a cell object.
		*/
		private Cell CreateCell(object value, ICellModel cellModel)
		{
			Cell cell			= new Cell(value);
			
			UpdateCellProperties(ref cell);
			
			return cell;
		}
		
		private void UpdateCellProperties(ref Cell cell)
		{
			// The tooltip shows the value's text, or empty text when the value is null.
			cell.ToolTipText							= cell.Value!=null?cell.Value.ToString():"";
			cell.EditableMode							= TarpanGrid.EditableMode.None;
			cell.VisualProperties.StringFormat.Trimming	= StringTrimming.None;
			cell.VisualProperties.TextAlignment			= ContentAlignment.BottomRight;
			cell.VisualProperties.WordWrap				= true;
			cell.FocusBackColor							= Color.FromKnownColor(KnownColor.Highlight);
			cell.FocusForeColor							= Color.White;
			
			// A value change in any styled cell is raised as CellChanged with that cell.
			cell.ValueChanged							+= new EventHandler(GridControlValueChanged);
			
			cell.ContextMenuItems.Add(copy);
			cell.ContextMenuItems.Add(devider1);
			cell.ContextMenuItems.Add(to_bookmark);
			cell.ContextMenuItems.Add(devider2);
			cell.ContextMenuItems.Add(fit_grid);
		}
		
		void GridControlValueChanged(object sender, EventArgs e)
		{
			// A sender that is not a Cell reaches subscribers as null.
			OnCellChanged(sender as Cell);
		}
		
		/**
		*	Sets the width of every column in this GridControl evenly based on the Customscroll width of this control.
		*/
		private void StretchColumnsToFitWidth()
		{
			// Auto-sizing runs before the even split, so the split sets the fitted widths.
			for(int i=0; i<this.Cols; i++)
			{
				AutoSizeColumn(i, AutoSizeMinWidth);
			}
			
			if(this.Cols>0)
			{
				
				SetColWidth(0, firstColumnWidth);
				
				if(this.Cols>1)
				{
					Rectangle rect				= this.CustomClientRectangle;
					// Integer division drops the remainder: a 430-pixel client width with 5
					// columns gives (430-30)/4 = 100 pixels each for columns 1 to 4.
					int width					= (rect.Width-firstColumnWidth)/(this.Cols-1);
					
					for(int i=1; i<this.Cols; i++)
					{
						SetColWidth(i, width);
					}
				}
			}
			
			// Rows are sized after the widths change, since cells word-wrap and their height
			// depends on column width.
			for(int i=0; i<this.Rows; i++)
			{
				AutoSizeRow(i, AutoSizeMinHeight);
			}
		}

		private void GridControlLeave(object sender, EventArgs e)
		{
			// Gives each selected non-header cell its own back and fore colours as selection and
			// focus colours, so the selection no longer shows highlighted.
			for(int i=0; i<this.Selection.Count; i++)
			{
				if(!(this.Selection[i] is ColHeader) &&
					!(this.Selection[i] is CellHeader))
				{
					this.Selection[i].SelectionBackColor		= this.Selection[i].BackColor;
					this.Selection[i].SelectionForeColor		= this.Selection[i].ForeColor;
					this.Selection[i].FocusBackColor			= this.Selection[i].BackColor;
					this.Selection[i].FocusForeColor			= this.Selection[i].ForeColor;
				}
			}
		}

		private void GridControlEnter(object sender, EventArgs e)
		{
			// Puts the Highlight and white selection and focus colours back on selected non-header
			// cells.
			for(int i=0; i<this.Selection.Count; i++)
			{
				if(!(this.Selection[i] is ColHeader) &&
					!(this.Selection[i] is CellHeader))
				{
					this.Selection[i].SelectionBackColor		= Color.FromKnownColor(KnownColor.Highlight);
					this.Selection[i].SelectionForeColor		= Color.White;
					this.Selection[i].FocusBackColor			= Color.FromKnownColor(KnownColor.Highlight);
					this.Selection[i].FocusForeColor			= Color.White;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit dispose, not from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		
		public override void SortRangeRows(int p_StartRow , int p_StartCol , int p_EndRow , int p_EndCol , int p_AbsoluteColKeys , bool p_bAsc , System.Collections.IComparer p_CellComparer )
		{
			// With no comparer given, GridControlCellComparer is used.
			if(p_CellComparer == null)
			{
				p_CellComparer = new GridControlCellComparer();
			}
			
			// Adding one to the start row keeps the first row of the range out of the sort; a
			// range starting at row 0 is reordered from row 1 on.
			base.SortRangeRows(p_StartRow+1,
				p_StartCol,
				p_EndRow,
				p_EndCol,
				p_AbsoluteColKeys,
				p_bAsc,
				p_CellComparer);
		}

		#region Cell Changed

		public delegate void CellChangedEvent(Cell cell);

		public event CellChangedEvent CellChanged;
		
		protected virtual void OnCellChanged(Cell cell)
		{
			// The event is raised only when it has subscribers.
			if(CellChanged != null)
				CellChanged(cell);
		}
		#endregion

		#region CellLinkClicked

		public event CellLinkClickedEventHanlder CellLinkClicked;

		void CellLink_Click(object sender, System.EventArgs e)
		{
			// A sender that is not a CellLink makes this cast throw.
			OnCellLinkClicked((CellLink)sender);
		}
		
		public delegate void CellLinkClickedEventHanlder(CellLink cell);

		void OnCellLinkClicked(CellLink cell)
		{
			if(CellLinkClicked != null) CellLinkClicked(cell);
		}

		#endregion
	}
}
