/*
 * Exercises the dorlafen.Controls library one control at a time: the hex view, image viewer,
 * sortable and previewing list views, list export, the batching UpdateController, the two-list
 * group picker, copy menus, text and wait forms, property view, bool converter, safe handler
 * wrappers and icon keeper. Tests that check errors install a local Resources that records each
 * error together with its sender. xUnit disposes the class after each test, and Dispose puts the
 * shared TestResources back. Pump waits for a condition while running the message loop, so work
 * finished by other threads or timers can be seen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using dorlafen.Controls;
using dorlafen.Controls.Common;
using dorlafen.Controls.Controls;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Utils;
using dorlafen.Controls.Views;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace ControlsTests
{
	/// <summary>
	/// The library pieces of dorlafen.Controls that no screen of the program uses, driven as a caller would.
	/// </summary>
	public class LibraryTests : IDisposable
	{
		/// <summary>Gives the other tests back the resource manager they share.</summary>
		public void Dispose()
		{
			// xUnit makes a new instance for each test and disposes it afterwards, so this runs
			// after every test in the class.
			ControlManager.SetControlManager(TestResources.Init());
		}

		/// <summary>Records the errors sent to the error observer; headers are their keys; no icons.</summary>
		private class Resources : IResourceManager, IErrorObserver, ILanguageManager, IIconsKeeper
		{
			/// <summary>
			/// Each entry is {sender, exception}; errors reported without a sender are stored with
			/// a null sender.
			/// </summary>
			public List<object[]> Errors = new List<object[]>();
			public IIconsKeeper IconsKeeper { get { return this; } }
			public IErrorObserver ErrorObserver { get { return this; } }
			public ILanguageManager LanguageManager { get { return this; } }
			public void OnError(Exception ex) { OnError(null, ex); }
			public void OnError(object sender, Exception e) { Errors.Add(new object[] { sender, e }); }
			public string GetHeader(string text) { return text; }
			public string GetMessage(string text) { return text; }
			public Icon GetIcon(string name) { return null; }
			public int GetIndex(string name) { return -1; }
			public Image GetImage(string name) { return null; }
			public ImageList ImageList { get { return null; } }

			public static Resources Install()
			{
				Resources resources = new Resources();
				ControlManager.SetControlManager(resources);
				return resources;
			}
		}

		/// <summary>
		/// Runs the message loop in 10 ms steps until done() holds or ten seconds pass. The final
		/// assert turns a timeout into a failure instead of a hang.
		/// </summary>
		private static void Pump(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.True(done());
		}

		private static T Find<T>(Control parent, string name) where T : Control
		{
			// Searches all descendants by name and casts the first match; it throws if there is no
			// match or the match is of another type.
			return (T)parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Encodes a blank bitmap of the given size as PNG and rewinds the stream, so the viewer
		/// reads it from the start.
		/// </summary>
		private static MemoryStream Png(int width, int height)
		{
			MemoryStream png = new MemoryStream();
			using (Bitmap bitmap = new Bitmap(width, height))
				bitmap.Save(png, ImageFormat.Png);
			png.Position = 0;
			return png;
		}

		[Fact]
		public void HexViewShowsTheDumpOfBytesHexTextUnicodeAndDecimal()
		{
			HexViewControl hex = new HexViewControl();
			RichTextBox view = Find<RichTextBox>(hex, "hexView");
			// Line ends are normalized to \n, so the expected strings do not depend on how the box
			// stores them.
			Func<string> shown = () => view.Text.Replace("\r\n", "\n");

			hex.SetBinary(Encoding.ASCII.GetBytes("ABCDEFGHI"));
			// Bytes go eight to a line, each as two hex digits and a space, followed by a
			// three-space gap and the text column. A short line is padded by three spaces per
			// missing byte plus that gap: with one byte, 7*3+3 = 24 spaces.
			Assert.Equal("0000   41 42 43 44 45 46 47 48    ABCDEFGH\n0008   49 " + new string(' ', 24) + "I\n", shown());
			hex.SetBinaryText("4a 4b ");
			// The hex text is parsed into the bytes 4A 4B and shown in upper case; two bytes leave
			// 6*3+3 = 21 spaces.
			Assert.Equal("0000   4A 4B " + new string(' ', 21) + "JK\n", shown());
			hex.SetUnicodeText("A");
			// Unicode text is stored as UTF-16 little-endian, so A becomes 41 00, and the zero
			// byte shows as a dot.
			Assert.Equal("0000   41 00 " + new string(' ', 21) + "A.\n", shown());
			hex.SetDecimalText("258");
			// The decimal is written as a four-byte little-endian integer: 258 = 0x0102 gives 02
			// 01 00 00, and these unprintable bytes show as dots.
			Assert.Equal("0000   02 01 00 00 " + new string(' ', 15) + "....\n", shown());
		}

		[Fact]
		public void ImageViewerShowsAPictureAndSizesAndCentresItForEachView()
		{
			using (Form form = new Form())
			{
				form.ClientSize = new Size(400, 400);
				ImageViewer viewer = new ImageViewer();
				form.Controls.Add(viewer);
				form.Show();

				viewer.ShowImage(Png(100, 50));
				PictureBox box = Find<PictureBox>(viewer, "pictureBox");
				Pump(() => box.Image != null && box.Visible);
				// The viewer is 320x286; fitted views use it less 5 pixels on each side.
				Assert.Equal(new Rectangle(110, 118, 100, 50), box.Bounds);
				viewer.ContextMenu.MenuItems[1].PerformClick();
				// The 100x50 picture is fitted to the 310-pixel width and keeps its 2:1 shape, so
				// it is 155 high, centred at (286-155)/2 = 65.
				Assert.Equal(new Rectangle(5, 65, 310, 155), box.Bounds);
				viewer.ContextMenu.MenuItems[2].PerformClick();
				// Fitted to the 276-pixel height it becomes 552 wide, wider than the viewer, so it
				// is placed at the top-left margin.
				Assert.Equal(new Rectangle(5, 5, 552, 276), box.Bounds);
				viewer.ContextMenu.MenuItems[3].PerformClick();
				// The 310x155 fitted size, but at the top-left margin instead of centred.
				Assert.Equal(new Rectangle(5, 5, 310, 155), box.Bounds);

				// The next image replaces this one on the viewer's own thread.
				viewer.ContextMenu.MenuItems[0].PerformClick();
				bool elsewhere = false;
				// Records whether SizeMode was ever changed off the viewer's thread; the assert
				// below requires that it never was.
				box.SizeModeChanged += delegate { elsewhere |= box.InvokeRequired; };
				viewer.ShowImage(Png(60, 40));
				Pump(() => box.Image != null && box.Image.Width == 60);
				Assert.False(elsewhere);

				viewer.Close();
				// Closing the viewer releases the picture.
				Assert.Null(box.Image);
			}
		}

		[Fact]
		public void ImageViewerShowsAnErrorForDataItCannotDecode()
		{
			using (Form form = new Form())
			{
				ImageViewer viewer = new ImageViewer();
				form.Controls.Add(viewer);
				form.Show();
				// Three arbitrary bytes are no image format, so the error label is shown instead
				// of a picture.
				viewer.ShowImage(new MemoryStream(new byte[] { 1, 2, 3 }));
				Label error = Find<Label>(viewer, "lbError");
				Pump(() => error.Visible);
				Assert.StartsWith("Can't open file. Error: File format not supported", error.Text);

				// A load that fails while another image waits leaves no stale queue: the next request is shown.
				viewer.ShowImage(new MemoryStream(new byte[11 << 20]));
				viewer.ShowImage(Png(30, 30));
				Pump(() => error.Visible && error.Text.Contains("too big"));
				// Gives the viewer time to finish whatever followed the failed load before the
				// last request is made.
				Thread.Sleep(200);
				viewer.ShowImage(Png(20, 10));
				PictureBox box = Find<PictureBox>(viewer, "pictureBox");
				Pump(() => box.Image != null && box.Visible);
				Assert.Equal(new Size(20, 10), box.Image.Size);
			}
		}

		/// <summary>
		/// Exposes the protected column-click handler and gives the items' first-column text in
		/// display order.
		/// </summary>
		private class HeaderList : ListViewSorted
		{
			public void ClickHeader(int column)
			{
				OnColumnClick(new ColumnClickEventArgs(column));
			}

			public string Order
			{
				get { return string.Join(" ", Items.Cast<ListViewItem>().Select(item => item.Text)); }
			}
		}

		[Fact]
		public void ListViewSortedSortsByTheClickedColumnsTypeAndReversesOnASecondClick()
		{
			using (Form form = new Form())
			{
				HeaderList list = new HeaderList();
				list.View = View.Details;
				list.Columns.AddRange(new ColumnHeader[] {
					new ListViewSorted.ColumnHeaderSorter("Name"),
					new ListViewSorted.ColumnHeaderSorter("Size", ListViewSorted.SortingType.Int),
					new ListViewSorted.ColumnHeaderSorter("Date", ListViewSorted.SortingType.DateTime) });
				list.Items.Add(new ListViewItem(new string[] { "b", "1,000", "2019-06-01" }));
				list.Items.Add(new ListViewItem(new string[] { "c", "9", "2020-01-01" }));
				list.Items.Add(new ListViewItem(new string[] { "a", "10", "2021-01-01" }));
				form.Controls.Add(list);
				form.Show();

				// The Size column sorts as integers with the commas removed: 9, 10, 1,000 gives c
				// a b. A second click on the same header reverses the order.
				list.ClickHeader(1);
				Assert.Equal("c a b", list.Order);
				list.ClickHeader(1);
				Assert.Equal("b a c", list.Order);
				// Dates ascending: b 2019, c 2020, a 2021.
				list.ClickHeader(2);
				Assert.Equal("b c a", list.Order);
				list.ClickHeader(0);
				Assert.Equal("a b c", list.Order);

				// PermanentSort keeps the direction it is given, by name and by header.
				list.PermanentSort(false, "Name");
				Assert.Equal("c b a", list.Order);
				list.PermanentSort(false, list.Columns[0]);
				Assert.Equal("c b a", list.Order);
				// RestoreLastSorting sorts again after an item changed.
				list.Items[2].Text = "d";
				list.RestoreLastSorting();
				// Items[2] was a, last under the descending name sort; renamed d, it moves to the
				// front.
				Assert.Equal("d c b", list.Order);
				// A date column holding text that is no date still sorts.
				list.Items[1].SubItems[2].Text = "unknown";
				list.ClickHeader(2);
				// Ascending by date with the unparsable text last: b 2019, d 2021, c unknown.
				Assert.Equal("b d c", list.Order);
			}
		}

		[Fact]
		public void ListViewImagePreviewRepaintsOneItemOrAll()
		{
			using (Form form = new Form())
			{
				ListViewImagePreview list = new ListViewImagePreview();
				list.View = View.Details;
				list.Dock = DockStyle.Fill;
				list.Columns.Add("Name", 100);
				list.Items.Add("one");
				list.Items.Add("two");
				form.Controls.Add(list);
				form.Show();
				Application.DoEvents();
				List<Rectangle> invalidated = new List<Rectangle>();
				list.Invalidated += (sender, e) => invalidated.Add(e.InvalidRect);

				list.RedrawAll();
				// RedrawAll invalidates the whole client area in one call.
				Assert.Equal(list.ClientRectangle, invalidated.Single());
				// The first UpdateItem after RedrawAll is skipped; the next repaints its item only.
				list.UpdateItem(1);
				list.Invalidate(new Rectangle(0, 0, 1, 1));
				invalidated.Clear();
				list.UpdateItem(1);
				// Only the invalidation from the second UpdateItem is collected, and it covers
				// item 1's bounds alone.
				Assert.Equal(new Rectangle[] { list.Items[1].Bounds }, invalidated);
			}
		}

		[Fact]
		public void ExportWritesXmlTextAndHtmlForAllSelectedAndCheckedItems()
		{
			using (Form form = new Form())
			{
				ListView list = new ListView();
				list.View = View.Details;
				list.CheckBoxes = true;
				list.Columns.Add("File Name", 100);
				list.Columns.Add("Size", 50);
				list.Items.Add(new ListViewItem(new string[] { "a.txt", "1" }));
				// b is checked and c is selected, so each filter below yields a different single
				// row; d has no Size subitem.
				list.Items.Add(new ListViewItem(new string[] { "b.txt", "2" })).Checked = true;
				list.Items.Add(new ListViewItem(new string[] { "c.txt", "3" })).Selected = true;
				list.Items.Add("d.txt");
				form.Controls.Add(list);
				form.Show();
				string path = Path.GetTempFileName();
				try
				{
					// The two-argument form writes XML with one record for every item. A column
					// title becomes an attribute name, with its space replaced by an underscore.
					ListViewExportManager.Export(list, path);
					XmlDocument doc = new XmlDocument();
					doc.Load(path);
					Assert.Equal(new string[] { "a.txt", "b.txt", "c.txt", "d.txt" },
						doc.SelectNodes("/root/data/record").Cast<XmlElement>().Select(record => record.GetAttribute("File_Name")));

					ListViewExportManager.Export(list, path, ListViewExportManager.ExportType.Txt, ListViewExportManager.ListType.Checked);
					// Text export: a tab-separated header line, then only the checked items.
					Assert.Equal(new string[] { "File Name\tSize", "b.txt\t2" }, File.ReadAllLines(path));

					ListViewExportManager.Export(list, path, ListViewExportManager.ExportType.Html, ListViewExportManager.ListType.Selected);
					string html = File.ReadAllText(path);
					Assert.Contains("<th>File Name</th>", html);
					Assert.Contains("<td>c.txt</td>", html);
					// HTML export of selected items has the header cells and c, and leaves out the
					// merely checked b.
					Assert.DoesNotContain("b.txt", html);
				}
				finally
				{
					// The attributes are reset to Normal before the delete, because File.Delete
					// fails on a read-only file.
					File.SetAttributes(path, FileAttributes.Normal);
					File.Delete(path);
				}
			}
		}

		[Fact]
		public void UpdateControllerDeliversBatchesOnTheParentThreadUntilStopped()
		{
			Resources resources = Resources.Install();
			using (Form form = new Form())
			{
				form.Show();
				// The batches asserted below never hold more than 10 items.
				UpdateController controller = new UpdateController(10, 20, form);
				List<int> batches = new List<int>();
				int uiThread = Thread.CurrentThread.ManagedThreadId;
				bool onUiThread = true;
				controller.Update += items =>
				{
					batches.Add(items.Count);
					onUiThread &= Thread.CurrentThread.ManagedThreadId == uiThread;
				};

				// 25 items added from a worker thread arrive on the form's thread as batches of
				// 10, 10 and 5.
				Thread worker = new Thread(() => { for (int i = 0; i < 25; i++) controller.AddItem(i); });
				worker.Start();
				worker.Join();
				Pump(() => batches.Sum() == 25);
				Assert.Equal(new int[] { 10, 10, 5 }, batches);
				Assert.True(onUiThread);

				// An item added just before Stop is never delivered, so the batch count stays 3.
				controller.AddItem(25);
				controller.Stop();
				Thread.Sleep(100);
				Application.DoEvents();
				Assert.Equal(3, batches.Count);

				// Stop from a worker while the parent's thread hands out a batch: neither thread waits for ever.
				Thread stopper = null;
				Thread ui = new Thread(() =>
				{
					using (Form other = new Form())
					{
						other.Show();
						UpdateController second = new UpdateController(10, 20, other);
						// The handler starts Stop on another thread and keeps the UI thread busy
						// for 300 ms, so Stop runs while a batch is being handed out.
						second.Update += items => { stopper = new Thread(second.Stop); stopper.Start(); Thread.Sleep(300); };
						second.AddItem(0);
						// Pumps messages until the stopper thread has been started and has ended.
						// If Stop blocked on this thread forever, the loop would never exit and
						// the Join below would time out.
						while (stopper == null || stopper.IsAlive)
						{
							Application.DoEvents();
							Thread.Sleep(10);
						}
					}
				});
				// A background thread cannot keep the test process alive if it hangs.
				ui.IsBackground = true;
				ui.Start();
				Assert.True(ui.Join(10000));
				Assert.Empty(resources.Errors);
			}
		}

		[Fact]
		public void AddToGroupMovesItemsBetweenTheListsAndKeepsSelectedIndices()
		{
			using (Form form = new Form())
			{
				AddToGroup group = new AddToGroup();
				form.Controls.Add(group);
				group.Items.AddRange(new string[] { "a", "b", "c", "d" });
				// PrimaruIndices lists the items that start in the selected list; Fill builds both
				// lists from Items and these indices.
				group.PrimaruIndices.Add(1);
				group.Fill();
				form.Show();
				// SelectedIndices are indices into Items, so b is 1.
				Assert.Equal(new object[] { 1 }, group.SelectedIndices.ToArray());

				ListBox available = Find<ListBox>(group, "listAvailable");
				available.SetSelected(available.Items.IndexOf("a"), true);
				available.SetSelected(available.Items.IndexOf("c"), true);
				Find<Button>(group, "buttonAdd").PerformClick();
				// Added items follow those already selected: a (0) and c (2) come after b (1).
				Assert.Equal(new object[] { 1, 0, 2 }, group.SelectedIndices.ToArray());
				Assert.Equal(new object[] { "d" }, available.Items.Cast<object>());

				ListBox selected = Find<ListBox>(group, "listSelect");
				selected.SetSelected(selected.Items.IndexOf("b"), true);
				Find<Button>(group, "buttonRemove").PerformClick();
				Assert.Equal(new object[] { 0, 2 }, group.SelectedIndices.ToArray());
				// A removed item goes to the end of the available list, after d.
				Assert.Equal(new object[] { "d", "b" }, available.Items.Cast<object>());
			}
		}

		[Fact]
		public void CopyPutsTheSelectedTextOnTheClipboard()
		{
			Resources.Install();
			using (Form form = new Form())
			{
				ReadOnlyTextBox readOnly = new ReadOnlyTextBox();
				readOnly.Text = "hello world";
				TextBox plain = new TextBox();
				plain.Text = "good morning";
				form.Controls.Add(readOnly);
				form.Controls.Add(plain);
				form.Show();

				// Select(0, 5) covers "hello"; item 0 of the read-only box's own menu copies the
				// selection.
				readOnly.Select(0, 5);
				readOnly.ContextMenu.MenuItems[0].PerformClick();
				Assert.Equal("hello", Clipboard.GetText());
				plain.Select(5, 7);
				// Select(5, 7) covers "morning"; a TextBoxContextMenu attached to a plain TextBox
				// copies the same way.
				new TextBoxContextMenu(plain).MenuItems[0].PerformClick();
				Assert.Equal("morning", Clipboard.GetText());
			}
		}

		[Fact]
		public void TextFormShowsItsMessage()
		{
			Resources.Install();
			using (TextForm form = new TextForm("app"))
			{
				form.TextMessage = "first line\r\nsecond line";
				form.Show();
				TextBox box = Find<TextBox>(form, "textBoxMes");
				Assert.True(box.Visible);
				// The \r\n in the message splits it into two lines in the box.
				Assert.Equal(new string[] { "first line", "second line" }, box.Lines);
			}
		}

		[Fact]
		public void WaitFormsRunTheirWorkWhileShownAndCloseWhenItEnds()
		{
			Resources resources = Resources.Install();
			List<object> whileShown = new List<object>();
			object[] objects = { "disk" };
			Form wait = null, extend = null, cancel = null;
			// Each form's work records whether the form was visible while it ran, and for the two
			// that take arguments, whether it received the same array. Each form closes itself
			// when its work ends, and Pump waits for that.
			wait = new WaitForm(delegate { whileShown.Add(wait.Visible); }, "working", "app");
			extend = new WaitFormExtend(delegate(object[] args) { whileShown.Add(extend.Visible && args == objects); }, objects, "working", "app");
			cancel = new WaitFormCancel(delegate(object[] args) { whileShown.Add(cancel.Visible && args == objects); }, objects, "working", "app");

			foreach (Form form in new Form[] { wait, extend, cancel })
			{
				form.Show();
				Pump(() => !form.Visible);
			}
			Assert.Equal(new object[] { true, true, true }, whileShown);
			Assert.Empty(resources.Errors);
		}

		[Fact]
		public void WaitFormCancelRaisesCanceledAndEndsTheWork()
		{
			Resources.Install();
			ManualResetEvent started = new ManualResetEvent(false);
			bool finished = false;
			int canceled = 0;
			// The work signals that it has started, then sleeps for 3 seconds before setting
			// finished.
			WaitFormCancel form = new WaitFormCancel(delegate { started.Set(); Thread.Sleep(3000); finished = true; }, null, "working", "app");
			form.Canceled += delegate { canceled++; };
			form.Show();
			Pump(() => started.WaitOne(0));

			// Cancel raises Canceled once and hides the form before the work would have ended.
			Find<Button>(form, "btn_Cancel").PerformClick();
			Assert.Equal(1, canceled);
			Assert.False(form.Visible);
			// Waits past the 3 seconds the work needed; finished stays false, so cancelling ended
			// the work rather than letting it run to the end.
			Thread.Sleep(3500);
			Assert.False(finished);
		}

		/// <summary>
		/// An object with one read-only property for the property grid to list.
		/// </summary>
		private class Disk
		{
			public string Label { get { return "system"; } }
		}

		[Fact]
		public void PropertyViewShowsAnObjectsPropertiesInADockPanel()
		{
			using (Form form = new Form())
			{
				DockPanel panel = new DockPanel();
				panel.Theme = new Stubs.DefaultDockTheme();
				panel.Dock = DockStyle.Fill;
				form.Controls.Add(panel);
				form.Show();
				PropertyView view = new PropertyView();
				view.Show(panel, DockState.DockRight);
				view.PropertyGrid.SelectedObject = new Disk();
				Application.DoEvents();

				Assert.Same(panel, view.DockPanel);
				Assert.True(view.PropertyGrid.Visible);
				// Walks from the selected item up to the root of the item tree. The one property
				// under its categories shows that Disk's only property, Label, is listed with its
				// value.
				GridItem root = view.PropertyGrid.SelectedGridItem;
				while (root.Parent != null)
					root = root.Parent;
				GridItem label = root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>()).Single();
				Assert.Equal("Label", label.Label);
				Assert.Equal("system", label.Value);
			}
		}

		[Fact]
		public void BoolTypeConverterConvertsBothWays()
		{
			Assert.Equal("True", BoolTypeConverter.ToString(true));
			// Only a bool is converted; even the text "true" gives null.
			Assert.Null(BoolTypeConverter.ToString("true"));
			Assert.Equal(false, BoolTypeConverter.ToObject("FALSE"));
			Assert.Equal(true, BoolTypeConverter.ToObject("no"));
		}

		/// <summary>An IMainContainer whose SelectedItem is the given object.</summary>
		private class SelectionProxy : RealProxy
		{
			private object selected;

			/// <summary>
			/// Proxy for the IMainContainer interface: every call returns null except the
			/// SelectedItem getter, which returns the object given here.
			/// </summary>
			public SelectionProxy(object selected) : base(typeof(IMainContainer))
			{
				this.selected = selected;
			}

			public override IMessage Invoke(IMessage msg)
			{
				IMethodCallMessage call = (IMethodCallMessage)msg;
				// A ReturnMessage with the return value, no out arguments and the call's own
				// context answers the remoting call.
				return new ReturnMessage(call.MethodName == "get_SelectedItem" ? selected : null, null, 0, call.LogicalCallContext, call);
			}
		}

		[Fact]
		public void SafeHandlersPassTheCallOnAndSendAnExceptionToTheErrorObserver()
		{
			Resources resources = Resources.Install();
			object owner = new object();
			Exception fault = new InvalidOperationException("fault");
			List<object> calls = new List<object>();
			EventArgs args = new EventArgs();
			KeyEventArgs key = new KeyEventArgs(Keys.A);
			MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Left, 1, 2, 3, 0);
			ItemCheckedEventArgs check = new ItemCheckedEventArgs(new ListViewItem());
			FormClosedEventArgs closed = new FormClosedEventArgs(CloseReason.UserClosing);
			// The transparent proxy can be cast to IMainContainer, so SelectedItemHandler reads
			// "selected" without a real container.
			IMainContainer container = (IMainContainer)new SelectionProxy("selected").GetTransparentProxy();

			((BoolHandler)new SafeBoolHandler(owner, value => { calls.Add(value); throw fault; }))(true);
			((EmptyHandler)new SafeEmptyHandler(owner, () => { calls.Add("empty"); throw fault; }))();
			((EventHandler)new SafeEmptyHandler(owner, () => { calls.Add("empty event"); throw fault; }))(this, args);
			((EventHandler)new SafeEventHandler(owner, (sender, e) => { calls.Add(e); throw fault; }))(this, args);
			((KeyEventHandler)new SafeKeyEventHandler(owner, (sender, e) => { calls.Add(e); throw fault; }))(this, key);
			((MouseEventHandler)new SafeMouseEventHandler(owner, (sender, e) => { calls.Add(e); throw fault; }))(this, mouse);
			((ItemCheckedEventHandler)new SafeItemCheckedEventHandler(owner, (sender, e) => { calls.Add(e); throw fault; }))(this, check);
			((FormClosedEventHandler)new FormClosedSafeEventHandler(owner, (sender, e) => { calls.Add(e); throw fault; }))(this, closed);
			((ObjectHandler)new SafeObjectHandler(owner, value => { calls.Add(value); throw fault; }))("object");
			((EventHandler)new SafeObjectHandler(owner, value => { calls.Add(value); throw fault; }))("sender", args);
			((EventHandler)new SelectedItemHandler(owner, container, value => { calls.Add(value); throw fault; }))(this, args);

			// Each wrapper called its target with the argument given, and SelectedItemHandler
			// passed the container's selection instead. No exception escaped: each one reached the
			// error observer with the owner as sender and the same exception object.
			Assert.Equal(new object[] { true, "empty", "empty event", args, key, mouse, check, closed, "object", "sender", "selected" }, calls);
			Assert.Equal(calls.Count, resources.Errors.Count);
			Assert.All(resources.Errors, error => { Assert.Same(owner, error[0]); Assert.Same(fault, error[1]); });
		}

		/// <summary>Records the resource names asked for; it holds none.</summary>
		private class ResourceLog : Assembly
		{
			/// <summary>
			/// Logs every name asked for and returns null, so the keeper never finds an icon
			/// stream.
			/// </summary>
			public List<string> Asked = new List<string>();

			public override Stream GetManifestResourceStream(string name)
			{
				Asked.Add(name);
				return null;
			}
		}

		private class FixedConvertor : ITypeConvertor
		{
			/// <summary>
			/// Claims every name that starts with "typecode" and maps it to "folder".
			/// </summary>
			public bool IsSupport(string str) { return str.StartsWith("typecode"); }
			public string Convert(string str) { return "folder"; }
		}

		[Fact]
		public void MagicIconsKeeperLooksTypecodesUpThroughTheConvertor()
		{
			ResourceLog assembly = new ResourceLog();
			// With this convertor, typecode7 is asked for as icons.folder.ico.
			new MagicIconsKeeper(assembly, "icons.", "images.", new FixedConvertor()).GetIndex("typecode7");
			// The native stand-in knows no type code, so the real convertor answers "".
			MagicIconsKeeper keeper = new MagicIconsKeeper(assembly, "icons.", "images.", new MagicConvertor());
			// The empty answer makes the keeper ask for icons.unknown.ico.
			keeper.GetIndex("typecode7");
			keeper.GetIndex("disk");
			// A name no convertor claims is asked for as it is, icons.disk.ico. Distinct allows
			// the keeper to ask for the same name more than once.
			Assert.Equal(new string[] { "icons.folder.ico", "icons.unknown.ico", "icons.disk.ico" }, assembly.Asked.Distinct());
		}
	}
}
