/*
 * Wraps an EventHandler so that, once converted and attached, its exceptions are caught and
 * reported to the shared error observer with the parent rather than propagating to the event
 * source.
 */
using System;

namespace dorlafen.Controls.Utils
{

    public class SafeEventHandler
    {
        private object _parent;

        private EventHandler _del;

        public SafeEventHandler(object parent, EventHandler del)
        {
            _parent = parent;
            _del = del;
            _do += new EventHandler(Do);
        }

        public SafeEventHandler(EventHandler del)
            : this(null, del)
        {
        }

        private event EventHandler _do;

        private void Do(object sender, EventArgs e)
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

        /// <summary>
        /// The returned delegate targets this instance, so converting it again gives an equal
        /// delegate for removal.
        /// </summary>
        public static implicit operator EventHandler(SafeEventHandler obj)
        {
            return obj._do;
        }

    }
}
