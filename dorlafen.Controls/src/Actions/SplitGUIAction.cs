namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// A separator in a menu group or a toolbar. Its text is "-" so it is filed in the main menu
	/// when it has a group; with group "" it shows only in toolbars.
	/// </summary>
	public class SplitGUIAction : BaseGUIAction
	{
		public SplitGUIAction(string group)
			: base("-", "", group)
		{
		}

		public override void Do(object obj)
		{
		}
	}
}
