/*
 * Declares an empty class with only a parameterless constructor.
 */
using System.Windows.Forms;

namespace LANNERIX.Framework.GUI
{
	public class ViewPageGroup
	{
		public ViewPageGroup ()
		{ }
	}
}
