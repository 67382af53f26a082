/*
 * Adapts a handler taking one object into an EventHandler that, each time it runs, passes the
 * container's currently selected item and reports any exception to the shared error observer with
 * the parent.
 */
using System;
using dorlafen.Controls.Forms;

namespace dorlafen.Controls.Utils
{
    public class SelectedItemHandler
    {
        private object _parent;

        private IMainContainer _container;

        private ObjectHandler _del;

        public SelectedItemHandler(object parent, IMainContainer container, ObjectHandler del)
        {
            _parent = parent;
            _container = container;
            _del = del;
            _doEventHandler += new EventHandler(DoEventHandler);
        }

        private event EventHandler _doEventHandler;

        private void DoEventHandler(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is read when the event fires, not at construction, so it follows
                // selection changes.
                _del(_container.SelectedItem);
            }
            catch (Exception ex)
            {
                Common.ControlManager.ErrorObserver.OnError(_parent, ex);
            }
        }

        public static implicit operator EventHandler(SelectedItemHandler obj)
        {
            return obj._doEventHandler;
        }
    }
}
