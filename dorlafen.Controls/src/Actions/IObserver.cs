using System;
using System.Windows.Forms;
using Elegant.Grid;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Receives the events of a LightListView; obj and items are the row objects the grid shows.
	/// </summary>
	public interface IObserver
	{
		/// <summary>Fills strip, a new empty menu, for the row obj under the pointer.</summary>
		void PrepareContextMenu(object obj, ContextMenuStrip strip);
		void OnKeyUp(object[] items, KeyEventArgs e);
		void OnDoubleClick(object[] items, EventArgs e);
		void OnModifyCellStyle(object obj, ModifyCellStyleEventArgs e);
	}
}
