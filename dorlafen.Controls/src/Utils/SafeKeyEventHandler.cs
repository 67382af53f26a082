/*
 * Wraps a KeyEventHandler so that exceptions from it are caught when the converted delegate runs
 * and are passed with the parent to the shared error observer.
 */
using System;
using System.Windows.Forms;

namespace dorlafen.Controls.Utils
{
    public class SafeKeyEventHandler
    {
        private object _parent;

        private KeyEventHandler _del;

        public SafeKeyEventHandler(object parent, KeyEventHandler del)
        {
            _parent = parent;
            _del = del;
            _do += new KeyEventHandler(Do);
        }

        public SafeKeyEventHandler(KeyEventHandler del)
            : this(null, del)
        {
        }

        private event KeyEventHandler _do;

        /// <summary>
        /// A null wrapped handler also ends here: the call throws inside the try and is reported
        /// the same way.
        /// </summary>
        private void Do(object sender, KeyEventArgs e)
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

        public static implicit operator KeyEventHandler(SafeKeyEventHandler obj)
        {
            return obj._do;
        }
    }
}
