/*
 * A context menu bound to one text box, offering Copy and Select All with localized captions and a
 * separator between them.
 */
using System;
using System.Windows.Forms;
using Common = dorlafen.Controls;

namespace dorlafen.Controls.Controls
{
	public class TextBoxContextMenu:ContextMenu
	{
		#region Constructors
		public TextBoxContextMenu(TextBox textBox)
		{
			this.textBox = textBox;
			// Captions come from LanguageManager by key; the "-" text of the next item makes a
			// separator.
			this.menuItemCopy = new MenuItem(Common.ControlManager.LanguageManager.GetHeader("menuCopy"), new System.EventHandler(menuItemCopy_Click));
			this.menuItemSep1 = new MenuItem("-");
			this.menuItemSelectAll = new MenuItem(Common.ControlManager.LanguageManager.GetHeader("menuSelectAll"), new System.EventHandler(menuItemSelectAll_Click));

			this.MenuItems.AddRange(new MenuItem[]{menuItemCopy, menuItemSep1, menuItemSelectAll});
		}
		#endregion
		#region Private fields
		private TextBox textBox;
		private MenuItem menuItemCopy;
		private MenuItem menuItemSep1;
		private MenuItem menuItemSelectAll;
		#endregion
		#region Event handlers
		private void menuItemCopy_Click(object sender, EventArgs e)
		{
			// Copies only the selected text; passing true leaves it on the clipboard after the
			// application exits.
			Clipboard.SetDataObject(textBox.SelectedText, true);
		}

		private void menuItemSelectAll_Click(object sender, System.EventArgs e)
		{
			textBox.SelectAll();
		}
		#endregion
	}
}
