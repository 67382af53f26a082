/*
 * Hosts one GridControl that fills a ViewContent docking page, with the grid's settings applied
 * once in the constructor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LANNERIX.Framework.GUI
{
	/// <summary>
	///		Summary description for GridPage.
	/// </summary>
	public class GridPage : ViewContent
	{
		/// <summary>
		/// Public so callers fill and read the grid directly.
		/// </summary>
		public GridControl	dataGrid	= new GridControl();

		/// <summary>
		///		Constructs this GridPage.
		/// </summary>
		public GridPage()
		{
			Initialization();
		}
		
		private void Initialization()
		{
			// 
			// grid
			// 
			dataGrid.AutoSizeMinHeight	= 20;
			dataGrid.AutoSizeMinWidth	= 20;
			// GridControl's own constructor set Silver first; these assignments override it.
			dataGrid.BackColor			= SystemColors.Control;
			dataGrid.CellsContainerCursor = Cursors.Default;
			dataGrid.CellsContainerToolTipText = "";
			dataGrid.Cols				= 0;
			dataGrid.CustomScrollArea	= new System.Drawing.Size(0, 0);
			dataGrid.CustomScrollPosition = new System.Drawing.Point(0, 0);
			dataGrid.Dock				= DockStyle.Fill;
			dataGrid.FixedCols			= 0;
			dataGrid.FixedRows			= 0;
			dataGrid.GridScrollPosition	= new System.Drawing.Point(0, 0);
			dataGrid.Name				= "grid";
			dataGrid.Rows				= 0;
			// Dock Fill resizes the grid to the page, so this size lasts only until layout runs.
			dataGrid.Size				= new Size(592, 491);
			dataGrid.TabIndex			= 0;
			dataGrid.ToolTipActive		= true;

			Controls.Add(this.dataGrid);
		}
	}
}
