/*
 * Adapts a parameterless handler so it can be attached as an EmptyHandler or as an EventHandler,
 * catching any exception it throws and reporting it to the shared error observer with the parent.
 */
using System;

namespace dorlafen.Controls.Utils
{

    public class SafeEmptyHandler
    {
        private object _parent;

        private EmptyHandler _del;

        public SafeEmptyHandler(object parent, EmptyHandler del)
        {
            _parent = parent;
            _del = del;
            _do += new EmptyHandler(Do);
            this._doEventHandler += new EventHandler(this.DoEventHandler);
        }

        public SafeEmptyHandler(EmptyHandler del)
            : this(null, del)
        {
        }

        private event EmptyHandler _do;

        /// <summary>
        /// Public, so it can also be called directly with the same catch-and-report behavior.
        /// </summary>
        public void Do()
        {
            try
            {
                _del();
            }
            catch (Exception ex)
            {
                Common.ControlManager.ErrorObserver.OnError(_parent, ex);
            }
        }

        public static implicit operator EmptyHandler(SafeEmptyHandler obj)
        {
            return obj._do;
        }

        private event EventHandler _doEventHandler;

        /// <summary>
        /// Sender and event arguments are dropped, and only the wrapped parameterless handler runs.
        /// </summary>
        private void DoEventHandler(object sender, EventArgs e)
        {
            try
            {
                _del();
            }
            catch (Exception ex)
            {
                Common.ControlManager.ErrorObserver.OnError(_parent, ex);
            }
        }

        public static implicit operator EventHandler(SafeEmptyHandler obj)
        {
            return obj._doEventHandler;
        }
    }
}
