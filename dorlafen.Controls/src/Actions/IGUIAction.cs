using System.Drawing;
using System.Windows.Forms;
using dorlafen.Controls.Utils;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// A command shown as a main menu item, a context menu item or a toolbar button. The items
	/// follow its state through the events.
	/// </summary>
	public interface IGUIAction
	{
		string Text { get; }
		/// <summary>Main menu group the action is filed under; "" keeps it out of the main menu.</summary>
		string GroupName { get; }
		/// <summary>16x16 icon, or null when the action has none.</summary>
		Image Image { get; }
		Keys ShortcutKeys { get; }
		bool Enable { get; }
		bool Checked { get; }
		void Do(object obj);

		event BoolHandler EnableChanged;
		event BoolHandler CheckedChanged;
		/// <summary>Raised when Text or Image changes.</summary>
		event EmptyHandler TextChanged;
	}
}
