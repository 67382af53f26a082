using System.Collections.Generic;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Base of a grid row class: the actions of its context menu and the action run on
	/// double-click or Enter (null for none).
	/// </summary>
	public class BaseListActions
	{
		private List<IGUIAction> _contextMenuActions = new List<IGUIAction>();

		public IGUIAction DoubleClick { get; set; }

		public List<IGUIAction> ContextMenuActions
		{
			get { return _contextMenuActions; }
		}
	}
}
