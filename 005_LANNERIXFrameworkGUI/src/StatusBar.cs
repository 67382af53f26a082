namespace LANNERIX.Framework.GUI
{
	using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for StatusBar.
	/// </summary>
	public class StatusBar : System.Windows.Forms.StatusBar,
		IStatusBar
	{
		/// <summary>
		/// items is never filled by Add, so Count and the indexer see only what the setter stores;
		/// Add and Remove work on Panels.
		/// </summary>
		ArrayList items = new ArrayList();

		public StatusBar()
		{
		}

		public IStatusBarItem this[int index]
		{
			get
			{
				return (IStatusBarItem)items[index];
			}
			set
			{
				items[index] = value;
			}
		}

		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Each item must be a StatusBarPanel, or the cast throws InvalidCastException.
		/// </summary>
		public void Add(IStatusBarItem statusBarItem)
		{
			this.Panels.Add((System.Windows.Forms.StatusBarPanel)statusBarItem);
		}

		public void Add(object value)
		{
			this.Add((IStatusBarItem)value);
		}

		public void AddRange(object[] containerItem)
		{
			// The array itself must be a StatusBarPanel[] at runtime; an object[] of panels throws.
			this.Panels.AddRange((System.Windows.Forms.StatusBarPanel[])containerItem);
		}

		public void Remove(IStatusBarItem statusBarItem)
		{
			this.Panels.Remove((System.Windows.Forms.StatusBarPanel)statusBarItem);
		}

		public void Remove(object value)
		{
			this.Remove((IStatusBarItem)value);
		}

		public void RemoveAll()
		{
			this.Panels.Clear();
		}
	}
}
