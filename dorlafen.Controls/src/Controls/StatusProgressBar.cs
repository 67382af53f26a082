using System.Windows.Forms;
using dorlafen.Controls.Forms;

namespace dorlafen.Controls.Controls
{
	/// <summary>
	/// The status line of the main window: a status text and a progress bar on the strip given by
	/// ToolStrip, which the window docks at its bottom. Its text "Status Bar" names it in the
	/// View menu.
	/// </summary>
	public class StatusProgressBar : Control, IStatusHandler
	{
		private StatusStrip _strip = new StatusStrip();
		private ToolStripStatusLabel _label = new ToolStripStatusLabel();
		private ToolStripProgressBar _progress = new ToolStripProgressBar();

		public StatusProgressBar()
		{
			_strip.Text = "Status Bar";
			_label.Spring = true;
			_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			_strip.Items.AddRange(new ToolStripItem[] { _label, _progress });
		}

		public ToolStrip ToolStrip
		{
			get { return _strip; }
		}

		public string StatusText
		{
			get { return _label.Text; }
			set { _label.Text = value; }
		}

		public int Minimum
		{
			get { return _progress.Minimum; }
			set { _progress.Minimum = value; }
		}

		public int Maximum
		{
			get { return _progress.Maximum; }
			set { _progress.Maximum = value; }
		}

		public int Value
		{
			get { return _progress.Value; }
			set { _progress.Value = value; }
		}
	}
}
