/*
 * Drives the example host through its toolbar as a user would, covering the mounted-disk view,
 * refused and accepted storage creation, remounting a storage with its password, and mounting an
 * agent's source in the "remote" set-up. Each test opens a fresh window with Start and ends with
 * Stop, and both dispose the shared manager. Toolbar clicks open modal dialogs, so tests act on
 * them through Ui.WhileModal handlers that a timer runs inside the modal loop. Ui.Until then pumps
 * messages until the rows, read from the Disk objects behind the grid's DataTable, show the
 * outcome.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
using mm.GUI;
using mm.GUI.Views;
using Xunit;
using Disk = mm.GUI.MountControler.DiskColection.Disk;

namespace MountTests
{
	/// <summary>The example host (example/Program.cs) in its two set-ups: no argument, or "remote".</summary>
	public class SetupTests
	{
		[Fact]
		public void MountedDiskViewerOpensAndClosesTheView()
		{
			ContainerForm container = Start();
			ToolStripButton open = Button(container, "Mounted Disk Viewer"), refresh = Button(container, "Refresh");
			// Before the view opens, the toggle is unchecked and Refresh is disabled; the same
			// pair is asserted after closing, so Refresh follows the view.
			Assert.False(open.Checked || refresh.Enabled);
			Assert.Equal(SourceType.Local, Row(OpenView(container), "C:").sourceType);
			Assert.True(open.Checked && refresh.Enabled);
			// A second click on the checked button closes the view; DoEvents pumps pending
			// messages before the view is looked up.
			open.PerformClick();
			Application.DoEvents();
			Assert.Null(container.GetOpenView<LogicalDiskView>("LogicalDiskView", false));
			Assert.False(open.Checked || refresh.Enabled);
			Stop(container);
		}

		[Fact]
		public void CreateForensicStorageRefusesBadInputWithItsMessages()
		{
			// A unique file name, so the final check that no rejected attempt created the file
			// cannot be fooled by an older run.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".p2s");
			ContainerForm container = Start();
			Select(OpenView(container), "X:");
			string[] messages = null;
			bool open = false, asked = false;
			Ui.WhileModal(() => Button(container, "Create Forensic Storage...").PerformClick(), delegate(Form form)
			{
				// The timer keeps ticking inside the message-box loops that Ok opens, so asked
				// keeps the handler from re-entering and refilling the form.
				if (!(form is CreateForensicStorageForm) || asked)
					return;
				asked = true;
				// Four refusals in a row: mismatched confirmation, a short password answered "No",
				// a network-share path, and an oversized size; the messages are checked in this
				// order.
				messages = new string[] {
					Ok(form, path, "0123456789ab", "0123456789ac", "1", null),
					Ok(form, path, "short", "short", "1", "No"),
					Ok(form, @"\\server\share\s.p2s", "0123456789ab", "0123456789ab", "1", null),
					Ok(form, path, "0123456789ab", "0123456789ab", "9999999", null) };
				// Still visible after all four refusals means none of them closed the dialog.
				open = form.Visible;
				form.Close();
			});
			// Assertions follow Stop, so a failed check does not leave the window and shared
			// manager alive for the next test.
			Stop(container);
			Assert.Equal("The password and its confirmation do not match.", messages[0]);
			Assert.StartsWith("Short passwords are easy to crack", messages[1]);
			Assert.Equal("Forensic storage can be saved to local disk only", messages[2]);
			Assert.StartsWith("Unable to create the forensic storage of the required size.", messages[3]);
			Assert.True(open);
			Assert.False(File.Exists(path));
		}

		[Fact]
		public void CreatedStorageIsMountedWithItsLogAndAsksItsPasswordWhenMountedAgain()
		{
			// A private folder lets the storage file and anything created beside it go with one
			// recursive delete.
			string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			string path = Path.Combine(folder, "storage.p2s");
			ContainerForm container = Start();
			LogicalDiskView view = OpenView(container);
			Select(view, "X:");
			// Each handler acts once: the timer also ticks in the modal loops its own clicks open.
			bool asked = false;
			Ui.WhileModal(() => Button(container, "Create Forensic Storage...").PerformClick(), delegate(Form form)
			{
				if (!(form is CreateForensicStorageForm) || asked)
					return;
				asked = true;
				// A size of "1" with matching 12-character passwords; the file is later expected
				// to be 1,048,576 bytes long.
				Ok(form, path, "0123456789ab", "0123456789ab", "1", null);
			});
			// Creation and mounting finish asynchronously, so poll until X: reports Storage.
			Ui.Until(() => Row(view, "X:").sourceType == SourceType.Storage);
			Assert.Equal(SourceType.Storage, Row(view, "X:").sourceType);
			Assert.Equal(1024 * 1024, new FileInfo(path).Length);

			Select(view, "X:");
			string log = null;
			Ui.WhileModal(() => Button(container, "Read Log...").PerformClick(), delegate(Form form)
			{
				if (!(form is StorageLogForm))
					return;
				// Each log row becomes its subitem texts joined by spaces, and rows are joined by
				// newlines, so Contains searches the whole log.
				log = string.Join("\n", ((ListView)form.Controls.Find("listLog", true)[0]).Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
				form.Close();
			});
			Assert.Contains("formatted", log);

			Button(container, "Unmount").PerformClick();
			Ui.Until(() => Row(view, "X:").sourceType == SourceType.Free);
			string refused = null;
			asked = false;
			// First a wrong password is entered and its refusal box is answered OK. Then the right
			// password is entered and the box that follows is answered "No".
			Ui.WhileModal(() => Example.Program.loader.ShowMountFile(path), delegate(Form form)
			{
				if (!(form is StrorageMountForm) || asked)
					return;
				asked = true;
				form.Controls.Find("textOldPassword", true)[0].Text = "wrong";
				refused = Ui.Answer(() => ((Button)form.Controls.Find("btOK", true)[0]).PerformClick(), "OK");
				form.Controls.Find("textOldPassword", true)[0].Text = "0123456789ab";
				Ui.Answer(() => ((Button)form.Controls.Find("btOK", true)[0]).PerformClick(), "No");
			});
			Assert.Contains("Invalid password", refused);
			// The mount point is not chosen here, so the wait accepts any Storage row once the
			// grid is enabled again.
			Ui.Until(() => view.ListDisk.Enabled && Rows(view).Any(d => d.sourceType == SourceType.Storage));
			Assert.Contains(Rows(view), d => d.sourceType == SourceType.Storage);
			Stop(container);
			Directory.Delete(folder, true);
		}

		[Fact]
		public void MountDiskMountsTheAgentsSourceAsRemote()
		{
			ContainerForm container = Start("remote");
			LogicalDiskView view = OpenView(container);
			Select(view, "Y:");
			string agent = null, logical = null, physical = null, info = null;
			Ui.WhileModal(() => Button(container, "Mount Disk...").PerformClick(), delegate(Form form)
			{
				// The timer also ticks in the wait its Load shows: act once an agent is listed.
				if (!(form is DiscMountForm) || agent != null || form.Controls.Find("cbAgents", true)[0].Text == "")
					return;
				// Texts are read before and after switching to a physical source, because
				// textBox_DiskInfo describes whichever source is selected.
				agent = form.Controls.Find("cbAgents", true)[0].Text;
				logical = form.Controls.Find("textBox_DiskInfo", true)[0].Text;
				((RadioButton)form.Controls.Find("rbPhysical", true)[0]).Checked = true;
				physical = form.Controls.Find("cbSource", true)[0].Text;
				info = form.Controls.Find("textBox_DiskInfo", true)[0].Text;
				((Button)form.Controls.Find("btOK", true)[0]).PerformClick();
			});
			Ui.Until(() => Row(view, "Y:").sourceType == SourceType.Remote);
			Disk disk = Row(view, "Y:");
			Stop(container);
			Assert.Equal(Environment.MachineName, agent);
			Assert.Contains(" on /dev/", logical);
			Assert.StartsWith("/dev/" + physical + ", ", info);
			Assert.Equal(SourceType.Remote, disk.sourceType);
			Assert.Equal(Environment.MachineName + ": /dev/" + physical, disk.desc);
		}

		static ContainerForm Start(params string[] args)
		{
			// Disposing first keeps a manager left by an earlier test from serving this one.
			MountManagerLoader.Dispose();
			ContainerForm container = Example.Program.Start(args);
			container.Show();
			Application.DoEvents();
			return container;
		}

		static void Stop(ContainerForm container)
		{
			container.Dispose();
			MountManagerLoader.Dispose();
		}

		static ToolStripButton Button(ContainerForm container, string text)
		{
			// Takes the first ActionToolbar in depth-first order; First throws if no button has
			// that text.
			return Ui.All(container).OfType<ActionToolbar>().First().Items.OfType<ToolStripButton>().First(b => b.Text == text);
		}

		static LogicalDiskView OpenView(ContainerForm container)
		{
			Button(container, "Mounted Disk Viewer").PerformClick();
			LogicalDiskView view = container.GetOpenView<LogicalDiskView>("LogicalDiskView", false);
			Ui.Until(() => Rows(view).Any());
			return view;
		}

		static Disk[] Rows(LogicalDiskView view)
		{
			// Before the grid is bound, DataSource is not a table, and an empty array lets Until
			// keep polling.
			DataTable table = view.ListDisk.DataSource as DataTable;
			if (table == null)
				return new Disk[0];
			// Column 0 holds a DataValue whose Parent is the Disk shown on that row.
			return table.Rows.Cast<DataRow>().Select(r => (Disk)((DataValue)r[0]).Parent).ToArray();
		}

		static Disk Row(LogicalDiskView view, string mountPoint)
		{
			return Rows(view).First(d => d.mountPoint == mountPoint);
		}

		/// <summary>Selects the row of mountPoint as a user would: the view becomes the active one.</summary>
		static void Select(LogicalDiskView view, string mountPoint)
		{
			DataTable table = (DataTable)view.ListDisk.DataSource;
			view.ListDisk.ClearSelection();
			view.ListDisk.SetDataSourceItemSelection(table.Rows.Cast<DataRow>().First(r => ((Disk)((DataValue)r[0]).Parent).mountPoint == mountPoint), true);
			view.Activate();
			view.ListDisk.Focus();
			Application.DoEvents();
		}

		/// <summary>Fills the create dialog, presses OK and answers its message box; returns the box's text.</summary>
		static string Ok(Form form, string path, string password, string confirm, string size, string answer)
		{
			form.Controls.Find("text_path", true)[0].Text = path;
			form.Controls.Find("textOldPassword", true)[0].Text = password;
			form.Controls.Find("textBox_confirm", true)[0].Text = confirm;
			form.Controls.Find("text_storage_size", true)[0].Text = size;
			// A null answer presses the box's "OK" button.
			return Ui.Answer(() => ((Button)form.Controls.Find("btOK", true)[0]).PerformClick(), answer ?? "OK");
		}
	}
}
