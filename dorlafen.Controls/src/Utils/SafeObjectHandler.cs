/*
 * Adapts a handler taking one object so it can be attached as an ObjectHandler or as an
 * EventHandler, and both paths call it inside a try and report any exception, with the parent, to
 * the shared error observer.
 */
using System;

namespace dorlafen.Controls.Utils
{

    public class SafeObjectHandler
    {
        private object _parent;

        private ObjectHandler _del;

        public SafeObjectHandler(object parent, ObjectHandler del)
        {
            _parent = parent;
            _del = del;
            _do += new ObjectHandler(Do);
            this._doEventHandler += new EventHandler(this.DoEventHandler);
        }

        public SafeObjectHandler(ObjectHandler del)
            : this(null, del)
        {
        }

        private event ObjectHandler _do;

        /// <summary>
        /// Public, so callers can also invoke it directly and get the same reporting.
        /// </summary>
        public void Do(object obj)
        {
            try
            {
                _del(obj);
            }
            catch (Exception ex)
            {
                Common.ControlManager.ErrorObserver.OnError(_parent, ex);
            }
        }

        public static implicit operator ObjectHandler(SafeObjectHandler obj)
        {
            return obj._do;
        }

        private event EventHandler _doEventHandler;

        /// <summary>
        /// The event's sender becomes the handler's argument, and the event arguments are dropped.
        /// </summary>
        private void DoEventHandler(object sender, EventArgs e)
        {
            try
            {
                _del(sender);
            }
            catch (Exception ex)
            {
                Common.ControlManager.ErrorObserver.OnError(_parent, ex);
            }
        }

        public static implicit operator EventHandler(SafeObjectHandler obj)
        {
            return obj._doEventHandler;
        }
    }
}
