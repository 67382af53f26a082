/*
 * Exercises WaitFormHelper.Wait, which shows a DescriptionForm or ProgressForm while a delegate
 * runs with its arguments on another thread. Wait returns once the work has ended and the form is
 * hidden. The tests cover three cases: the worker thread and the visible form, a nested Wait that
 * the worker posts back to the UI thread, and a worker exception that is rethrown to the caller.
 */
using System;
using System.Threading;
using dorlafen.Controls;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Utils;
using Xunit;

namespace ControlsTests
{
	public class WaitFormTests
	{
		[Fact]
		public void DelegateRunsOnAWorkerWhileTheFormIsShown()
		{
			TestResources.Init();
			DescriptionForm form = new DescriptionForm("blank", "Working");
			int uiThread = Thread.CurrentThread.ManagedThreadId;
			int worker = uiThread;
			bool shown = false;
			WaitFormHelper.Wait(null, form, new ThreadFuncDelegate2<int, string>(delegate(int n, string s)
			{
				worker = Thread.CurrentThread.ManagedThreadId;
				// Visible is read on the form's own thread through Invoke, and the result is
				// carried back to the worker.
				shown = (bool)form.Invoke(new Func<bool>(() => form.Visible));
				Assert.Equal(5, n);
			}), 5, "x");
			Assert.NotEqual(uiThread, worker);
			Assert.True(shown);
			Assert.False(form.Visible);
		}

		[Fact]
		public void FormEndsWhenAWaitPostedByItsWorkerIsStillOpen()
		{
			TestResources.Init();
			DescriptionForm form = new DescriptionForm("blank", "Creating");
			bool nested = false, stuck = false;
			System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer();
			guard.Interval = 5000;
			// If the outer form is still open after five seconds, the guard cancels it so the test
			// fails on stuck instead of hanging.
			guard.Tick += delegate { guard.Stop(); stuck = true; form.DialogResult = System.Windows.Forms.DialogResult.Cancel; };
			guard.Start();
			WaitFormHelper.Wait(null, form, new ThreadFuncDelegate(delegate
			{
				// BeginInvoke queues the nested Wait on the UI thread and returns at once, so the
				// outer worker ends while the inner form may still be showing.
				form.BeginInvoke(new ThreadStart(delegate
				{
					WaitFormHelper.Wait(null, new DescriptionForm("blank", "Reading"), new ThreadFuncDelegate(delegate { Thread.Sleep(300); }));
					nested = true;
				}));
			}));
			guard.Dispose();
			Assert.True(nested);
			Assert.False(stuck);
		}

		[Fact]
		public void WorkerExceptionIsThrownToTheCaller()
		{
			TestResources.Init();
			ProgressForm progress = new ProgressForm("blank");
			progress.ButtonCancelVisible = false;
			Exception e = Assert.Throws<InvalidOperationException>(() =>
				WaitFormHelper.Wait(null, progress, new ThreadFuncDelegate1<int>(delegate(int n)
				{
					progress.SafeProgress(n);
					throw new InvalidOperationException("failed");
				}), 50));
			Assert.Equal("failed", e.Message);
			Assert.False(progress.Visible);
		}
	}
}
