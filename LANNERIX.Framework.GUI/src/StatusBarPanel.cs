namespace LANNERIX.Framework.GUI
{
	using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for StatusBarItem.
	/// </summary>
	public class StatusBarPanel : System.Windows.Forms.StatusBarPanel,
		IStatusBarItem
	{
		/// <summary>
		/// Unlike StatusBar, this panel keeps children only in its own list.
		/// </summary>
		ArrayList items = new ArrayList();
		object itemValue;

		public StatusBarPanel()
		{
		}

		public IStatusBarItem this[int index]
		{
			get
			{
				// The getter casts, so an object added through Add(object) that is not an
				// IStatusBarItem throws here.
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
		/// Value
		/// </summary>
		public object Value
		{
			get	{	return itemValue;	}
			set	{	itemValue	= value;}
		}

		/// <summary>
		/// Add method
		/// </summary>
		public void Add(IStatusBarItem containerItem)
		{
			// Accepts null and duplicates; nothing is checked.
			items.Add(containerItem);
		}

		/// <summary>
		/// Add method
		/// </summary>
		public void Add(object value)
		{
			items.Add(value);
		}

		/// <summary>
		/// AddRange method
		/// </summary>
		public void AddRange(object[] containerItem)
		{
			items.AddRange(containerItem);
		}

		/// <summary>
		/// Remove method
		/// </summary>
		public void Remove(IStatusBarItem containerItem)
		{
			items.Remove(containerItem);
		}

		/// <summary>
		/// Remove method
		/// </summary>
		public void Remove(object value)
		{
			items.Remove(value);
		}

		/// <summary>
		/// RemoveAll
		/// </summary>
		public void RemoveAll()
		{
			// Clears the child list only; Value is left unchanged.
			items.Clear();
		}
	}
}
