using System.Collections;
using System.Windows.Forms;

namespace LANNERIX.Framework.GUI
{
	/// <summary>
	///		Summary description for CommandBarContainer.
	/// </summary>
	public class CommandBarContainer : Panel, ICommandBarContainer
	{
		/// <summary>
		///		Holds the collection of command bars hosted within this CommandBarContainer.
		/// </summary>
		ArrayList	items		= new ArrayList();
		
		/// <summary>
		///		The form where this CommandBarContainer is placed.
		/// </summary>
		private Form	parentControl	= new Form();
		
		/// <summary>
		///		Constructs this CommandBarContainer.
		/// </summary>
		public CommandBarContainer()
		{
		}
		
		#region ICommandBarContainer Members
		/// <summary>
		///		Gets or sets an <see cref="CommandBar"/> at the specified zero-based
		///		index in the <see cref="ICommandBarContainer"/>.
		/// </summary>
		public ICommandBar this[int index]
		{
			get
			{
				return (ICommandBar)this.items[index];
			}
			set
			{
				this.items[index]	= value;
			}
		}
	
		/// <summary>
		///		Gets or sets the host <see cref="Form"/>.
		///	</summary>
		public System.Windows.Forms.Form ParentControl
		{
			get
			{
				return this.parentControl;
			}
			set
			{
				this.parentControl	= value;
			}
		}

		/// <summary>
		///		Gets the number of elements actually contained 
		///		in this <see cref="ICommandBarContainer"/>.
		/// </summary>
		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		/// <summary>
		///		Adds the specified command bar to the <see cref="ICommandBarContainer"/>.
		/// </summary>
		/// <param name="commandBar">The command bar to add.</param>
		public void Add(ICommandBar commandBar)
		{
			// Command bars are added as child controls and to the items list, which Count and the
			// indexer read.
			this.Controls.Add((System.Windows.Forms.Control)commandBar);
			items.Add(commandBar);
		}
		
		/// <summary>
		///		Adds a <see cref="Control"/> to the host container.
		/// </summary>
		/// <param name="value">
		///		The <see cref="Control"/> to add to the container.
		/// </param>
		public void Add(object value)
		{
			// A MenuBar is added as a child control and becomes the host form's main menu as well;
			// anything else must be a Control or the cast throws.
			MenuBar menuBar	= value as MenuBar;
			
			if(menuBar == null)
			{
				this.Controls.Add((System.Windows.Forms.Control)value);
				return;
			}
			
			this.Controls.Add(menuBar);
			ParentControl.MainMenuStrip		= menuBar;
		}

		/// <summary>
		///		Adds a range of <see cref="Control"/> instances to the host container.
		/// </summary>
		/// <param name="containerItem">An array of type <see cref="Control"/> to add.</param>
		public void AddRange(object[] containerItem)
		{
			this.Controls.AddRange((System.Windows.Forms.Control[])new ArrayList(containerItem).ToArray(typeof(System.Windows.Forms.Control)));
		}
		
		/// <summary>
		///		Removes the specified source object from the <see cref="ICommandBarContainer"/>.
		/// </summary>
		/// <param name="commandBar">The command bar the remove.</param>
		public void Remove(ICommandBar commandBar)
		{
			this.Controls.Remove((System.Windows.Forms.Control)commandBar);
			items.Remove(commandBar);
		}
		
		/// <summary>
		///		Removes the specified <see cref="Control"/> from the container.
		/// </summary>
		/// <param name="value">The <see cref="Control"/> to remove.</param>
		public void Remove(object value)
		{
			this.Controls.Remove((System.Windows.Forms.Control)value);
			items.Remove(value);
		}
		
		/// <summary>
		///		Removes all <see cref="Control"/> from the container.
		/// </summary>
		public void RemoveAll()
		{
			this.Controls.Clear();
			items.Clear();
		}
		#endregion
		
	}
}
