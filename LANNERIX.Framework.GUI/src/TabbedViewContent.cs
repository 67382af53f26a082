using WeifenLuo.WinFormsUI.Docking;
namespace LANNERIX.Framework.GUI
{
	/// <summary>
	///		Summary description for TabbedViewContent.
	/// </summary>
	public class TabbedViewContent : ViewContent
	{
		/// <summary>
		///		Constructs this TabbedView
		/// </summary>
		public TabbedViewContent()
		{
			// Sets the area where this tabbed view may reside.
			base.DockAreas		= DockAreas.Document;
			
			// Sets its origin.
			base.ShowHint		= DockState.Document;
		}
		
		/// <summary>
		///		Gets the dockable areas where this TabView may reside.
		/// </summary>
		public DockAreas DockAreas
		{
			// Read-only view of the inherited DockAreas; it hides that settable member by name.
			get
			{
				return base.DockAreas;
			}
		}
		
		/// <summary>
		///		Gets the area i.e. the origin where it would stand.
		/// </summary>
		public DockState ShowHint
		{
			get
			{
				return base.ShowHint;
			}
		}
	}
}
