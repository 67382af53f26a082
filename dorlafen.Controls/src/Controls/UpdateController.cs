/*
 * Queues items from any thread and hands them to Update subscribers in batches on a timer started
 * on the parent control's thread. Start and Stop marshal through parent.Invoke to SyncStart and
 * SyncStop, which set the stoped flag and the timer. The constructor already calls Start, and
 * AddItem calls it again, so adding after Stop resumes delivery. Each tick takes at most
 * maxCountToAdd items from the front of toAdd under its lock and raises Update outside that lock.
 * Errors are passed to ErrorObserver rather than thrown.
 */
using System;
using System.Threading;
using System.Collections;
using System.Windows.Forms;

using Common = dorlafen.Controls;
using dorlafen.Controls.Controls;

namespace dorlafen.Controls.Controls
{
	public class UpdateController
	{
		#region Events
		public delegate void UpdateHandler(ArrayList items);
		public event UpdateHandler Update;
		#endregion
		#region Construction
		public UpdateController(int maxCountToAdd, int updateInterval, Control parent)
		{
			this.maxCountToAdd = maxCountToAdd;
			this.parent = parent;

			timer = new System.Windows.Forms.Timer();

			//timer
			timer.Interval = updateInterval;
			timer.Enabled = false;
			timer.Tick += new EventHandler(timer_Tick);
			Start();
		}
		#endregion
		#region Public methods
		public void AddItem(object item)
		{
			try
			{
				Start();
				lock(this.toAdd)
					this.toAdd.Add(item);
			}
			catch(Exception exc)
			{
				Common.ControlManager.ErrorObserver.OnError(this, exc);
			}
		}
		public void Start()
		{
			try
			{
				// The flag is read under the lock, but Invoke waits outside it: a tick on the
				// parent's thread takes the same lock.
				bool start;
				lock(this.syncStoped)
					start = stoped;
				if (start)
				{
					// Reading Handle creates the parent's window handle if it does not exist yet,
					// which Invoke requires.
					IntPtr handle = parent.Handle;
					parent.Invoke(new System.Threading.ThreadStart(this.SyncStart));
				}
			}
			catch(Exception exc)
			{
				Common.ControlManager.ErrorObserver.OnError(this, exc);
			}
		}
		public void Stop()
		{
			try
			{
				// Not under syncStoped: a tick on the parent's thread waiting for it would never
				// run SyncStop. SyncStop sets the flag on that thread.
				IntPtr handle = parent.Handle;
				parent.Invoke(new System.Threading.ThreadStart(this.SyncStop));	
				// Queued items are discarded, so a later Start begins with an empty queue.
				lock(this.toAdd)
					this.toAdd.Clear();
			}
			catch(Exception exc)
			{
				Common.ControlManager.ErrorObserver.OnError(this, exc);
			}
		}
		#endregion
		#region Private methods
		private void SyncStart()
		{
			try
			{
				stoped = false;
				timer.Start();
			}
			catch(Exception exc)
			{
				Common.ControlManager.ErrorObserver.OnError(this, exc);
			}
		}
		private void SyncStop()
		{
			try
			{
				stoped = true;
				timer.Stop();
			}
			catch(Exception exc)
			{
				Common.ControlManager.ErrorObserver.OnError(this, exc);
			}
		}
		#endregion
		#region Event handlers
		private void timer_Tick(object sender, EventArgs e)
		{
			ArrayList itemsToUpdate = null;
			try
			{
				lock(syncStoped)
				{
					if (stoped)
						return;
					// The timer is off while a batch is handed out; the finally block turns it
					// back on unless stopped.
					timer.Enabled = false;
				}
				itemsToUpdate = null;
				
				lock(this.toAdd)
				{
					if (toAdd.Count > 0)
					{
						// For example, 25 queued items with maxCountToAdd 10 are delivered as 10,
						// 10 and 5 over three ticks, in queue order.
						int countToUpdate = Math.Min(toAdd.Count, maxCountToAdd);
						itemsToUpdate = new ArrayList();
						for(int i=0; i<countToUpdate; i++)
							itemsToUpdate.Add(toAdd[i]);
						toAdd.RemoveRange(0, countToUpdate);
					}
				}
				if (itemsToUpdate != null)
				{
					lock(syncStoped)
					{
						// A batch already taken from the queue is not delivered if the controller
						// is stopped by now.
						if (stoped)
							return;
					}
					OnUpdate(itemsToUpdate);
				}
			}
			catch(Exception exc)
			{
				Common.ControlManager.ErrorObserver.OnError(this, exc);
			}
			finally
			{
				lock(syncStoped)
					if (!stoped)
						timer.Start();
			}
		}
		#endregion
		#region Private fields
		private ArrayList toAdd = new ArrayList();
		private int maxCountToAdd = 10;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.Control parent;
		private bool stoped = true;
		private object syncStoped = new object();
		#endregion
		#region Event firers
		private void OnUpdate(ArrayList items)
		{
			if (Update != null)
				Update(items);
		}
		#endregion
	}
}
