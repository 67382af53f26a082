/*
 * Wraps a MouseEventHandler, and the implicit conversion yields a delegate that runs it and
 * reports any exception, together with the parent, to the shared error observer instead of letting
 * it escape.
 */
using System;
using System.Windows.Forms;

namespace dorlafen.Controls.Utils
{
    public class SafeMouseEventHandler
    {
        private object _parent;

        private MouseEventHandler _del;

        public SafeMouseEventHandler(object parent, MouseEventHandler del)
        {
            _parent = parent;
            _del = del;
            _do += new MouseEventHandler(Do);
        }

        public SafeMouseEventHandler(MouseEventHandler del) :
            this(null, del)
        {
        }

        private event MouseEventHandler _do;

        /// <summary>
        /// The caught exception is not rethrown, so the event source continues as if the handler
        /// had returned.
        /// </summary>
        private void Do(object sender, MouseEventArgs e)
        {
            try
            {
                _del(sender, e);
            }
            catch (Exception ex)
            {
                Common.ControlManager.ErrorObserver.OnError(_parent, ex);
            }
        }

        public static implicit operator MouseEventHandler(SafeMouseEventHandler obj)
        {
            return obj._do;
        }
    }
}
