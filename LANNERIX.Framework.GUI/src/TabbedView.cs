using System;
using System.Collections;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

namespace LANNERIX.Framework.GUI
{	
	/// <summary>
	///		Manages the Tabbed View.
	/// </summary>
	public class TabbedView : ITabbedView
	{
		/// <summary>
		///		The view container where this TabbedView will be placed.
		/// </summary>
		private IViewContainer	container;
		/// <summary>
		///		This array list holds all the views displayed in this TabbedView.
		/// </summary>
		private ArrayList		views		= new ArrayList();
		
		/// <summary>
		///		Initializes a new instance of the <see cref="TabbedView"/> class.
		/// </summary>
		public TabbedView()
		{
		}
		
		/// <summary>
		///		Initializes a new instance of the <see cref="TabbedView"/> class.
		/// </summary>
		/// <param name="container">The container where this tab view will be placed.</param>
		public TabbedView(IViewContainer container)
		{
			// The container is attached before any view is added, so the loop in ChangeContainer
			// has nothing to hand over here.
			this.ChangeContainer(container);
		}
		
		/// <summary>
		///		Gets or Sets the view container.
		/// </summary>
		public IViewContainer ViewContainer
		{
			get
			{
				return this.container;
			}
			set
			{
				ChangeContainer(value);
			}
		}
		
		/// <summary>
		///		Changes the View container where this tab view will be placed.
		/// </summary>
		/// <param name="container">The container where this tab view will be placed.</param>
		private void ChangeContainer(IViewContainer container)
		{
			// Every view already held is added to the new container as well, so views added before
			// a container was set still appear once one is assigned; a null container takes none.
			this.container = container;
			
			foreach(object view in this.views)
			{
				if(container!=null)
					((IContainer)container).Add(view);
			}
		}

		/// <summary>
		///		Returns the ViewGroup in which a certain view is in.
		/// </summary>
		/// <param name="view">The view in which you want to retrieve the view group.</param>
		/// <returns>	<para>The view group where the view is in if there is one.</para>
		///				<para>Null if the view is not found.</para>
		/// </returns>
		public ViewGroup GetViewGroup(IView view)
		{
			// A view group exists only for a view hosted directly as a DockContent that already
			// sits in a pane; wrapped controls return null.
			if(view is DockContent)
			{				
				DockContent content = (DockContent)view;
				
				if(content.Pane != null)
				{
					return new ViewGroup((IView)content);
				}
			}
			
			return null;
		}
		
		/// <summary>
		///		Returns the content wherein the view is hosted in.
		/// </summary>
		/// <param name="view">The IView wherein you want to acquire.</param>
		/// <returns></returns>
		private DockContent GetContent(IView view)
		{
			// Matches a view passed in as DockContent itself, or the first hosted control, which is
			// the control that Add wrapped.
			if(view is Control)
			{
				foreach(object i in views)
				{
					DockContent content			= (DockContent)i;
					
					if(content == view || (content.Controls.Count > 0 && content.Controls[0] == (Control)view))
					{
						return content;
					}
				}
			}
			
			return null;
		}

		#region ITabbedView Members
		/// <summary>
		///		Gets or sets the tag object. 
		///	</summary>
		///	<returns>A <see cref="System.Object"/> that represents the tag
		///			object.
		///	</returns>
		public object Value
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		///		Gets or sets an <see cref="IView"/> at the specified 
		///		zero-based index location in the <see cref="ITabbedView"/>
		///		collection.
		///	</summary>
		///	<param name="index">A zero-based index of the element to get or  
		///		set within the <see cref="ITabbedView"/> collection.
		///	</param>
		///	<returns>The <see cref="IView"/> at the specified index if the
		///			collection is not empty.
		///	</returns>
		public IView this[int index]
		{
			get
			{
				// Returns the first child of the hosted content when it is the wrapped view, else the
				// content itself, which was added directly.
				Control content	= (Control)this.views[index];
				return (content.Controls.Count > 0 && content.Controls[0] is IView) ? (IView)content.Controls[0] : (IView)content;
			}
			set
			{
			}
		}
		
		/// <summary>
		///		Shows the specified view.
		/// </summary>
		/// <param name="view">The view to show.</param>
		public void Show(IView view)
		{
			container.Show(view);
		}
		
		/// <summary>
		///		Adds a new <see cref="IView"/> into the <see cref="ITabbedView"/>
		///		collection.
		///	</summary>
		///	<param name="view">The <see cref="IView"/> to add to the collection. 
		///	</param>
		public void Add(IView view)
		{
			Add(view, null);
		}
		
		/// <summary>
		///		Adds a new <see cref="IView"/> into the <see cref="ITabbedView"/>
		///		collection.
		///	</summary>
		///	<param name="view">The <see cref="IView"/> to add to the collection. 
		///	</param>
		///	<param name="text">The name of the new tab.</param>
		public void Add(IView view, string text)
		{
			// Non-control views are ignored without error, so Count does not change for them.
			if(view is Control)
			{
				DockContent content		= null;
				
				if(view is DockContent)
				{
					content				= (DockContent)view;
				}
				else
				{					
					content				= new ViewContent();
						
					content.Controls.Add((Control)view);
				}
				
				// Every content added here is restricted to the document area and opens there,
				// whether it was wrapped or passed in directly.
				content.DockAreas		= DockAreas.Document;
				content.ShowHint		= DockState.Document;
				
				if(text!=null)
					content.Text = text;

				
				// With no container yet the content is only recorded; ChangeContainer adds it
				// later.
				if(container!=null)
					((IContainer)container).Add(content);
			
				this.views.Add(content);
			}
		}
		
		/// <summary>
		///		Removes the specified view from the <see cref="ITabbedView"/>
		///		collection.
		///	</summary>
		///	<param name="view">The <see cref="IView"/> to remove
		///			from the collection.
		///	</param>
		public void Remove(IView view)
		{
			if(view is Control)
			{
				DockContent content	= GetContent(view);
				
				if(content != null)
				{
					// The content is hidden and detached from its dock panel before it leaves the
					// list, so it stops showing in the panel.
					content.Hide();
					content.DockPanel	= null;
					views.Remove(content);
				}
			}
		}

		/// <summary>
		///		Gets the number of elements actually contained in this <see cref="TabbedView"/>.
		/// </summary>
		public int Count
		{
			get
			{
				return views.Count;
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
		public void Add(object value, string text)
		{
			if(value is IView)
			{
				this.Add((IView)value, text);
			}
		}
		
		/// <summary>
		///		Adds an value into the <see cref="IContainer"/>
		///		collection.
		///	</summary>
		///	<param name="value">The value to add to the collection. 
		///	</param>
		public void Add(object value)
		{
			if(value is IView)
			{
				this.Add((IView)value);
			}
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
			foreach(object value in collection)
			{
				((IContainer)this).Add(value);
			}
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
			if(value is IView)
			{
				this.Remove((IView)value);
			}
		}
		
		/// <summary>
		///		Removes all objects from the <see cref="IContainer"/>
		///		collection.
		///	</summary>
		public void RemoveAll()
		{
			// Contents are hidden, detached and dropped from the list.
			foreach(DockContent i in views)
			{
				i.Hide();
				i.DockPanel	= null;
			}
			views.Clear();
		}		
		#endregion
	}
}
