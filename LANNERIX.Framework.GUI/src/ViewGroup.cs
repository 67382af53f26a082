using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace LANNERIX.Framework.GUI
{	
	/// <summary>
	///		Groups together a series of IView objects.
	/// </summary>
	public class ViewGroup : IViewGroup
	{
		/// <summary>
		///		The pane in which the group is bounded to.
		/// </summary>
		private DockPane	pane;
		
		/// <summary>
		///		Initializes a new instance of the <see cref="ViewGroup"/> class.
		/// </summary>
		public ViewGroup()
		{
		}
		
		/// <summary>
		///		Initializes a new instance of the <see cref="ViewGroup"/> class.
		/// </summary>
		/// <param name="view"></param>
		public ViewGroup(IView view)
		{
			// Through Add with no pane yet, this only captures the pane of a DockContent that is
			// already docked; it does not show the view.
			Add(view);
		}
		
		/// <summary>
		///		Initializes a new instance of the <see cref="ViewGroup"/> class.
		/// </summary>
		/// <param name="pane"></param>
		public ViewGroup(DockPane pane)
		{
			this.pane	= pane;
		}
		
		#region IViewGroup
		/// <summary>
		///		Gets or sets an <see cref="IView"/> at the specified zero-based
		///		index in the <see cref="IViewContainer"/>.
		/// </summary>
		public IView this[int index]
		{
			get
			{
				// Needs a pane; a group built without a view in a pane or without a pane throws
				// here.
				return (IView)pane.Contents[index];
			}
			set
			{
				
			}
		}

		/// <summary>
		///		Adds the specified view to the <see cref="IViewContainer"/>.
		/// </summary>
		/// <param name="view">The view to add.</param>
		public void Add(IView view)
		{
			// Defaults to docking on the left with half of the space, 0.5.
			Add(view, DockAlignment.Left, 0.5);
		}

		/// <summary>
		///		Adds the specified view to the <see cref="IViewContainer"/> in 
		///		the specified DockAlignment and in the specified proportion to
		///		its other views in the group.
		/// </summary>
		/// <param name="view">The view to view.</param>
		/// <param name="align">The preferred dock position of the view</param>
		/// <param name="proportion">The proportion of the view in relation to
		///		other view this group contains.
		/// </param>
		public void Add(IView view, DockAlignment align, double proportion)
		{
			if(!(view is Control))
			{
				return;
			}
			
			DockContent content		= null;
			
			// The first view given to a group without a pane is not shown; it only supplies the
			// pane, and anything other than a docked DockContent leaves the group without one.
			if(pane == null)
			{
				if(!(view is DockContent))
				{
					return;
				}
				
				// It's obvious that the IView passed to this constructor is actually
				// a DockContent object. The rest of the manipulations of the DockPane
				// will be based on the content.
				content			= (DockContent)view;
				
				if(content.Pane == null)
				{
					return;
				}
				
				// There the content has dock pane. We acquire this pane for future
				// reference.
				this.pane		= content.Pane;
				return;
			}
			else if(!(view is DockContent))
			{
				content				= new DockContent();
				
				Control control		= (Control)view;
				// make the control
				control.Dock		= DockStyle.Fill;
				
				content.Controls.Add(control);
			}
			else
			{
				content				= (DockContent)view;
			}
			
			// Later views are shown in the captured pane at the requested alignment and
			// proportion.
			content.Show(pane, align, proportion);
		}

		/// <summary>
		///		Shows the specified view.
		/// </summary>
		/// <param name="view">The view to manifest.</param>
		public void Show(IView view)
		{
		}
		
		/// <summary>
		///		Gets the view group in which the specified view is in.
		/// </summary>
		/// <param name="view">The view to get the view group.</param>
		/// <returns>The view group.</returns>
		public IViewContainer GetViewGroup(IView view)
		{
			return null;
		}
		
		/// <summary>
		///		Removes the specified view from the <see cref="IViewContainer"/>.
		/// </summary>
		/// <param name="view">The view to remove.</param>
		public void Remove(IView view)
		{
			
		}
		
		/// <summary>
		///		Gets the number of elements actually contained in this <see cref="ViewGroup"/>.
		/// </summary>
		public int Count
		{
			get
			{
				return 0;
			}
		}

		#endregion
		
		#region IContainer Members
		/// <summary>
		///		Adds an value into the <see cref="IContainer"/>
		///		collection.
		///	</summary>
		///	<param name="value">The value to add to the collection. 
		///	</param>
		public void Add(object value)
		{
		}
		
		/// <summary>
		///		Adds a range of values into the <see cref="IContainer"/>
		///		collection.
		///	</summary>
		///	<param name="collection">The collection
		///			of values to add to the collection.
		///	</param>
		public void AddRange(object[] collection)
		{
		}
		
		/// <summary>
		///		Removes the specified value from the <see cref="IContainer"/>
		///		collection.
		///	</summary>
		///	<param name="value">The value to remove
		///			from the collection.
		///	</param>
		public void Remove(object value)
		{
		}
		
		/// <summary>
		///		Removes all objects from the <see cref="IContainer"/>
		///		collection.
		///	</summary>
		public void RemoveAll()
		{
		}		
		#endregion
	}
}
