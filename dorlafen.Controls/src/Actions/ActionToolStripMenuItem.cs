using System.Windows.Forms;
using dorlafen.Controls.Utils;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Menu item of an action. owner is the control whose thread the item lives on; parameter is
	/// what Do gets on a click.
	/// </summary>
	public class ActionToolStripMenuItem : ToolStripMenuItem
	{
		private ActionItemLink _link;

		public ActionToolStripMenuItem(Control owner, object parameter, IGUIAction action)
		{
			ShortcutKeys = action.ShortcutKeys;
			_link = new ActionItemLink(owner, parameter, action, this, new BoolHandler(SetChecked));
		}

		/// <summary>Reads the action's enabled and checked state again.</summary>
		public void UpdateState()
		{
			_link.UpdateState();
		}

		private void SetChecked(bool fValue)
		{
			Checked = fValue;
		}
	}

	/// <summary>
	/// Toolbar button of an action: shows the icon, or the text when the action has none.
	/// </summary>
	public class ActionToolStripButton : ToolStripButton
	{
		private ActionItemLink _link;

		public ActionToolStripButton(Control owner, object parameter, IGUIAction action)
		{
			_link = new ActionItemLink(owner, parameter, action, this, new BoolHandler(SetChecked));
			DisplayStyle = Image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
		}

		public void UpdateState()
		{
			_link.UpdateState();
		}

		private void SetChecked(bool fValue)
		{
			Checked = fValue;
		}
	}
}
