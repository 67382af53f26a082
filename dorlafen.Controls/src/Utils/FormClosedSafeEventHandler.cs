/*
 * Wraps a FormClosedEventHandler so that, once converted and attached, any exception it throws is
 * caught and passed with the parent to the shared error observer instead of reaching the code
 * raising the event.
 */
using System;
using System.Windows.Forms;

namespace dorlafen.Controls.Utils
{
    public class FormClosedSafeEventHandler
    {
        private object _parent;

        private FormClosedEventHandler _del;

        public FormClosedSafeEventHandler(object parent, FormClosedEventHandler del)
        {
            _parent = parent;
            _del = del;
            _do += new FormClosedEventHandler(Do);
        }

        public FormClosedSafeEventHandler(FormClosedEventHandler del)
            : this(null, del)
        {
        }

        private event FormClosedEventHandler _do;

        private void Do(object sender, FormClosedEventArgs e)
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
        /// Detach with a conversion of this same instance, because a new wrapper's delegate will
        /// not match.
        /// </summary>
        public static implicit operator FormClosedEventHandler(FormClosedSafeEventHandler obj)
        {
            return obj._do;
        }
    }
}
