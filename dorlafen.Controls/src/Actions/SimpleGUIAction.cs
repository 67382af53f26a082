using dorlafen.Controls.Utils;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// An always enabled action outside the main menu: its text is the header string of resKey
	/// and Do calls the handler.
	/// </summary>
	public class SimpleGUIAction : BaseGUIAction
	{
		private ObjectHandler _handler;

		public SimpleGUIAction(string resKey, string icon, ObjectHandler handler)
			: base(Common.ControlManager.LanguageManager.GetHeader(resKey), icon, "")
		{
			_handler = handler;
		}

		public override void Do(object obj)
		{
			_handler(obj);
		}
	}
}
