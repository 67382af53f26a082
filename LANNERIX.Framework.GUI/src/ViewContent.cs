using System;
using WeifenLuo.WinFormsUI.Docking;
namespace LANNERIX.Framework.GUI
{
	/// <summary>
	/// Summary description for ViewContent.
	/// </summary>
	public class ViewContent : DockContent, IView
	{
		public ViewContent()
		{

		}
		
		public ViewGroup GetViewGroup()
		{
			// Only a content that is already docked in a pane yields a group.
			if(this.Pane!=null)
			{
				return new ViewGroup(this);
			}
			
			return null;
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
				return null;
			}
			set
			{
			}
		}
		#endregion
	}
}
