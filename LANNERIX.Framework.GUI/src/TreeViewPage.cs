/*
 * Hosts a TreeView that fills a dockable page. The page can float or dock on any edge, opens
 * docked left, and is hidden rather than disposed when closed.
 */
#region

using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

#endregion

namespace LANNERIX.Framework.GUI
{
	/// <summary>
	/// Summary description for TreeViewPage.
	/// </summary>
	public class TreeViewPage : ViewContent
	{
		private System.Windows.Forms.TreeView treeView;

		public TreeViewPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof (TreeViewPage));
			this.treeView = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.ImageIndex = (-1);
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			this.treeView.SelectedImageIndex = (-1);
			this.treeView.Size = new System.Drawing.Size(292, 273);
			this.treeView.TabIndex = 0;
			// 
			// TreeViewPage
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this.treeView);
			this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Float |
			                 WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft |
			                 WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight |
			                 WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop |
			                 WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom;
			this.HideOnClose = true;
			this.Name = "TreeViewPage";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Callers fill the nodes through this property, since the page adds none itself.
		/// </summary>
		public TreeView TreeView
		{
			get { return treeView; }
		}
	}
}
