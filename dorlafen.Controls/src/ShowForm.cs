using System;
using System.Windows.Forms;

namespace dorlafen.Controls
{
	/// <summary>
	/// A form that tells when it has been shown: the wait forms start their worker on AfterShowed.
	/// </summary>
	public class ShowForm : Form
	{
		public event EventHandler AfterShowed;

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if(AfterShowed != null)
				AfterShowed(this, e);
		}
	}

	/// <summary>A worker run behind a wait form; Exception is what it threw, or null.</summary>
	public interface ITheardRun
	{
		Exception Exception { get; }
	}
}
