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
		/// Add and Remove work on Controls.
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
		/// Each item must be a Control, or the cast throws InvalidCastException.
		/// </summary>
		public void Add(IStatusBarItem statusBarItem)
		{
			this.Controls.Add((Control)statusBarItem);
		}

		public void Add(object value)
		{
			this.Controls.Add((Control)value);
		}

		public void AddRange(object[] containerItem)
		{
			// The array itself must be a Control[] at runtime; an object[] of controls throws.
			this.Controls.AddRange((Control[])containerItem);
		}

		public void Remove(IStatusBarItem statusBarItem)
		{
			this.Controls.Remove((Control)statusBarItem);
		}

		public void Remove(object value)
		{
			this.Controls.Remove((Control)value);
		}

		public void RemoveAll()
		{
			this.Controls.Clear();
		}
	}
}
