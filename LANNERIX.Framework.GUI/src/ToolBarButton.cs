using System.Collections;
using System.Windows.Forms;

namespace LANNERIX.Framework.GUI
{
	/// <summary>
	///		Summary description for ToolBarButton.
	/// </summary>
	public class ToolBarButton : System.Windows.Forms.ToolStripButton, ICommandBarItem, ICommandBar
	{

		ArrayList	items		= new ArrayList();
		
		public ToolBarButton()
		{
		}

		#region ICommandBar Members
		/// <summary>
		///		Gets or sets an <see cref="ToolBarButton"/> at the specified zero-based
		///		index in the <see cref="ICommandBar"/>.
		/// </summary>
		public ICommandBarItem this[int index]
		{
			get
			{
				// Items live only in this list; they are not shown on any toolbar.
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
		///		Gets or sets the tag object of this button.
		/// </summary>
		public object Value
		{
			get
			{
				return Tag;
			}
			set
			{
				Tag		= value;
			}
		}

		/// <summary>
		///		Adds the specified command bar to the <see cref="ICommandBar"/>.
		/// </summary>
		/// <param name="containerItem">The command bar to add.</param>
		public void Add(ICommandBarItem containerItem)
		{
			items.Add(containerItem);
		}
		
		/// <summary>
		///		Adds a <see cref="Control"/> to the host container.
		/// </summary>
		/// <param name="value">
		///		The <see cref="Control"/> to add to the container.
		/// </param>
		public void Add(object value)
		{
			items.Add(value);
		}

		/// <summary>
		///		Adds a range of <see cref="Control"/> instances to the host container.
		/// </summary>
		/// <param name="containerItem">An array of type <see cref="Control"/> to add.</param>
		public void AddRange(object[] containerItem)
		{
			items.AddRange(containerItem);
		}
		
		/// <summary>
		///		Removes the specified source object from the <see cref="ICommandBar"/>.
		/// </summary>
		/// <param name="containerItem">The command bar the remove.</param>
		public void Remove(ICommandBarItem containerItem)
		{
			items.Remove(containerItem);
		}

		/// <summary>
		///		Removes the specified <see cref="Control"/> from the container.
		/// </summary>
		/// <param name="value">The <see cref="Control"/> to remove.</param>
		public void Remove(object value)
		{
			items.Remove(value);
		}
		
		/// <summary>
		///		Removes all <see cref="Control"/> from the container.
		/// </summary>
		public void RemoveAll()
		{
			items.Clear();
		}
		
		#endregion


	}
}
