/*
 * Wraps an ItemCheckedEventHandler so an exception it throws when the converted delegate is
 * invoked is caught and sent to the shared error observer along with the parent object.
 */
using System;
using System.Windows.Forms;

namespace dorlafen.Controls.Utils
{
    public class SafeItemCheckedEventHandler
    {
        private object _parent;

        private ItemCheckedEventHandler _del;

        public SafeItemCheckedEventHandler(object parent, ItemCheckedEventHandler del)
        {
            _parent = parent;
            _del = del;
            _do += new ItemCheckedEventHandler(Do);
        }

        /// <summary>
        /// With no parent given, null is passed as the parent on error.
        /// </summary>
        public SafeItemCheckedEventHandler(ItemCheckedEventHandler del)
            : this(null, del)
        {         
        }

        private event ItemCheckedEventHandler _do;

        private void Do(object sender, ItemCheckedEventArgs e)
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
        /// A null wrapper throws NullReferenceException here, before any handler is attached.
        /// </summary>
        public static implicit operator ItemCheckedEventHandler(SafeItemCheckedEventHandler obj)
        {
            return obj._do;
        }
    }
}
