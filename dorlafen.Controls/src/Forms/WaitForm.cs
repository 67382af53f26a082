/*
 * Shows a fixed wait window while a caller's ThreadStart runs on a background thread, and closes
 * the window when the work ends. The thread starts in Load; errors from the work go to
 * Common.ControlManager.ErrorObserver with the form as sender. The worker's close request and the
 * form's Closing handler share the sync lock and the disposed flag, and Closing aborts a worker
 * that is still running.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using dorlafen.Controls.Controls;
using dorlafen.Framework;

namespace dorlafen.Controls.Forms
{
	public class WaitForm : Form
	{
		private System.Windows.Forms.Label label_desc;

		public WaitForm( ThreadStart startFunc, string description, string appIcon )
		{
			InitializeComponent();
			Icon = Common.ControlManager.IconsKeeper.GetIcon( appIcon );
			this.startFunc = startFunc;
			this.label_desc.Text = description;

			this.Load += new EventHandler(WaitForm_Load);
			this.Closing += new CancelEventHandler(WaitForm_Closing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label_desc = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label_desc
			// 
			this.label_desc.Location = new System.Drawing.Point(16, 16);
			this.label_desc.Name = "label_desc";
			this.label_desc.Size = new System.Drawing.Size(296, 24);
			this.label_desc.TabIndex = 0;
			this.label_desc.Text = "...";
			this.label_desc.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// WaitForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(330, 63);
			this.ControlBox = false;
			this.Controls.Add(this.label_desc);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaitForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wait while action completes";
			this.ResumeLayout(false);

		}
		#endregion

		#region Meithods
		private void SetTextInv( string mess )
		{
			label_desc.Text = mess;
		}

		private delegate void StringDelegate( string mess );
		public void SetText( string message )
		{
			// Lets the worker update the label: Invoke runs SetTextInv on the UI thread and blocks
			// until it is done.
			this.Invoke( new StringDelegate( this.SetTextInv ), new object[] { message } );
		}

		private void WaitForm_Load(object sender, EventArgs e)
		{
			// The thread starts in Load, after the window handle exists, so the worker's later
			// BeginInvoke has a handle to post to.
			thread = new Thread(new ThreadStart( TheardRunFunc) );
			thread.Name = "WaitFormThread";
			thread.Start();		
		}
		#endregion

		#region Inner logic
		private ThreadStart startFunc;
		private bool disposed;
		
		private object sync = new object();

		Thread thread;

		/// <summary>
		/// ThreadAbortException is swallowed because WaitForm_Closing stops unfinished work by
		/// aborting this thread.
		/// </summary>
		private void TheardRunFunc()
		{
			try
			{
				startFunc.Invoke();
			}
			catch( ThreadAbortException ){}
			catch( Exception ex)
			{
				Common.ControlManager.ErrorObserver.OnError(this, ex);
			}
			finally
			{
				lock( sync )
				{
					// Once Closing has set disposed, no close is posted to a form already being
					// torn down.
					if ( !disposed )
						this.BeginInvoke( new ThreadStart( Inv_Close ) );
				}
			}
		}

		private void Inv_Close()
		{
			try
			{
				Close();
			}
			catch( Exception ex)
			{
				Common.ControlManager.ErrorObserver.OnError(this, ex);
			}
		}

		private void WaitForm_Closing(object sender, CancelEventArgs e)
		{
			// Marked first, under the lock, so a worker reaching its finally block posts no
			// further close.
			lock( sync )
				disposed = true;
			// Aborted outside the lock: Abort waits for a worker already in its finally block,
			// which waits for the lock.
			if ( thread != null && thread.IsAlive )
				thread.Abort();
		}

		#endregion
	}
}
