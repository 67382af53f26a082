using System.Collections.Generic;
using System.Windows.Forms;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Shows or hides a tool strip (the status strip, a toolbar); its text is the strip's Text,
	/// checked while the strip is shown.
	/// </summary>
	public class VisibleAction : BaseGUIAction
	{
		private ToolStrip _toolStrip;
		// Kept here, since Visible reads false while the form is not shown yet.
		private bool _visible = true;

		public VisibleAction(ToolStrip toolStrip)
			: base(toolStrip.Text, "", "View")
		{
			_toolStrip = toolStrip;
		}

		protected override bool IsChecked()
		{
			return _visible;
		}

		public override void Do(object obj)
		{
			_visible = !_visible;
			_toolStrip.Visible = _visible;
			OnCheckedChanged();
		}
	}

	/// <summary>
	/// The "Toolbars" submenu of the View group: one VisibleAction per toolbar.
	/// </summary>
	public class ToolBarAction : BaseGUIAction
	{
		private List<IGUIAction> _actions = new List<IGUIAction>();

		private ToolBarAction()
			: base("Toolbars", "", "View")
		{
		}

		public static ToolBarAction Build(Dictionary<string, ToolStrip> toolStrips)
		{
			ToolBarAction action = new ToolBarAction();
			foreach(ToolStrip toolStrip in toolStrips.Values)
				action._actions.Add(new VisibleAction(toolStrip));
			return action;
		}

		public List<IGUIAction> Actions
		{
			get { return _actions; }
		}

		protected override bool IsEnable()
		{
			return _actions.Count > 0;
		}

		public override void Do(object obj)
		{
		}
	}
}
