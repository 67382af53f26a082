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
			ContainerForm container = Start();
			container.Show();
			LogicalDiskView view = container.GetOpenView<LogicalDiskView>("LogicalDiskView", false);
			Ui.Until(() => view.ListDisk.DataSource is DataTable);

			ToolStripPanel top = (ToolStripPanel)container.Controls["toolStripTopPanel"];
			MenuStrip menu = top.Controls.OfType<MenuStrip>().Single();
			ToolStrip toolbar = top.Controls.OfType<ActionToolbar>().Single();
			Assert.Equal(new[] { "File", "View", "Window" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
			Assert.True(menu.Bottom <= top.Height && toolbar.Bottom <= top.Height);
			Assert.Empty(container.Controls.OfType<MdiClient>());
			Assert.Contains(((DataTable)view.ListDisk.DataSource).Rows.Cast<DataRow>(), r => ((MountControler.DiskColection.Disk)((DataValue)r[0]).Parent).mountPoint == "C:");
			Stop(container);
		}

		[Fact]
		public void StartWithAnImagePathOpensTheMountDialogForIt()
		{
			ContainerForm container = Start("/tmp/disk.img");
			string path = null;
			Ui.WhileModal(delegate
			{
				container.Show();
				Ui.Until(() => path != null);
			}, delegate(Form form)
			{
				if (!(form is StrorageMountForm))
					return;
				path = form.Controls.Find("text_path", true)[0].Text;
				form.Close();
			});
			Stop(container);
			Assert.Equal("/tmp/disk.img", path);
		}

		[Fact]
		public void ViewMenuFitsGroupsAndOpensTheColumnsOfTheMountedDisks()
		{
			ContainerForm container = Start();
			container.Show();
			LightListView list = container.GetOpenView<LogicalDiskView>("LogicalDiskView", false).ListDisk;
			Ui.Until(() => list.DataSource is DataTable);
			Item(container, "Fit Grid").PerformClick();
			Assert.Equal(ColumnAutoSizeMode.None, list.ColumnsAutoSizeMode);
			Item(container, "Columns Grouping").PerformClick();
			Assert.True(list.GroupByBoxVisible);
			bool chooser = false;
			Ui.WhileModal(Item(container, "Columns...").PerformClick, delegate(Form form)
			{
				chooser |= form is ColumnsForm;
				if (form is ColumnsForm)
					form.Close();
			});
			Stop(container);
			Assert.True(chooser);
		}

		[Fact]
		public void ExitSavesTheWindowPlaceThatTheNextStartRestores()
		{
			ContainerForm container = Start();
			container.Show();
			container.Location = new Point(60, 70);
			container.Size = new Size(1000, 700);
			Ui.StopBanner(container.LeftBannerPanel);
			Item(container, "Exit").PerformClick();
			Assert.False(container.Visible);
			MountManagerLoader.Dispose();

			ContainerForm next = Start();
			next.Show();
			Assert.Equal(new Point(60, 70), next.Location);
			Assert.Equal(new Size(1000, 700), next.Size);
			Stop(next);
		}

		/// <summary>Program.Start, pressing Later on the registration dialog.</summary>
		static ContainerForm Start(params string[] args)
		{
			ContainerForm container = null;
			Ui.WhileModal(() => container = MountManager.Program.Start(args), delegate(Form form)
			{
				if (form is RegistrationForm)
					((Button)form.Controls["LaterButton"]).PerformClick();
			});
			return container;
		}

		static void Stop(ContainerForm container)
		{
			Ui.StopBanner(container.LeftBannerPanel);
			container.Dispose();
			MountManagerLoader.Dispose();
		}

		static ToolStripMenuItem Item(ContainerForm container, string text)
		{
			MenuStrip menu = ((ToolStripPanel)container.Controls["toolStripTopPanel"]).Controls.OfType<MenuStrip>().Single();
			return menu.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(i => i.Text == text);
		}
	}
}
