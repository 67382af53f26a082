/*
 * Wraps a ListView as an IView whose Value reads null and ignores assignments.
 */
namespace LANNERIX.Framework.GUI
{
	using System.Windows.Forms;

	/// <summary>
	/// Windows styled ListView
	/// </summary>
	public class ViewList : ListView, IView
	{
		public ViewList() 
		{
		}

		public object Value
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
	}
}
