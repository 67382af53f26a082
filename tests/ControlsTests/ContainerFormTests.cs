/*
 * Drives the main ContainerForm as a user would. Three of the four tests build the window through
 * ShowMain, with one counting action on the File menu and on a toolbar, then click menu items and
 * check the result. They cover menus and toolbars built from actions, docking of views and the
 * passing on of their selection, and the window place kept in the config file beside the assembly.
 * The last test round-trips Configurator values through an XML file. Tests that need a fresh start
 * delete that config file first, so settings left by an earlier run cannot change the outcome.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using dorlafen.Controls;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace ControlsTests
{
	public class ContainerFormTests
	{
		/// <summary>
		/// SelectItem raises SelectedItemChanged without a null check, so a handler must be
		/// attached first; in ViewsDockAndPassOnTheirSelection the form has one after AddViewer.
		/// </summary>
		class TestView : DockContent, ISelectedItemManager
		{
			public object SelectedItem { get; set; }
			public event SelectedItemChangedHandler SelectedItemChanged;
			public void SelectItem(object item)
			{
				SelectedItem = item;
				SelectedItemChanged(item);
			}
		}

		/// <summary>
		/// Shows up as "Count" under the File menu. Do counts its runs, so the test can tell that
		/// both the toolbar button and the menu item call the same action.
		/// </summary>
		class CountAction : BaseGUIAction
		{
			public int Count;
			public CountAction() : base("Count", "blank", "File") { }
			public override void Do(object obj) { Count++; }
		}

		/// <summary>
		/// The form's settings file is the assembly path plus ".config". Deleting it gives a test
		/// the defaults; WindowPlaceIsSavedAndRestoredOnTheNextStart relies on it staying between
		/// its two forms.
		/// </summary>
		static readonly string ConfigPath = typeof(ContainerForm).Assembly.Location + ".config";

		/// <summary>
		/// Depth-first search of the control tree: each child is checked before its own children
		/// are searched. Returns the first control of type T, or null when there is none.
		/// </summary>
		static T Find<T>(Control root) where T : Control
		{
			foreach(Control c in root.Controls)
			{
				T found = c as T ?? Find<T>(c);
				if(found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Single throws unless exactly one menu item has this text, so the menu asserts also catch
		/// duplicates.
		/// </summary>
		static ToolStripMenuItem Item(ToolStripItemCollection items, string text)
		{
			return items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
		}

		/// <summary>
		/// Builds the window with a four-entry menu template, the action followed by two
		/// separators, and a toolbar holding the action. It then shows the window and pumps
		/// messages, so menus and docking are laid out before the test looks.
		/// </summary>
		static ContainerForm ShowMain(IGUIAction action)
		{
			TestResources.Init();
			ContainerForm form = new ContainerForm("blank", "Main", true);
			form.InitMenuTemplate(new[] { new[] { "File" }, new[] { "View" }, new[] { "Window" }, new[] { "Help" } });
			form.AddMainMenu(new List<IGUIAction> { action, new SplitGUIAction("File"), new SplitGUIAction("") });
			form.AddToolStrip(new ActionToolbar("Show Toolbar", form, new List<IGUIAction> { action }), DockState.DockTop);
			form.Show();
			TestResources.Pump();
			return form;
		}

		[Fact]
		public void MainWindowBuildsMenusAndToolbarsFromTheActions()
		{
			// Start from defaults rather than from settings saved by an earlier test.
			File.Delete(ConfigPath);
			CountAction action = new CountAction();
			ContainerForm form = ShowMain(action);
			MenuStrip menu = Find<MenuStrip>(form);
			// File carries the "&" mnemonic while View and Window do not, and Help gets no item;
			// the assert pins this exact list.
			Assert.Equal(new[] { "&File", "View", "Window" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
			ToolStripMenuItem file = Item(menu.Items, "&File");
			// Count comes first, then the separator with empty text, then Exit, which comes from
			// the form since no action supplies it.
			Assert.Equal(new[] { "Count", "", "Exit" }, file.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));

			// The toolbar sits in one of the form's ToolStripPanels, not directly in its Controls;
			// Single also checks that only one ActionToolbar was added.
			ToolStrip toolbar = form.Controls.OfType<ToolStripPanel>().SelectMany(p => p.Controls.OfType<ActionToolbar>()).Single();
			toolbar.Items[0].PerformClick();
			Item(file.DropDownItems, "Count").PerformClick();
			// One run from the toolbar button and one from the menu item.
			Assert.Equal(2, action.Count);

			ToolStripMenuItem view = Item(menu.Items, "View");
			ToolStripMenuItem status = Item(view.DropDownItems, "Status Bar");
			Assert.True(status.Checked);
			status.PerformClick();
			Assert.False(Find<StatusStrip>(form).Visible);
			Assert.False(status.Checked);
			// The entry under View > Toolbars carries the first argument given to the
			// ActionToolbar, "Show Toolbar".
			Item(Item(view.DropDownItems, "Toolbars").DropDownItems, "Show Toolbar").PerformClick();
			Assert.False(toolbar.Visible);

			// The pump lets the close finish before Visible is read.
			Item(file.DropDownItems, "Exit").PerformClick();
			TestResources.Pump();
			Assert.False(form.Visible);
		}

		[Fact]
		public void ViewsDockAndPassOnTheirSelection()
		{
			ContainerForm form = ShowMain(new CountAction());
			object seen = null;
			// The form's own SelectedItemChanged is where a view's selection reaches the rest of
			// the program.
			form.SelectedItemChanged += delegate(object item) { seen = item; };
			TestView view = new TestView { Name = "Disks", Text = "Disks" };
			form.AddViewer(view, DockState.Document);
			TestResources.Pump();
			Assert.Same(Find<DockPanel>(form), view.DockPanel);
			Assert.True(view.Visible);
			Assert.Same(view, form.GetOpenView<TestView>("Disks", true));
			// GetOpenView finds views by name; an unknown name gives null.
			Assert.Null(form.GetOpenView<TestView>("Other", true));

			view.SelectItem("disk E");
			Assert.Equal("disk E", seen);
			Assert.Equal("disk E", form.SelectedItem);

			ToolStripMenuItem window = Item(Find<MenuStrip>(form).Items, "Window");
			window.ShowDropDown();
			// The Window drop-down is opened before Close All is clicked, as a user would do;
			// afterwards the view is no longer found by name.
			Item(window.DropDownItems, "Close All").PerformClick();
			TestResources.Pump();
			Assert.Null(form.GetOpenView<TestView>("Disks", false));
			form.Close();
		}

		[Fact]
		public void WindowPlaceIsSavedAndRestoredOnTheNextStart()
		{
			// With no saved place, the values the second form shows can only come from what the
			// first wrote on closing.
			File.Delete(ConfigPath);
			ContainerForm form = ShowMain(new CountAction());
			form.Location = new Point(40, 50);
			form.Size = new Size(900, 700);
			form.Close();
			TestResources.Pump();

			ContainerForm next = ShowMain(new CountAction());
			Assert.Equal(new Point(40, 50), next.Location);
			Assert.Equal(new Size(900, 700), next.Size);
			next.Close();
		}

		[Fact]
		public void SettingsRoundTripAndKeepWhatOthersWrote()
		{
			string path = Path.GetTempFileName();
			// The file already holds a dllmap entry and an appSettings key written by others; the
			// asserts at the end check that both survive Flush.
			File.WriteAllText(path, "<configuration><dllmap dll=\"a\" target=\"b\" /><appSettings><add key=\"Other\" value=\"1\" /></appSettings></configuration>");
			Configurator config = new Configurator(new XmlStorageManager(path));
			config.Register("Flag", true);
			config.Register("Path", "C:\\images\\a.img");
			config.Register("Point", new Point(-3, 7));
			// Flush writes the registered values into the file that the second Configurator reads.
			config.Flush();

			Configurator read = new Configurator(new XmlStorageManager(path));
			Assert.Equal(true, read.Get("Flag", typeof(bool), false));
			Assert.Equal("C:\\images\\a.img", read.Get("Path", typeof(string), ""));
			Assert.Equal(new Point(-3, 7), read.Get("Point", typeof(Point), Point.Empty));
			// A key never registered gives back the default passed to Get.
			Assert.Equal("none", read.Get("Missing", typeof(string), "none"));
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			Assert.NotNull(doc.SelectSingleNode("/configuration/dllmap"));
			Assert.NotNull(doc.SelectSingleNode("/configuration/appSettings/add[@key='Other']"));
			File.Delete(path);
		}
	}
}
