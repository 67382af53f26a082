/*
 * A text box that starts read-only and replaces its context menu with Copy and Select All entries
 * wired to the base Copy and SelectAll methods.
 */
using System;
using System.Windows.Forms;

namespace dorlafen.Controls.Controls
{
	public class ReadOnlyTextBox: TextBox
	{
		public ReadOnlyTextBox(): base()
		{
			MenuItem menuItem1 = new MenuItem("Copy", new System.EventHandler(copyItem_Click));
			MenuItem menuItem2 = new MenuItem("Select All", new System.EventHandler(selectItem_Click));
			this.ContextMenu = new ContextMenu(new MenuItem[] {menuItem1, menuItem2});
			this.ReadOnly = true;
		}

		private void copyItem_Click(object sender, EventArgs args)
		{
			Copy();
		}

		private void selectItem_Click(object sender, EventArgs args)
		{
			SelectAll();
		}
	}
}
