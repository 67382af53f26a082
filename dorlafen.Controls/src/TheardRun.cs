using System;
using System.Threading;
using System.ComponentModel;
using dorlafen.Controls.Utils;

namespace dorlafen.Controls
{
    /// <summary>
    /// Runs an action on its own thread while a wait form is shown, closing the form when the
    /// action ends and aborting the thread if the form closes first.
    /// </summary>
    internal class TheardRun<FuncType> : ITheardRun where FuncType : IAction
    {
        private Thread _thread;

        private FuncType _func;

        private Exception _ex;

        private ShowForm _form;

        public Exception Exception
        {
            get { return _ex; }
        }

        private object _sync = new object();

        private bool _disposed;

        public TheardRun(ShowForm form, FuncType func)
        {
            _form = form;
            // The thread starts only after the form has been shown, so the close request below
            // cannot arrive before the form exists.
            _form.AfterShowed += new EventHandler(WaitForm_Load);
            _form.Closing += new System.ComponentModel.CancelEventHandler(WaitForm_Closing);
            _thread = new Thread(TheardRunFunc);
            _func = func;
        }

        private void WaitForm_Load(object sender, EventArgs e)
        {
            _thread.Start();
        }

        private void TheardRunFunc()
        {
            try
            {
                _func.Run();
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                _ex = ex;
            }
            finally
            {
                // _disposed under the lock makes sure only one side, the worker finishing or the
                // form closing, handles shutdown.
                lock (_sync)
                {
                    if (!_disposed)
                    {
                        _disposed = true;
                        // The form is ended on the UI thread, so this is posted there instead of
                        // called from the worker. Setting DialogResult ends ShowDialog like Close
                        // does, also when a handler posted earlier has a modal form of its own open
                        // by then: under Mono, a Close taken in that form's loop leaves this one open.
                        _form.BeginInvoke(new ThreadStart(delegate { _form.DialogResult = System.Windows.Forms.DialogResult.Cancel; }));
                    }
                }
            }
        }

        private void WaitForm_Closing(object sender, CancelEventArgs e)
        {
            // Handlers are removed first so a reused form does not fire into this instance again.
            _form.AfterShowed -= new EventHandler(WaitForm_Load);
            _form.Closing -= new System.ComponentModel.CancelEventHandler(WaitForm_Closing);

            lock (_sync)
            {
                // A close the worker itself started needs no abort, since the thread is already
                // finishing.
                if (_disposed)
                    return;
                _disposed = true;
            }

            if (_thread != null && _thread.IsAlive)
            {
                // Join blocks the UI thread until the aborted thread has unwound.
                _thread.Abort();
                _thread.Join();
            }
        }
    }
}
