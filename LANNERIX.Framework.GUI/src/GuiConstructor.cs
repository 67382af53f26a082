using System.Windows.Forms;

namespace LANNERIX.Framework.GUI
{
	public abstract class GuiConstructor
	{
		protected ICommandBarContainer	commandBarContainer;
		protected IStatusBar		statusBar;
		protected IViewContainer		viewContainer;
		protected Form				parentControl;
			
		public abstract void Build();
		
		public abstract void Show();
		
		/// <summary>
		/// Subclasses fill the protected fields in Build before the properties return anything.
		/// </summary>
		public GuiConstructor()
		{
		}
		
		#region Properties
		/// <summary>
		///		Gets the command bar container where this constructor uses.
		/// </summary>
		public ICommandBarContainer CommandBarContainer
		{
			get
			{
				return this.commandBarContainer;
			}
		}
		
		/// <summary>
		///		Gets the status bar container where this constructor uses.
		/// </summary>
		public IStatusBar StatusBar
		{
			get
			{
				return this.statusBar;
			}
		}
		
		/// <summary>
		///		Gets the tab sheet where this constructor uses.
		/// </summary>
		public IViewContainer ViewContainer
		{
			get
			{
				return this.viewContainer;
			}
		}
		
		/// <summary>
		///		Gets and sets the host form where this constructor is a 
		///		part of.
		/// </summary>
		public System.Windows.Forms.Form ParentControl
		{
			get
			{
				return this.parentControl;
			}
			set
			{
				this.parentControl		= value;
			}
		}
		#endregion
	}
}
