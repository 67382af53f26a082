/*
 * Tests the docking view layer built on DockPanel. ViewContainer counts views as they are added,
 * shown, removed and split into groups. TabbedView wraps added views as document tabs of its
 * container, and each page type lands in its expected DockState and DockAreas when shown on a
 * panel. Each test hosts the panel on a shown form so docking has a window to work in.
 */
using System.Windows.Forms;
using LANNERIX.Framework.GUI;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace FrameworkTests
{
	public class ViewTests
	{
		[Fact]
		public void ViewContainerAddsShowsRemovesAndGroupsViews()
		{
			using (Form form = new Form())
			{
				ViewContainer container = new ViewContainer();
				// The ViewContainer's Container control is what goes on the form, not the
				// ViewContainer itself.
				form.Controls.Add(container.Container);
				form.Show();
				Assert.Null(container.Value);
				ViewContent first = new ViewContent(), second = new ViewContent();
				ViewList list = new ViewList();
				container.Add(first, "first");
				container.Add(list, "list");
				// A view may be added with or without a caption.
				container.Add(second);
				Assert.Equal(3, container.Count);

				container.Show(first);
				Application.DoEvents();
				Assert.Same(first, container.ActiveContent);
				Assert.Same(first, container.Value);
				container.Remove(list);
				Assert.Equal(2, container.Count);

				ViewGroup group = container.GetViewGroup(first);
				ViewContent beside = new ViewContent();
				// Docking beside the first view at proportion 0.5 to the right splits its pane, so
				// first's pane becomes the new pane's previous pane.
				group.Add(beside, DockAlignment.Right, 0.5);
				Assert.Equal(3, container.Count);
				Assert.Same(first.Pane, beside.Pane.NestedDockingStatus.PreviousPane);

				container.RemoveAll();
				Assert.Equal(0, container.Count);
			}
		}

		[Fact]
		public void TabbedViewOpensWrappedViewsAsDocumentsOfItsContainer()
		{
			using (Form form = new Form())
			{
				ViewContainer container = new ViewContainer();
				form.Controls.Add(container.Container);
				form.Show();
				TabbedView tabs = new TabbedView(container);
				ViewTree tree = new ViewTree();
				ViewContent direct = new ViewContent();
				tabs.Add(tree, "tree");
				tabs.Add(direct);
				Assert.Same(tree, tabs[0]);
				Assert.Same(direct, tabs[1]);
				// A view added through TabbedView is hosted in a DockContent, its Parent, which is
				// docked as a document.
				Assert.Equal(DockState.Document, ((DockContent)tree.Parent).DockState);
				Assert.Equal(2, container.Count);

				tabs.Remove(tree);
				tabs.Remove(direct);
				Assert.Equal(0, tabs.Count);
				Assert.Equal(0, container.Count);

				tabs.Add(tree);
				tabs.RemoveAll();
				Assert.Equal(0, tabs.Count);
			}
		}

		[Fact]
		public void PagesShowWhereTheirHintsAndAreasSay()
		{
			using (Form form = new Form())
			{
				DockPanel panel = new ViewContainer().DockPanel;
				form.Controls.Add(panel);
				form.Show();
				TabbedViewPage page = new TabbedViewPage();
				TreeViewPage treePage = new TreeViewPage();
				TabbedViewContent tab = new TabbedViewContent();
				ViewContent view = new ViewContent();
				page.Show(panel);
				treePage.Show(panel);
				tab.Show(panel);
				view.Show(panel);
				Application.DoEvents();

				Assert.Equal(DockState.Document, page.DockState);
				Assert.Equal(DockAreas.Float | DockAreas.Document, page.DockAreas);
				Assert.Equal(DockState.DockLeft, treePage.DockState);
				Assert.Same(treePage, treePage.TreeView.Parent);
				Assert.Equal(DockState.Document, tab.DockState);
				Assert.Equal(DockAreas.Document, tab.DockAreas);
				Assert.NotNull(view.GetViewGroup());
			}
		}
	}
}
