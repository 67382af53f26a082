using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using dorlafen.Controls;
using dorlafen.Controls.Forms;
using mm.GUI;

namespace MountTests
{
	static class Ui
	{
		public static void UseProgramResources()
		{
			new DefaultResourceManager(typeof(MountManager.Program).Assembly, "P2eXplorer.Resources.Icons.", "P2eXplorer.Resources.Images.",
				"P2eXplorer.Resources.Headers", "P2eXplorer.Resources.Messages", "");
		}

		/// <summary>
		/// Stops the rotation timer of the banner on panel, which would otherwise tick for the rest
		/// of the test run against whatever resources are current (the manager is its picture's
		/// click handler).
		/// </summary>
		public static void StopBanner(Panel panel)
		{
			BannerTimer(panel).Dispose();
		}

		/// <summary>The rotation timer of the banner on panel.</summary>
		public static System.Threading.Timer BannerTimer(Panel panel)
		{
			EventHandlerList events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel.Controls[0]);
			object manager = events[typeof(Control).GetField("ClickEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)].Target;
			return (System.Threading.Timer)manager.GetType().GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
		}

		/// <summary>Program.Start, pressing Later on the registration dialog (asked, when given, is told it showed).</summary>
		public static ContainerForm Start(Action asked, params string[] args)
		{
			ContainerForm container = null;
			WhileModal(() => container = MountManager.Program.Start(args), delegate(Form form)
			{
				if (!(form is RegistrationForm))
					return;
				if (asked != null)
					asked();
				((Button)form.Controls["LaterButton"]).PerformClick();
			});
			return container;
		}

		/// <summary>Ends a window of Program.Start: its banner timer and the shared manager.</summary>
		public static void Stop(ContainerForm container)
		{
			StopBanner(container.LeftBannerPanel);
			container.Dispose();
			MountManagerLoader.Dispose();
		}

		/// <summary>The main menu's item with text.</summary>
		public static ToolStripMenuItem Item(ContainerForm container, string text)
		{
			MenuStrip menu = ((ToolStripPanel)container.Controls["toolStripTopPanel"]).Controls.OfType<MenuStrip>().Single();
			return menu.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(i => i.Text == text);
		}

		/// <summary>Runs action; every form shown meanwhile is handed to handle on the UI thread.</summary>
		public static void WhileModal(Action action, Action<Form> handle)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
					if (form.Visible)
						handle(form);
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
		}

		/// <summary>Runs action until the mount dialog shows; returns its image path, closing it.</summary>
		public static string MountDialogPath(Action action)
		{
			string path = null;
			WhileModal(delegate
			{
				action();
				Until(() => path != null);
			}, delegate(Form form)
			{
				if (!(form is mm.GUI.StrorageMountForm))
					return;
				path = form.Controls.Find("text_path", true)[0].Text;
				form.Close();
			});
			return path;
		}

		/// <summary>Runs action and returns the text of the message box it shows, closing the box.</summary>
		public static string Message(Action action)
		{
			string text = null;
			WhileModal(action, delegate(Form form)
			{
				FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (field == null)
					return;
				text = (string)field.GetValue(form);
				form.Close();
			});
			return text;
		}

		/// <summary>Runs action, pressing the button named answer on the message box it shows; returns the box's text.</summary>
		public static string Answer(Action action, string answer)
		{
			string text = null;
			bool busy = false;
			WhileModal(action, delegate(Form form)
			{
				FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (field == null || busy || text != null)
					return;
				busy = true;
				text = (string)field.GetValue(form);
				All(form).OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick();
				busy = false;
			});
			return text;
		}

		/// <summary>Every control below parent, depth first.</summary>
		public static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control inner in All(child))
					yield return inner;
			}
		}

		/// <summary>Pumps messages until done() or ten seconds have passed.</summary>
		public static void Until(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}
	}
}
