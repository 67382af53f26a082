/*
 * Drives the whole program's main window and checks jobs from its menus: Calculate MD5 surviving a
 * restart and checking an image at unmount, Enable Autorun writing the Explorer policy after a
 * restart question, F5 rereading the disk list, and Close All leaving the disk actions disabled.
 * Tests that touch the config file or the registry save the old value first and put it back in
 * finally.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
using Microsoft.Win32;
using mm.GUI;
using mm.GUI.Views;
using Xunit;
using Disk = mm.GUI.MountControler.DiskColection.Disk;

namespace MountTests
{
	/// <summary>Jobs of the program's main window, run through Program.Start.</summary>
	public class MainWindowJobsTests
	{
		[Fact]
		public void CalculateMd5IsKeptAcrossRestartsAndChecksAtUnmount()
		{
			// The window's settings are saved in the loader assembly's .config file, which this
			// test changes. The existing content is therefore kept, null if the file is absent,
			// and restored afterwards.
			string config = typeof(MountManagerLoader).Assembly.Location + ".config";
			string saved = File.Exists(config) ? File.ReadAllText(config) : null;
			string image = Path.GetTempFileName();
			File.WriteAllBytes(image, new byte[2048]);
			try
			{
				ContainerForm container = Start();
				// A click toggles the option, so it is clicked only when it is off.
				if (!Ui.Item(container, "Calculate MD5").Checked)
					Ui.Item(container, "Calculate MD5").PerformClick();
				Stop(container);

				container = Start();
				Assert.True(Ui.Item(container, "Calculate MD5").Checked);
				Md5Calculator.ImageInfo info = new Md5Calculator.ImageInfo();
				info.md5 = System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(image));
				// The MD5 in info is that of the image as written, so the check at unmount should
				// report no change.
				MountManager.Program.loader.MountManager.Mount(image, "", "M:", "", Path.GetDirectoryName(config) + "/plugins/", false, info);
				string text = Ui.Answer(() => MountManager.Program.loader.MountManager.Unmount("M:", info.diskId), "OK");
				Stop(container);
				Assert.Equal(image + " : MD5 has not changed.", text);
			}
			finally
			{
				if (saved == null)
					File.Delete(config);
				else
					File.WriteAllText(config, saved);
				File.Delete(image);
			}
		}

		[Fact]
		public void EnableAutorunAsksToRestartAndWritesTheExplorerPolicy()
		{
			const string path = @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";
			object saved = Registry.CurrentUser.CreateSubKey(path).GetValue("NoDriveTypeAutoRun");
			ContainerForm container = Start();
			try
			{
				ToolStripMenuItem item = Ui.Item(container, "Enable Autorun");
				bool was = item.Checked;
				string question = Ui.Answer(() => item.PerformClick(), "No");
				Assert.StartsWith("You need to restart your computer for changes to take effect.", question);
				Assert.Equal(!was, item.Checked);
				// Turning autorun on is expected to write 149 and turning it off 255, read back
				// from the current user's key.
				Assert.Equal(was ? 255 : 149, Registry.CurrentUser.OpenSubKey(path).GetValue("NoDriveTypeAutoRun"));
			}
			finally
			{
				Stop(container);
				RegistryKey key = Registry.CurrentUser.CreateSubKey(path);
				if (saved == null)
					key.DeleteValue("NoDriveTypeAutoRun", false);
				else
					key.SetValue("NoDriveTypeAutoRun", saved);
			}
		}

		[Fact]
		public void F5RereadsTheDiskList()
		{
			ContainerForm container = Start();
			Disk before = Row(container, "C:");
			// A key message for F5 is built on the window's handle and fed to PreProcessMessage,
			// which must report it handled.
			Message key = Message.Create(container.Handle, 0x100, (IntPtr)Keys.F5, IntPtr.Zero);
			Assert.True(container.PreProcessMessage(ref key));
			// The reread shows as a new Disk object for C:, so waiting compares references with
			// the old one.
			Ui.Until(() => Row(container, "C:") != before);
			Disk after = Row(container, "C:");
			Stop(container);
			Assert.NotSame(before, after);
			Assert.Equal(SourceType.Local, after.sourceType);
		}

		[Fact]
		public void AfterCloseAllTheFileMenuOpensWithTheDiskActionsDisabled()
		{
			ContainerForm container = Start();
			View(container).ListDisk.SetDataSourceItemSelection(((DataTable)View(container).ListDisk.DataSource).Rows[0], true);
			Ui.Item(container, "Close All").PerformClick();
			ToolStripMenuItem file = (ToolStripMenuItem)Ui.Item(container, "Unmount").OwnerItem;
			file.ShowDropDown();
			string[] enabled = file.DropDownItems.OfType<ToolStripMenuItem>().Where(i => i.Enabled).Select(i => i.Text).ToArray();
			file.HideDropDown();
			Stop(container);
			Assert.DoesNotContain("Mount Storage...", enabled);
			Assert.DoesNotContain("Unmount", enabled);
			Assert.DoesNotContain("Unmount All", enabled);
		}

		// ---- helpers ----

		/// <summary>Program.Start (Later on the registration dialog), shown with its disk list filled.</summary>
		static ContainerForm Start()
		{
			ContainerForm container = Ui.Start(null);
			container.Show();
			// Waits until C: is listed and the list is enabled, so callers can use the grid at
			// once.
			Ui.Until(() => Row(container, "C:") != null && View(container).ListDisk.Enabled);
			return container;
		}

		/// <summary>Closes the window as the user does (its settings are saved) and releases the manager.</summary>
		static void Stop(ContainerForm container)
		{
			Ui.StopBanner(container.LeftBannerPanel);
			container.Close();
			MountManagerLoader.Dispose();
		}

		static LogicalDiskView View(ContainerForm container)
		{
			return container.GetOpenView<LogicalDiskView>("LogicalDiskView", false);
		}

		static Disk Row(ContainerForm container, string mountPoint)
		{
			DataTable table = View(container).ListDisk.DataSource as DataTable;
			// Each row's first cell is a DataValue whose Parent is the Disk, so the rows are
			// scanned for the mount point; an unbound data source gives null.
			return table == null ? null : table.Rows.Cast<DataRow>().Select(r => (Disk)((DataValue)r[0]).Parent).FirstOrDefault(d => d.mountPoint == mountPoint);
		}
	}
}
