/*
 * Starts the program's main window and checks what a user sees: the menus and toolbar inside the
 * top panel with no MDI client, and C: in the disk list. It also checks that an image path
 * argument opens the mount dialog, that the View menu's grid commands work, and that the window's
 * place is saved at Exit and restored at the next start.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Controls;
using dorlafen.Controls.Forms;
using dorlafen.Controls.ListView;
using Elegant.Grid;
using mm.GUI;
using mm.GUI.Views;
using Xunit;

namespace MountTests
{
	public class MainWindowTests
	{
		[Fact]
		public void StartShowsMenuToolbarAndMountedDisksViewUncovered()
		{
			ContainerForm container = Ui.Start(null);
			container.Show();
			LogicalDiskView view = container.GetOpenView<LogicalDiskView>("LogicalDiskView", false);
			Ui.Until(() => view.ListDisk.DataSource is DataTable);

			ToolStripPanel top = (ToolStripPanel)container.Controls["toolStripTopPanel"];
			MenuStrip menu = top.Controls.OfType<MenuStrip>().Single();
			ToolStrip toolbar = top.Controls.OfType<ActionToolbar>().Single();
			Assert.Equal(new[] { "File", "View", "Window" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
			// Both strips must end within the top panel's height, so neither extends below it.
			Assert.True(menu.Bottom <= top.Height && toolbar.Bottom <= top.Height);
			// With no MdiClient among its controls the form is not an MDI parent, so nothing
			// covers the disk view.
			Assert.Empty(container.Controls.OfType<MdiClient>());
			Assert.Contains(((DataTable)view.ListDisk.DataSource).Rows.Cast<DataRow>(), r => ((MountControler.DiskColection.Disk)((DataValue)r[0]).Parent).mountPoint == "C:");
			Ui.Stop(container);
		}

		[Fact]
		public void StartWithAnImagePathOpensTheMountDialogForIt()
		{
			ContainerForm container = Ui.Start(null, "/tmp/disk.img");
			string path = Ui.MountDialogPath(container.Show);
			Ui.Stop(container);
			Assert.Equal("/tmp/disk.img", path);
		}

		[Fact]
		public void DemoMountDialogWithNoPluginFoundTellsOnOk()
		{
			// The test runner's folder holds no plugins, and Demo has no auto-detect.
			ContainerForm container = Ui.Start(null, "/tmp/disk.img");
			string text = null;
			Ui.WhileModal(delegate
			{
				container.Show();
				Ui.Until(() => text != null);
			}, delegate(Form form)
			{
				// Only the first mount form is handled; later forms and other dialogs are left
				// alone.
				if (!(form is StrorageMountForm) || text != null)
					return;
				// Pressing OK with no plugin shows a message; it is answered with OK and its text
				// is kept for the assert.
				text = Ui.Answer(((Button)form.Controls.Find("btOK", true)[0]).PerformClick, "OK");
				form.Close();
			});
			Ui.Stop(container);
			Assert.Equal("No plugin is selected to mount the image with", text);
		}

		[Fact]
		public void ViewMenuFitsGroupsAndOpensTheColumnsOfTheMountedDisks()
		{
			ContainerForm container = Ui.Start(null);
			container.Show();
			LightListView list = container.GetOpenView<LogicalDiskView>("LogicalDiskView", false).ListDisk;
			Ui.Until(() => list.DataSource is DataTable);
			Ui.Item(container, "Fit Grid").PerformClick();
			// Fit Grid is expected to turn column auto-sizing off.
			Assert.Equal(ColumnAutoSizeMode.None, list.ColumnsAutoSizeMode);
			Ui.Item(container, "Columns Grouping").PerformClick();
			Assert.True(list.GroupByBoxVisible);
			bool chooser = false;
			Ui.WhileModal(Ui.Item(container, "Columns...").PerformClick, delegate(Form form)
			{
				// The flag is OR-ed so any ColumnsForm seen during the modal run keeps it true.
				chooser |= form is ColumnsForm;
				if (form is ColumnsForm)
					form.Close();
			});
			Ui.Stop(container);
			Assert.True(chooser);
		}

		[Fact]
		public void ExitSavesTheWindowPlaceThatTheNextStartRestores()
		{
			ContainerForm container = Ui.Start(null);
			container.Show();
			container.Location = new Point(60, 70);
			container.Size = new Size(1000, 700);
			// The banner is stopped by hand here because the window is closed through Exit, not
			// Ui.Stop.
			Ui.StopBanner(container.LeftBannerPanel);
			Ui.Item(container, "Exit").PerformClick();
			Assert.False(container.Visible);
			// The manager is released before the second start, which must then restore the saved
			// location and size.
			MountManagerLoader.Dispose();

			ContainerForm next = Ui.Start(null);
			next.Show();
			Assert.Equal(new Point(60, 70), next.Location);
			Assert.Equal(new Size(1000, 700), next.Size);
			Ui.Stop(next);
		}
	}
}
