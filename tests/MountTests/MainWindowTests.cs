using System.Data;
using System.Linq;
using System.Windows.Forms;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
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
			ContainerForm container = null;
			Ui.WhileModal(() => container = MountManager.Program.Start(new string[0]), delegate(Form form)
			{
				if (form is RegistrationForm)
					((Button)form.Controls["LaterButton"]).PerformClick();
			});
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

			Ui.StopBanner(container.LeftBannerPanel);
			container.Dispose();
			MountManagerLoader.Dispose();
		}
	}
}
