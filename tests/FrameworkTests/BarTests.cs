using System.Windows.Forms;
using LANNERIX.Framework.GUI;
using Xunit;
using StatusBar = LANNERIX.Framework.GUI.StatusBar;
using StatusBarPanel = LANNERIX.Framework.GUI.StatusBarPanel;
using ToolBar = LANNERIX.Framework.GUI.ToolBar;
using ToolBarButton = LANNERIX.Framework.GUI.ToolBarButton;

namespace FrameworkTests
{
	public class BarTests
	{
		[Fact]
		public void StatusBarTakesAndDropsPanels()
		{
			StatusBar bar = new StatusBar();
			StatusBarPanel panel = new StatusBarPanel(), other = new StatusBarPanel();
			bar.Add(panel);
			((LANNERIX.Framework.GUI.IContainer)bar).Add(other);
			Assert.Equal(2, bar.Panels.Count);
			bar.Remove(panel);
			Assert.Same(other, bar.Panels[0]);
		}

		[Fact]
		public void ToolBarAndButtonsTakeAndDropItems()
		{
			ToolBar bar = new ToolBar();
			ToolBarButton open = new ToolBarButton(), save = new ToolBarButton();
			bar.Add(open);
			bar.Add((object)save);
			Assert.Equal(2, bar.Items.Count);
			bar.Remove(open);
			Assert.Same(save, bar.Items[0]);

			save.Add(open);
			save.Remove(open);
			Assert.Equal(0, save.Count);
		}

		[Fact]
		public void CommandBarContainerHostsToolBarAndMakesMenuBarTheMainMenu()
		{
			using (Form form = new Form())
			{
				CommandBarContainer bars = new CommandBarContainer();
				bars.ParentControl = form;
				form.Controls.Add(bars);
				ToolBar tools = new ToolBar();
				MenuBar menu = new MenuBar();
				bars.Add(tools);
				bars.Add(menu);
				form.Show();
				Application.DoEvents();
				Assert.Same(bars, tools.Parent);
				Assert.Same(menu, form.MainMenuStrip);
			}
		}
	}
}
