using System.Windows.Forms;

namespace dorlafen.Controls.Controls
{
	/// <summary>Base form of the library's dialogs.</summary>
	public class ClosedFrom : Form
	{
	}

	public enum PictureView
	{
		Full,
		FitToWindow,
		FitToWindowH,
		FitToWindowW
	}

	/// <summary>Win32 RECT.</summary>
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}
}
