/*
 * Builds the program's mount set-up directly: a ContainerForm with File, View and Window menus and
 * a MountManagerLoader registered Full. The tests then drive its disk list, toolbar buttons,
 * Calculate MD5 item and shared MountManager. Each test gets a fresh temp folder, and the
 * constructor turns Calculate MD5 off so every test starts with it unchecked. Helpers read grid
 * cells by mount point and field, select rows, find buttons and menu items by text, and mount
 * through the Mount Storage dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
using dorlafen.Framework;
using mm.GUI;
using mm.GUI.Views;
using Xunit;
using Disk = mm.GUI.MountControler.DiskColection.Disk;
using Manager = mm.GUI.MountManager;

namespace MountTests
{
	/// <summary>
	/// The program's own set-up, MountManagerLoader(IMainControler, RegisterType): its MountControler
	/// over a ContainerForm and the shared MountManager on the native mount module stand-in.
	/// </summary>
	public class MountControlerTests : IDisposable
	{
		readonly ContainerForm container;
		readonly MountManagerLoader loader;
		readonly LogicalDiskView view;
		readonly string dir = Path.Combine(Path.GetTempPath(), "mct-" + Guid.NewGuid().ToString("N"));

		public MountControlerTests()
		{
			Directory.CreateDirectory(dir);
			// Any manager left over from an earlier test is released before the new loader is
			// built.
			MountManagerLoader.Dispose();
			Ui.UseProgramResources();
			container = new ContainerForm("p2x16", "Mount Manager", false);
			container.InitMenuTemplate(new string[][] { new string[] { "File" }, new string[] { "View" }, new string[] { "Window" } });
			loader = new MountManagerLoader(container, RegisterType.Full);
			loader.OpenView();
			container.Show();
			view = container.GetOpenView<LogicalDiskView>("LogicalDiskView", false);
			Ui.Until(() => Cell("C:", "sourceType") == "Local");
			// The item's checked state carries over between starts, so it is clicked only when on.
			if (Calculator.Checked)
				Calculator.PerformClick();
		}

		public void Dispose()
		{
			container.Dispose();
			MountManagerLoader.Dispose();
			Directory.Delete(dir, true);
		}

		[Fact]
		public void DriveListHasTheLettersWithTheSystemDiskAndTheOthersFree()
		{
			// Every letter from A: to Z: has exactly one row; sorting removes any dependence on
			// row order.
			Assert.Equal(Enumerable.Range('A', 26).Select(c => (char)c + ":"), Rows().Select(r => Cell(r, "mountPoint")).OrderBy(s => s));
			Assert.All(Rows().Where(r => Cell(r, "mountPoint") != "C:"), r => Assert.Equal("Free", Cell(r, "sourceType")));
			// Sizes are shown with invariant thousands separators, e.g. 3000 as "3,000", so they
			// are parsed back with AllowThousands.
			long total = long.Parse(Cell("C:", "totalSize"), NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
			long free = long.Parse(Cell("C:", "freeSpace"), NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
			Assert.True(total > free && free > 0);
			// Used space is total minus free: a disk of 1,000,000 bytes with 250,000 free shows
			// "750,000".
			Assert.Equal((total - free).ToString("N0", CultureInfo.InvariantCulture), Cell("C:", "usedSpace"));
			Assert.Equal(total.ToString("N0", CultureInfo.InvariantCulture), Cell("C:", "totalSize"));
			Assert.Equal(0, loader.MountedDiskCount);
		}

		[Fact]
		public void MountStorageMountsAnImageOnTheFreeLetterAndReportsTheModulesRefusals()
		{
			string image = Image("disk.img", 3000);
			Assert.Null(MountWithForm("M:", image));
			Assert.Equal("Plugin", Cell("M:", "sourceType"));
			Assert.Equal("3,000", Cell("M:", "totalSize"));
			Assert.Equal("Raw disk image", Cell("M:", "nameOfPlugin"));
			Assert.Equal(image, Cell("M:", "desc"));
			Assert.Equal(1, loader.MountedDiskCount);

			// Mounting on a letter already in use throws a ComplexException instead of replacing
			// the disk.
			ComplexException again = Assert.Throws<ComplexException>(() => loader.MountManager.Mount(image, "", "M:", "", PluginsFolder, false, null));
			Assert.Equal("Mount point M: is already in use", again.Message);
			// A missing image is reported through the dialog's message and leaves N: Free.
			Assert.Equal("Image file \"" + image + ".missing\" not found", MountWithForm("N:", image + ".missing"));
			Assert.Equal("Free", Cell("N:", "sourceType"));
		}

		[Fact]
		public void UnmountAndUnmountAllFreeTheRowsAndForceWhenTheNormalWayFails()
		{
			// Two images are mounted so that Unmount can be seen freeing only the selected row.
			MountWithForm("M:", Image("m.img", 512));
			MountWithForm("N:", Image("n.img", 512));
			Select("M:");
			Button("Unmount").PerformClick();
			Ui.Until(() => Cell("M:", "sourceType") == "Free");
			Assert.Equal("Free", Cell("M:", "sourceType"));
			Assert.Equal("Plugin", Cell("N:", "sourceType"));
			Select("A:");
			Button("Unmount All").PerformClick();
			Ui.Until(() => Cell("N:", "sourceType") == "Free");
			Assert.Equal(0, loader.MountedDiskCount);

			// a storage whose log is gone can't log its unmount: the normal way fails, the user is asked
			string question = null;
			CreateStorage("X:", "x.p2s");
			File.Delete(Path.Combine(dir, "x.p2s.log"));
			Select("X:");
			question = Ui.Answer(() => Button("Unmount").PerformClick(), "Yes");
			Ui.Until(() => Cell("X:", "sourceType") == "Free");
			Assert.Equal("This local disk in currently in use. Are you sure you want to unmount it?", question);
			Assert.Equal("Free", Cell("X:", "sourceType"));

			CreateStorage("Y:", "y.p2s");
			File.Delete(Path.Combine(dir, "y.p2s.log"));
			Select("Y:");
			// Unmount All asks its own version of the question when a disk refuses the normal way.
			question = Ui.Answer(() => Button("Unmount All").PerformClick(), "Yes");
			Ui.Until(() => Cell("Y:", "sourceType") == "Free");
			Assert.Equal("One or more local disks are currently in use. Do you really want to unmount all disks?", question);
			Assert.Equal(0, loader.MountedDiskCount);
		}

		[Fact]
		public void CalculatorTellsAtUnmountWhetherTheImageChangedWhileMounted()
		{
			string image = Image("md5.img", 4096);
			// The calculator is switched on before mounting, so the unmount compares the image
			// against its state at mount.
			Calculator.PerformClick();
			Assert.True(Calculator.Checked);
			MountWithForm("M:", image);
			Select("M:");
			string kept = Ui.Answer(() => Button("Unmount").PerformClick(), "OK");
			MountWithForm("M:", image);
			// Appending to the image while it is mounted changes its hash, so the second unmount
			// reports a change.
			File.AppendAllText(image, "changed");
			Select("M:");
			string changed = Ui.Answer(() => Button("Unmount").PerformClick(), "OK");
			Calculator.PerformClick();
			Assert.Equal(image + " : MD5 has not changed.", kept);
			Assert.Equal(image + " : MD5 has changed. The source file has changed.", changed);
		}

		[Fact]
		public void CalculatorChecksAtUnmountAllAndNotOnceTurnedOff()
		{
			string image = Image("all.img", 2048);
			Calculator.PerformClick();
			MountWithForm("M:", image);
			Select("M:");
			string all = Ui.Answer(() => Button("Unmount All").PerformClick(), "OK");
			MountWithForm("M:", image);
			// Once the calculator is off, unmounting shows no message, so the captured text stays
			// null.
			Calculator.PerformClick();
			Select("M:");
			string off = Ui.Answer(() => Button("Unmount").PerformClick(), "OK");
			Assert.Equal(image + " : MD5 has not changed.", all);
			Assert.Null(off);
			Assert.Equal("Free", Cell("M:", "sourceType"));
		}

		[Fact]
		public void CalculatorChecksAnImageMountedWithItsMd5Elsewhere()
		{
			string image = Image("else.img", 1024);
			Calculator.PerformClick();
			Md5Calculator.ImageInfo info = new Md5Calculator.ImageInfo();
			// The MD5 comes with the mount call through ImageInfo instead of the dialog, and the
			// check at unmount uses it.
			info.md5 = System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(image));
			loader.MountManager.Mount(image, "", "M:", "", PluginsFolder, false, info);
			Ui.Until(() => Cell("M:", "sourceType") == "Plugin");
			Select("M:");
			string text = Ui.Answer(() => Button("Unmount").PerformClick(), "OK");
			Calculator.PerformClick();
			Assert.Equal(image + " : MD5 has not changed.", text);
		}

		[Fact]
		public void StorageIsCreatedWithAPasswordMountedAgainOnlyWithItAndItsLogParsed()
		{
			string path = CreateStorage("X:", "s.p2s");
			File.WriteAllText(path + ".files/a.txt", "abc");
			Manager manager = loader.MountManager;
			// The storage is unmounted and mounted again to test its password: a wrong one throws,
			// and the one used at creation succeeds.
			manager.Unmount("X:", Id("X:"));
			ComplexException wrong = Assert.Throws<ComplexException>(() => manager.Mount(path, "wrong", "X:", "", PluginsFolder, false, null));
			Assert.Equal("Invalid password for the storage \"" + path + "\"", wrong.Message);
			manager.Mount(path, "0123456789ab", "X:", "", PluginsFolder, false, null);
			Assert.True(manager.CanProvideLog(Id("X:")));

			long size = manager.LogSize("X:");
			// The log is read from offset 0 for its whole size, split on CRLF with blank lines
			// dropped, and each line is parsed into a LogNode.
			List<LogNode> nodes = manager.ReadLog("X:", 0, (int)size).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
				.Select(LogNodeParserManager.ParseNode).ToList();
			manager.UnmountAll();
			LogNode file = nodes.Single(n => n.IsFile);
			Assert.Equal(@"X:\a.txt", file.FileName);
			Assert.Equal("900150983CD24FB0D6963F7D28E17F72", file.MD5);
			Assert.Equal("3", file.FileSize);
			Assert.Equal(path + ".files/a.txt", file.Source);
			Assert.StartsWith("Storage created: " + path, nodes[0].Message);
			Assert.Contains(nodes, n => n.Message == "Storage mounted as X: (read-only)");
			// Session and handle lines in the log's time-stamped form must not parse as file
			// entries.
			foreach (string line in new[] { "[10:01:05] Close session", "[10:01:05] Close handle for volume" })
				Assert.False(LogNodeParserManager.ParseNode(line).IsFile);
		}

		[Fact]
		public void RefreshRereadsTheModuleAndTheCallbacksUpdateListAndActions()
		{
			string path = CreateStorage("R:", "r.p2s");
			string free = Cell("R:", "freeSpace");
			// A 4096-byte file written into the storage's folder must lower free space by exactly
			// 4096 after Refresh, e.g. 1,040,000 becomes 1,035,904.
			File.WriteAllBytes(path + ".files/b.bin", new byte[4096]);
			Button("Refresh").PerformClick();
			Ui.Until(() => Cell("R:", "freeSpace") != free);
			Assert.Equal(long.Parse(free, NumberStyles.AllowThousands, CultureInfo.InvariantCulture) - 4096,
				long.Parse(Cell("R:", "freeSpace"), NumberStyles.AllowThousands, CultureInfo.InvariantCulture));
			Assert.Equal("Storage", Cell("R:", "sourceType"));

			string image = Image("q.img", 1000);
			Manager manager = loader.MountManager;
			Select("Q:");
			// On a free row Mount Storage is enabled and Unmount disabled; the pair swaps once the
			// row holds a disk.
			Assert.True(Button("Mount Storage...").Enabled && !Button("Unmount").Enabled);
			// Mount and Unmount run on another thread, so the list and actions must update from
			// callbacks raised off the UI thread.
			OnWorker(() => manager.Mount(image, "", "Q:", "", PluginsFolder, false, null));
			Ui.Until(() => Cell("Q:", "sourceType") == "Plugin");
			Select("Q:");
			Assert.True(!Button("Mount Storage...").Enabled && Button("Unmount").Enabled);
			OnWorker(() => manager.Unmount("Q:", Id("Q:")));
			Ui.Until(() => Cell("Q:", "sourceType") == "Free");
			Select("Q:");
			Assert.True(Button("Mount Storage...").Enabled && !Button("Unmount").Enabled);
			Assert.Equal(1, loader.MountedDiskCount);
			manager.UnmountAll();
		}

		// ---- helpers ----

		string PluginsFolder
		{
			// Plugins are looked up in a plugins folder next to the mount manager's assembly.
			get { return Path.GetDirectoryName(typeof(Manager).Assembly.Location) + "/plugins/"; }
		}

		string Image(string name, int size)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());
			return path;
		}

		/// <summary>Creates a container on mountPoint as the create dialog does (password "0123456789ab").</summary>
		string CreateStorage(string mountPoint, string name)
		{
			string path = Path.Combine(dir, name);
			// The storage is given 1024 × 1024 = 1,048,576 bytes, and the wait ends when its row
			// reads Storage.
			loader.MountManager.Create(container, path, mountPoint, "0123456789ab", 1024 * 1024);
			Ui.Until(() => Cell(mountPoint, "sourceType") == "Storage");
			return path;
		}

		/// <summary>Mounts image on the selected free row through the Mount Storage dialog; returns the error shown, if any.</summary>
		string MountWithForm(string mountPoint, string image)
		{
			Select(mountPoint);
			string error = null;
			bool done = false;
			// The dialog is modal, so the callback fills in the path and presses OK while it is
			// open; done stops a later form from being handled again.
			Ui.WhileModal(() => Button("Mount Storage...").PerformClick(), delegate(Form form)
			{
				if (!(form is StrorageMountForm) || done)
					return;
				done = true;
				form.Controls.Find("text_path", true)[0].Text = image;
				error = Ui.Answer(() => ((Button)form.Controls.Find("btOK", true)[0]).PerformClick(), "OK");
				// A failed mount leaves the dialog open after its message, so it is closed here.
				if (form.Visible)
					form.Close();
			});
			Ui.Until(() => error != null || Cell(mountPoint, "sourceType") != "Free");
			return error;
		}

		static void OnWorker(ThreadStart work)
		{
			Thread thread = new Thread(work);
			thread.Start();
			// Ui.Until is used instead of Join so that callbacks posted to the UI thread can run
			// while the worker finishes.
			Ui.Until(() => !thread.IsAlive);
		}

		int Id(string mountPoint)
		{
			return ((Disk)Row(mountPoint).Parent).diskId;
		}

		DataValue[] Rows()
		{
			DataTable table = view.ListDisk.DataSource as DataTable;
			return table == null ? new DataValue[0] : table.Rows.Cast<DataRow>().Select(r => (DataValue)r[0]).ToArray();
		}

		DataValue Row(string mountPoint)
		{
			return Rows().FirstOrDefault(r => Cell(r, "mountPoint") == mountPoint);
		}

		/// <summary>The text the grid holds in the column field of the row of mountPoint.</summary>
		string Cell(string mountPoint, string field)
		{
			DataValue row = Row(mountPoint);
			return row == null ? null : Cell(row, field);
		}

		static string Cell(DataValue row, string field)
		{
			// Each field's cell holds another DataValue whose Value is turned into text;
			// Convert.ToString gives an empty string for null.
			return Convert.ToString(((DataValue)row.Row[field]).Value);
		}

		void Select(string mountPoint)
		{
			// Clearing first leaves only this row selected; activating the view and focusing the
			// list lets the toolbar actions follow the selection once DoEvents runs.
			view.ListDisk.ClearSelection();
			view.ListDisk.SetDataSourceItemSelection(Row(mountPoint).Row, true);
			view.Activate();
			view.ListDisk.Focus();
			Application.DoEvents();
		}

		ToolStripButton Button(string text)
		{
			return Ui.All(container).OfType<ActionToolbar>().First().Items.OfType<ToolStripButton>().First(b => b.Text == text);
		}

		ToolStripMenuItem Calculator
		{
			// The item is found by walking all menu items of the first MenuStrip, including nested
			// drop-downs.
			get { return Items(Ui.All(container).OfType<MenuStrip>().First().Items).First(i => i.Text == "Calculate MD5"); }
		}

		static IEnumerable<ToolStripMenuItem> Items(ToolStripItemCollection items)
		{
			foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
			{
				yield return item;
				foreach (ToolStripMenuItem inner in Items(item.DropDownItems))
					yield return inner;
			}
		}
	}
}
