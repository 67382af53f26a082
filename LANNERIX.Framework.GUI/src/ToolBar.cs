using System.Collections;
using System.Windows.Forms;

namespace LANNERIX.Framework.GUI
{	
	/// <summary>
	///		Manages the ToolBar. 
	/// </summary>
	public class ToolBar : System.Windows.Forms.ToolStrip, ICommandBar
	{
		/// <summary>
		///		Items within the ToolBar.
		/// </summary>
		ArrayList	items		= new ArrayList();
		
		/// <summary>
		///		Initializes a new instance of the <see cref="ToolBar"/> class.
		/// </summary>
		public ToolBar()
		{
		}

		#region ICommandBar Members
		/// <summary>
		///		Gets or sets an <see cref="ICommandBarItem"/> at the specified zero-based
		///		index in the <see cref="ICommandBar"/>.
		/// </summary>
		public ICommandBarItem this[int index]
		{
			get
			{
				return (ICommandBarItem)items[index];
			}
			set
			{
				items[index]	= value;
			}
		}
		
		/// <summary>
		///		Gets the number of elements actually contained in this <see cref="ICommandBarContainer"/>.
		/// </summary>
		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		/// <summary>
		///		Adds the specified command bar item to the <see cref="ICommandBarContainer"/>.
		/// </summary>
		/// <param name="containerItem">The command bar item to add.</param>
		public void Add(ICommandBarItem containerItem)
		{
			// Items go into the strip's Items and into the items list, which Count and the indexer read.
			base.Items.Add((ToolStripItem)containerItem);
			items.Add(containerItem);
		}
		
		/// <summary>
		///		Adds a container item to the host container.
		/// </summary>
		/// <param name="value">
		///		The <see cref="object"/> to add to the container.
		/// </param>
		public void Add(object value)
		{
			Items.Add((ToolStripItem)value);
			items.Add(value);
		}

		/// <summary>
		///		Adds a range of container item instances to the host container.
		/// </summary>
		/// <param name="containerItem">An array of type <see cref="ToolStripItem"/> to add.</param>
		public void AddRange(object[] containerItem)
		{
			Items.AddRange((ToolStripItem[])new ArrayList(containerItem).ToArray(typeof(ToolStripItem)));
			items.AddRange(containerItem);
		}
		
		/// <summary>
		///		Removes the specified source object from the <see cref="ICommandBarContainer"/>.
		/// </summary>
		/// <param name="containerItem">The command bar item the remove.</param>
		public void Remove(ICommandBarItem containerItem)
		{
			Items.Remove((ToolStripItem)containerItem);
			items.Remove(containerItem);
		}

		/// <summary>
		///		Removes the specified container item from the container.
		/// </summary>
		/// <param name="value">The <see cref="object"/> to remove.</param>
		public void Remove(object value)
		{			
			Items.Remove((ToolStripItem)value);
			items.Remove(value);
		}
		
		/// <summary>
		///		Removes all <see cref="object"/> from the container.
		/// </summary>
		public void RemoveAll()
		{
			Items.Clear();
			items.Clear();
		}
		
		#endregion
	}
}
