using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace LANNERIX.Framework.GUI
{	
	/// <summary>
	///		This manages a content or a child of a tabbed view.
	/// </summary>
	public class TabbedViewPage : DockContent, IView
	{
		object tag;
		
		/// <summary>
		///		Initializes an instance of the <see cref="TabbedViewPage"/> class.
		/// </summary>
		public TabbedViewPage()
		{
			InitializeComponent();
			// Runs after component setup, so overrides see a fully initialised page.
			HookToManager();
		}
		
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize		= new System.Drawing.Size(5, 13);
			base.ClientSize				= new System.Drawing.Size(292, 273);
			this.DockAreas			= (WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.Document);
			this.ShowHint				= WeifenLuo.WinFormsUI.Docking.DockState.Document;
			this.HideOnClose			= true;
			this.Name					= "TabViewPage";
		}
		
		#region IView Members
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
				return tag;
			}
			set
			{
				tag				= value;
			}
		}
		#endregion
		
		#region Virtual Methods
		/// <summary>
		///		Hooks to the Manager's events.
		/// </summary>
		protected virtual void HookToManager()
		{
		}
		
		/// <summary>
		///		Unhooks from the Manager's events.
		/// </summary>
		protected virtual void UnhookFromManager()
		{
		}
		
		/// <summary>
		///		Re-populates this <see cref="TabbedViewPage"/>.
		/// </summary>
		public virtual void Repopulate()
		{
		}
		#endregion
	}
}
