using System;
using System.Windows.Forms;
namespace LANNERIX.Framework.GUI
{
	/// <summary>
	/// Summary description for ViewTree.
	/// </summary>
	public class ViewTree : TreeView, IView
	{
		public ViewTree()
		{

		}
		
		#region IView Members
		/**
		*	Gets or sets the tag object. 
		*
		*	<returns>A <see cref="System.Object"/> that represents the tag
		*			object.
		*	</returns>
		*/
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
