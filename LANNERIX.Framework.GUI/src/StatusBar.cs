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
		/// items keeps what Add stores, for Count and the indexer; Add and Remove also work on Panels.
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
			items.Add(statusBarItem);
		}

		public void Add(object value)
		{
			this.Add((IStatusBarItem)value);
		}

		public void AddRange(object[] containerItem)
		{
			this.Panels.AddRange((System.Windows.Forms.StatusBarPanel[])new ArrayList(containerItem).ToArray(typeof(System.Windows.Forms.StatusBarPanel)));
			items.AddRange(containerItem);
		}

		public void Remove(IStatusBarItem statusBarItem)
		{
			this.Panels.Remove((System.Windows.Forms.StatusBarPanel)statusBarItem);
			items.Remove(statusBarItem);
		}

		public void Remove(object value)
		{
			this.Remove((IStatusBarItem)value);
		}

		public void RemoveAll()
		{
			this.Panels.Clear();
			items.Clear();
		}
	}
}
