using System;
using System.Windows.Forms;


using WeifenLuo.WinFormsUI.Docking;


namespace LANNERIX.Framework.GUI
{
	/// <summary>
	///		Summary description for ViewContainer.
	/// </summary>
	public class ViewContainer : ITabbedView
	{
		/// <summary>
		/// One dock panel backs the whole container; contents are counted and indexed straight from
		/// it, with no separate list.
		/// </summary>
		private DockPanel	panel = new DockPanel();
		
		public ViewContainer()
		{
			panel.Dock = DockStyle.Fill;
			panel.Theme = new Stubs.DefaultDockTheme();
		}
		
		public Control Container
		{
			get
			{
				return panel;
			}
		}
		
		public DockPanel DockPanel
		{
			get
			{
				return panel;
			}
		}
		
		private ViewContent GetContent(IView view)
		{
			if(view is Control)
			{
				if(view is ViewContent)
				{
					return (ViewContent)view;
				}
				
				// Assumes every content in the panel is a ViewContent; a wrapper holds its view as
				// its first child, and contents without children are passed over.
				foreach(DockContent i in panel.Contents)
				{					
					if(i.Controls.Count > 0 && i.Controls[0] == (Control)view)
					{
						return (ViewContent)i;
					}
				}
			}
			
			return null;
		}

		public ViewContent ActiveContent
		{
			get
			{
				if(panel.ActiveContent is ViewContent)
				{
					return (ViewContent)(panel.ActiveContent);
				}
				
				// Under Mono the panel tracks no focus, so its ActiveContent stays null; the active
				// document pane still knows which of its contents is in front.
				if(panel.ActiveDocumentPane != null)
				{
					return panel.ActiveDocumentPane.ActiveContent as ViewContent;
				}
				
				return null;
			}
		}
		
		/// <summary>
		///		Sets the active view
		/// </summary>
		/// <param name="i">A zero-based number of the tab or view to activate.</param>
		public void SetActiveView(int i)
		{
			// Out-of-range indexes are ignored; the cast below requires the content at that index
			// to be a ViewContent.
			if(i<panel.Contents.Count && i>=0)
			{
				ViewContent content	= (ViewContent)this[i];
				content.Activate();
			}
		}
		
		public void Show(IView view)
		{
			if(view is DockContent)
			{
				DockContent content	= (DockContent)view;
				// Only views that are themselves DockContent are shown; other views are ignored.
				content.Show(panel);
			}
		}
		
		public ViewGroup GetViewGroup(IView view)
		{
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
		
		public ViewGroup GetActiveViewGroup()
		{
			// The group wraps whichever pane is active, which may be null when no pane is active.
			return new ViewGroup(panel.ActivePane);
		}
		
		public ViewGroup GetViewGroupOfActiveView()
		{
			return new ViewGroup(panel.ActiveDocumentPane);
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
				// The active view: the control the active content wraps, or the content itself when it
				// holds none; null when no ViewContent is active.
				ViewContent content	= ActiveContent;
				return (content == null || content.Controls.Count == 0) ? (object)content : content.Controls[0];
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
				return panel.Contents[index] as IView;
			}
			set
			{
			}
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
		///	<param name="text">The name of the tab if a text is included.</param>
		public void Add(IView view, string text)
		{
			if(view is Control)
			{
				ViewContent viewContent		= null;
				
				if(view is ViewContent)
				{
					viewContent				= (ViewContent)view;
				}
				else
				{					
					viewContent				= new ViewContent();
						
					// Non-content views are wrapped in a new ViewContent, so GetContent later
					// finds them through Controls[0].
					viewContent.Controls.Add((Control)view);
				}
				
				if(text!=null)
					viewContent.Text = text;

				viewContent.Show(panel);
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
				ViewContent viewContent	= GetContent(view);
				
				if(viewContent != null)
				{
					viewContent.Hide();
					// Clearing DockPanel removes the content from panel.Contents, so Count drops.
					viewContent.DockPanel	= null;
				}
			}
		}

		/// <summary>
		///		Gets the number of elements actually contained in this <see cref="IContainer"/>.
		/// </summary>
		public int Count
		{
			get
			{
				return panel.Contents.Count;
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
		///		Adds a range of objects into the <see cref="IContainer"/>
		///		collection.
		///	</summary>
		///	<param name="collection">The collection
		///			of objects to add to the collection.
		///	</param>
		public void AddRange(object[] collection)
		{
			foreach(object obj in collection)
			{
				((IContainer)this).Add(obj);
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
			// Clearing DockPanel changes panel.Contents, so a copy of it is enumerated.
			foreach(DockContent i in new System.Collections.ArrayList(panel.Contents))
			{
				i.Hide();
				i.DockPanel	= null;
			}
		}		
		#endregion
	}
}
