/*
 * Wait dialog whose bar can be moved from any thread; with ControlBox off, the Cancel button,
 * which is also the form's CancelButton so Esc triggers it, is the only close control and sets
 * DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;

namespace dorlafen.Controls.Forms
{
	/// <summary>
	/// Wait form with a progress bar (0..100) and a Cancel button that closes it, which stops the
	/// worker. SafeProgress may be called from the worker thread.
	/// </summary>
	public class ProgressForm : ShowForm
	{
		private ProgressBar progressBar;
		private Button buttonCancel;

		public ProgressForm(string appIcon)
		{
			InitializeComponent();
			this.Icon = Common.ControlManager.IconsKeeper.GetIcon(appIcon);
		}

		public bool ButtonCancelVisible
		{
			get { return buttonCancel.Visible; }
			set { buttonCancel.Visible = value; }
		}

		public void SafeProgress(int progress)
		{
			if(InvokeRequired)
				BeginInvoke(new Utils.ThreadFuncDelegate1<int>(SetProgress), progress);
			else
				SetProgress(progress);
		}

		private void SetProgress(int progress)
		{
			// Clamps into the bar's default 0..100 range: 150 becomes 100 and -5 becomes 0, so an
			// out-of-range value never throws.
			progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, progress));
		}

		private void InitializeComponent()
		{
			this.progressBar = new ProgressBar();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.progressBar.Location = new System.Drawing.Point(12, 16);
			this.progressBar.Size = new System.Drawing.Size(306, 20);
			this.progressBar.Name = "progressBar";
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(128, 46);
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(330, 80);
			this.ControlBox = false;
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Wait while action completes";
			this.ResumeLayout(false);
		}
	}
}
