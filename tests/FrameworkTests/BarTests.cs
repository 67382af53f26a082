/*
 * Tests the GUI framework's StatusBar, ToolBar, MenuBar and CommandBarContainer as item
 * containers. Panels, buttons and bars are added through typed and object overloads or the
 * IContainer interface, read back by index, and removed until the counts reach zero. The last test
 * puts the container on a shown form and checks that hosted bars get it as Parent and that a
 * MenuBar becomes the form's MainMenuStrip.
 */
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

			// A panel is itself a container, so one panel can hold another.
			panel.Add(other);
			panel.Remove(other);
			Assert.Equal(0, panel.Count);
		}

		[Fact]
		public void BarsCountAndIndexWhatIsAdded()
		{
			StatusBar status = new StatusBar();
			StatusBarPanel panel = new StatusBarPanel();
			ToolBar tools = new ToolBar();
			ToolBarButton button = new ToolBarButton();
			CommandBarContainer bars = new CommandBarContainer();
			status.Add(panel);
			tools.Add(button);
			bars.Add(tools);
			Assert.Same(panel, status[0]);
			Assert.Same(button, tools[0]);
			Assert.Same(tools, bars[0]);
			status.Remove(panel);
			tools.Remove(button);
			bars.Remove(tools);
			Assert.Equal(0, status.Count + tools.Count + bars.Count);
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
			save.Add(open);
			save.Remove((object)open);
			Assert.Equal(0, save.Count);

			// AddRange appends after save, so open ends up at index 1.
			bar.AddRange(new object[] { open });
			Assert.Same(open, bar.Items[1]);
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
				// DoEvents lets the shown form process its pending messages before the parents are
				// checked.
				Application.DoEvents();
				Assert.Same(bars, tools.Parent);
				Assert.Same(menu, form.MainMenuStrip);
				Assert.Same(bars, menu.Parent);

				Button button = new Button();
				// AddRange also takes a plain Button and makes the container its parent.
				bars.AddRange(new object[] { button });
				Assert.Same(bars, button.Parent);
			}
		}
	}
}
