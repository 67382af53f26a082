/*
 * Same wait-window pattern as WaitForm, but the work is a ThreadStartExtend called with the stored
 * objects array, and a Cancel button lets the user stop waiting. The thread starts in Load and
 * posts a close when the work ends unless the form is already closing. Errors go to
 * Common.ControlManager.ErrorObserver.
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
	public class WaitFormCancel : Form
	{
		/// <summary>
		/// Raised by the Cancel button before the form closes.
		/// </summary>
		public event EventHandler Canceled;
		object[] objects;
		private System.Windows.Forms.Label label_desc;
		private System.Windows.Forms.Button btn_Cancel;

		public WaitFormCancel(ThreadStartExtend startFunc, object[] objects, string description, string appIcon)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Icon = Common.ControlManager.IconsKeeper.GetIcon( appIcon );
			this.startFunc = startFunc;
			this.objects = objects;
			this.label_desc.Text = description;

			this.Load += new EventHandler(WaitForm_Load);
			this.Closing += new CancelEventHandler(WaitForm_Closing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label_desc = new System.Windows.Forms.Label();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label_desc
			// 
			this.label_desc.Location = new System.Drawing.Point(-43, 16);
			this.label_desc.Name = "label_desc";
			this.label_desc.Size = new System.Drawing.Size(296, 21);
			this.label_desc.TabIndex = 0;
			this.label_desc.Text = "...";
			this.label_desc.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btn_Cancel.Location = new System.Drawing.Point(68, 48);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.TabIndex = 1;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.Click += new EventHandler(btn_Cancel_Click);
			// 
			// WaitFormCancel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(210, 80);
			this.ControlBox = false;
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.label_desc);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaitFormCancel";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wait while action completes";
			this.ResumeLayout(false);

		}
		#endregion

		#region Meithods
		private void WaitForm_Load(object sender, EventArgs e)
		{
			thread = new Thread(new ThreadStart( TheardRunFunc) );
			thread.Name = "WaitFormExThread";
			thread.Start();		
		}
		#endregion

		#region Inner logic
		private ThreadStartExtend startFunc;
		private bool disposed;
		
		private object sync = new object();

		Thread thread;

		private void TheardRunFunc()
		{
			try
			{
				// The objects array is passed exactly as given to the constructor.
				startFunc.Invoke(objects);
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
					// Skips posting the close once Closing has set disposed, so the window is not
					// closed twice.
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
			// Set before the abort so a finishing worker sees it and does not post a close.
			lock( sync )
				disposed = true;
			// Aborted outside the lock: Abort waits for a worker already in its finally block,
			// which waits for the lock.
			if ( thread != null && thread.IsAlive )
				thread.Abort();
		}

		/// <summary>
		/// Subscribers to Canceled run first, while the work may still be going; Close then fires
		/// WaitForm_Closing, which aborts the worker if it is alive.
		/// </summary>
		private void btn_Cancel_Click(object sender, System.EventArgs e)
		{
			if (Canceled != null)
			{
				Canceled( this, EventArgs.Empty );
			}
			Close();
		}

		#endregion
	}
}
