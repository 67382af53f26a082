/*
 * A wait window that runs a ThreadStartExtend with the stored objects on a background thread from
 * Load, then closes itself once the work returns or fails. Errors go to
 * Common.ControlManager.ErrorObserver with the form as sender. The sync lock and disposed flag
 * keep the worker from posting a close after the form's Closing handler has run.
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
	public class WaitFormExtend : Form
	{
		private System.Windows.Forms.Label label_desc;

		public WaitFormExtend( ThreadStartExtend startFunc, object[] objects, string description, string appIcon )
		{
			InitializeComponent();
			Icon = Common.ControlManager.IconsKeeper.GetIcon( appIcon );
			this.startFunc = startFunc;
			this.objects = objects;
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

		private void WaitForm_Load(object sender, EventArgs e)
		{
			thread = new Thread(new ThreadStart( TheardRunFunc) );
			thread.Name = "WaitFormExThread";
			thread.Start();		
		}

		#region Inner logic
		private ThreadStartExtend startFunc;
		private bool disposed;
		private object[] objects;
		
		private object sync = new object();

		Thread thread;

		private void TheardRunFunc()
		{
			try
			{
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
					// When Closing has already set disposed, nothing is posted to the closing
					// form.
					if ( !disposed )
					{
						this.BeginInvoke( new ThreadStart( Inv_Close ) );
					}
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

		/// <summary>
		/// Unlike the other wait forms, any exception from marking or aborting is swallowed here,
		/// so it cannot stop the close.
		/// </summary>
		private void WaitForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				lock( sync )
					disposed = true;
				// Aborted outside the lock: Abort waits for a worker already in its finally block,
				// which waits for the lock.
				if ( thread != null && thread.IsAlive )
					thread.Abort();
			}
			catch
			{
			}
		}

		#endregion
	}
}
