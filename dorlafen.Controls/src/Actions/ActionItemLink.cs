/*
 * Binds one action to one ToolStripItem: the constructor copies the action's current text and
 * state onto the item, then subscribes to the action's change events, which re-read the action
 * rather than use the passed value. Updates raised off the owner's UI thread are queued with
 * BeginInvoke, and with no owner they run on the raising thread. Disposing the item unsubscribes
 * from the action, so the action stops holding the link and the item.
 */
using System;
using System.Windows.Forms;
using dorlafen.Controls.Utils;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Keeps a menu item or toolbar button in step with its action: text, icon, enabled and
	/// checked state follow the action's events (marshalled onto the owner's thread), a click
	/// runs Do(parameter).
	/// </summary>
	internal class ActionItemLink
	{
		private Control _owner;
		private object _parameter;
		private IGUIAction _action;
		private ToolStripItem _item;
		/// <summary>
		/// ToolStripItem has no Checked property, so the caller supplies how to check its concrete
		/// item type.
		/// </summary>
		private BoolHandler _setChecked;

		public ActionItemLink(Control owner, object parameter, IGUIAction action, ToolStripItem item, BoolHandler setChecked)
		{
			_owner = owner;
			_parameter = parameter;
			_action = action;
			_item = item;
			_setChecked = setChecked;
			UpdateText();
			UpdateState();
			_action.EnableChanged += new BoolHandler(action_StateChanged);
			_action.CheckedChanged += new BoolHandler(action_StateChanged);
			_action.TextChanged += new EmptyHandler(action_TextChanged);
			_item.Click += new SafeEventHandler(new EventHandler(item_Click));
			_item.Disposed += new EventHandler(item_Disposed);
		}

		public void UpdateText()
		{
			_item.Text = _action.Text;
			_item.ToolTipText = _action.Text;
			_item.Image = _action.Image;
		}

		public void UpdateState()
		{
			_item.Enabled = _action.Enable;
			_setChecked(_action.Checked);
		}

		private void item_Click(object sender, EventArgs e)
		{
			_action.Do(_parameter);
		}

		private void action_StateChanged(bool fValue)
		{
			Run(new EmptyHandler(UpdateState));
		}

		private void action_TextChanged()
		{
			Run(new EmptyHandler(UpdateText));
		}

		private void Run(EmptyHandler handler)
		{
			// BeginInvoke is asynchronous, so the thread raising the action event does not wait
			// for the UI to repaint.
			if(_owner != null && _owner.InvokeRequired)
				_owner.BeginInvoke(handler);
			else
				handler();
		}

		private void item_Disposed(object sender, EventArgs e)
		{
			_action.EnableChanged -= new BoolHandler(action_StateChanged);
			_action.CheckedChanged -= new BoolHandler(action_StateChanged);
			_action.TextChanged -= new EmptyHandler(action_TextChanged);
		}
	}
}
