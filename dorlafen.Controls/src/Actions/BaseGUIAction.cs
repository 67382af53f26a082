/*
 * Base for actions shown through ActionItemLink: Enable and Checked are recomputed from the
 * virtual IsEnable/IsChecked on every read, so no state is cached and listeners learn of a change
 * only when a derived class raises it. Events fire on whatever thread calls the On methods. Text
 * is the only setter and raises TextChanged on every assignment, even for an equal value.
 */
using System.Drawing;
using System.Windows.Forms;
using dorlafen.Controls.Utils;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Base of the actions: name is the shown text, iconName an icon looked up through
	/// ControlManager.IconsKeeper ("" for none). Derived classes override IsEnable/IsChecked and
	/// call OnEnableChanged/OnCheckedChanged when the answer may have changed.
	/// </summary>
	public abstract class BaseGUIAction : IGUIAction
	{
		private string _text;
		private string _iconName;
		private string _groupName;
		private Keys _keys;

		/// <summary>
		/// Actions built with this constructor have ShortcutKeys of Keys.None.
		/// </summary>
		public BaseGUIAction(string name, string iconName, string groupName)
			: this(name, iconName, groupName, Keys.None)
		{
		}

		public BaseGUIAction(string name, string iconName, string groupName, Keys keys)
		{
			_text = name;
			_iconName = iconName;
			_groupName = groupName;
			_keys = keys;
		}

		public virtual string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				OnTextChanged();
			}
		}

		public string GroupName
		{
			get { return _groupName; }
		}

		public Image Image
		{
			get
			{
				if(string.IsNullOrEmpty(_iconName))
					return null;
				Icon icon = Common.ControlManager.IconsKeeper.GetIcon(_iconName);
				// ToBitmap creates a new bitmap, so each read of Image yields a fresh object.
				return icon == null ? null : icon.ToBitmap();
			}
		}

		public Keys ShortcutKeys
		{
			get { return _keys; }
		}

		public bool Enable
		{
			get { return IsEnable(); }
		}

		public bool Checked
		{
			get { return IsChecked(); }
		}

		protected virtual bool IsEnable()
		{
			return true;
		}

		protected virtual bool IsChecked()
		{
			return false;
		}

		public event BoolHandler EnableChanged;
		public event BoolHandler CheckedChanged;
		public event EmptyHandler TextChanged;

		protected void OnEnableChanged()
		{
			if(EnableChanged != null)
				EnableChanged(Enable);
		}

		protected void OnCheckedChanged()
		{
			if(CheckedChanged != null)
				CheckedChanged(Checked);
		}

		protected void OnTextChanged()
		{
			if(TextChanged != null)
				TextChanged();
		}

		public abstract void Do(object obj);
	}
}
