using System.Windows.Forms;

namespace LANNERIX.Framework.GUI
{
	/// <summary>
	///		Summary description for MenuBar.
	/// </summary>
	public class MenuBar : MenuStrip
	{
		public MenuBar()
		{

		}
	}
}
