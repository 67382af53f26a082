using System.Collections.Generic;
using System.Windows.Forms;
using dorlafen.Controls.Actions;
using WeifenLuo.WinFormsUI.Docking;

namespace dorlafen.Controls.Forms
{
	public delegate void SelectedItemChangedHandler(object selectedItem);

	public delegate void ThreadStartExtend(object[] objects);

	/// <summary>
	/// The main window as the views and actions see it: its form, its dock panel and the
	/// selection of the active view.
	/// </summary>
	public interface IMainContainer
	{
		Form MainForm { get; }
		Panel LeftBannerPanel { get; }
		IStatusHandler StatusHandler { get; }
		/// <summary>The selection of the active view; null unless it is an ISelectedItemManager.</summary>
		object SelectedItem { get; }
		event SelectedItemChangedHandler SelectedItemChanged;
		object SelectedView { get; }
		event SelectedItemChangedHandler SelectedViewChanged;
		event FormClosingEventHandler FormClosing;
		/// <summary>The open view of that name and type, or null; setActive brings it to front.</summary>
		CType GetOpenView<CType>(string name, bool setActive) where CType : class;
		void AddViewer(DockContent control);
		void AddViewer(DockContent control, DockState dockState);
	}

	/// <summary>The main window as its owner program sees it: it also takes menus and toolbars.</summary>
	public interface IMainControler : IMainContainer
	{
		void AddMainMenu(IGUIAction action);
		void AddMainMenu(List<IGUIAction> actions);
		void AddToolStrip(ToolStrip control, DockState dockState);
		void AddToolStrip(ToolStrip control);
	}

	/// <summary>A view with a selection the main window passes on.</summary>
	public interface ISelectedItemManager
	{
		object SelectedItem { get; }
		event SelectedItemChangedHandler SelectedItemChanged;
	}

	/// <summary>A view told that the main window has closed.</summary>
	public interface IClosedControl
	{
		bool CloseControl { get; set; }
	}

	/// <summary>The status line of the main window with its progress bar.</summary>
	public interface IStatusHandler
	{
		string StatusText { get; set; }
		int Minimum { get; set; }
		int Maximum { get; set; }
		int Value { get; set; }
	}
}
