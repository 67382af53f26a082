using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Builds the main menu: one top item per template row (row[0] is the group, row[1], when
	/// given, the header key of the top item, else the group name), holding the group's actions
	/// in the order they were filed. Groups without actions get no top item. Items read their
	/// action's state again each time their menu opens.
	/// </summary>
	public class MenuActionBuilder
	{
		public static void Build(MenuStrip menu, string[][] template, Dictionary<string, Dictionary<string, IGUIAction>> actions)
		{
			foreach(string[] row in template)
			{
				Dictionary<string, IGUIAction> group = actions[row[0]];
				if(group.Count == 0)
					continue;
				ToolStripMenuItem top = new ToolStripMenuItem(Common.ControlManager.LanguageManager.GetHeader(row.Length > 1 ? row[1] : row[0]));
				AddItems(menu, top, group.Values);
				menu.Items.Add(top);
			}
		}

		private static void AddItems(MenuStrip menu, ToolStripMenuItem parent, IEnumerable<IGUIAction> actions)
		{
			foreach(IGUIAction action in actions)
			{
				if(action is SplitGUIAction)
				{
					parent.DropDownItems.Add(new ToolStripSeparator());
					continue;
				}
				ActionToolStripMenuItem item = new ActionToolStripMenuItem(menu, null, action);
				// A toolbar action is a submenu with one show/hide item per toolbar.
				if(action is ToolBarAction)
					AddItems(menu, item, (action as ToolBarAction).Actions);
				parent.DropDownItems.Add(item);
			}
			parent.DropDownOpening += new EventHandler(parent_DropDownOpening);
		}

		private static void parent_DropDownOpening(object sender, EventArgs e)
		{
			foreach(ToolStripItem item in (sender as ToolStripMenuItem).DropDownItems)
				if(item is ActionToolStripMenuItem)
					(item as ActionToolStripMenuItem).UpdateState();
		}
	}
}
