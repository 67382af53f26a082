using System.Collections.Generic;
using System.Windows.Forms;
using dorlafen.Controls.Forms;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Toolbar with one button per action and a separator per SplitGUIAction. Buttons read their
	/// action's state again whenever the container's selection changes.
	/// </summary>
	public class ActionToolbar : ToolStrip
	{
		public ActionToolbar(string text, IMainContainer container, List<IGUIAction> actions)
		{
			Text = text;
			foreach(IGUIAction action in actions)
			{
				if(action is SplitGUIAction)
					Items.Add(new ToolStripSeparator());
				else
					Items.Add(new ActionToolStripButton(this, null, action));
			}
			container.SelectedItemChanged += new SelectedItemChangedHandler(container_SelectedItemChanged);
		}

		private void container_SelectedItemChanged(object selectedItem)
		{
			foreach(ToolStripItem item in Items)
				if(item is ActionToolStripButton)
					(item as ActionToolStripButton).UpdateState();
		}
	}
}
