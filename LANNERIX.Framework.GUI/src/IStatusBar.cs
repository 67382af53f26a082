/*
 * Declares the container contracts for the GUI shell. A base IContainer counts, adds and removes
 * untyped objects, and IContainerItem carries a Value. Typed containers for views, command bars
 * and status bars add an indexer and typed Add and Remove on top of the untyped members, so an
 * implementer such as StatusBar has to provide both sets. View groups and tabbed views extend the
 * view container with extra Add overloads.
 */
namespace LANNERIX.Framework.GUI
{
	#region IContainer
	/// <summary>
	/// 容器接口
	/// </summary>
	public interface IContainer
	{
		int Count
		{
			get;
		}
		/// <summary>
		/// StatusBar's implementation casts the argument to IStatusBarItem, so an object of any
		/// other type throws there.
		/// </summary>
		void Add(object value);
		void AddRange(object[] collection);
		void Remove(object value);
		void RemoveAll();
	}
	#endregion

	#region IContainerItem
	/// <summary>
	/// 容器项
	/// </summary>
	public interface IContainerItem
	{
		object Value
		{
			get;
			set;
		}
	}
	#endregion

	#region IView
	/// <summary>
	/// 视图
	/// </summary>
	public interface IView : IContainerItem
	{
	}
	#endregion

	#region IViewContainer

	/// <summary>
	/// 视图容器
	/// </summary>
	public interface IViewContainer : IContainer
	{
		IView this[int index]
		{
			get;
			set;
		}
		void Add(IView view);
		void Show(IView view);
		void Remove(IView view);
	}

	public interface IViewGroup : IViewContainer, IContainer
	{
		/// <summary>
		/// Besides the view, takes a DockAlignment from the WeifenLuo docking library and a
		/// proportion.
		/// </summary>
		void Add(IView view, WeifenLuo.WinFormsUI.Docking.DockAlignment align, double proportion);
	}

	/// <summary>
	/// A view container whose views open as tabs; text names the tab.
	/// </summary>
	public interface ITabbedView : IViewContainer, IContainerItem
	{
		void Add(IView view, string text);
	}

	#endregion

	#region ICommandBarItem

	public interface ICommandBarItem : IContainerItem
	{
	}

	#endregion

	#region ICommandBar

	public interface ICommandBar : IContainer
	{
		ICommandBarItem this[int index]
		{
			get;
			set;
		}
		void Add(ICommandBarItem commandBarItem);
		void Remove(ICommandBarItem commandBarItem);
	}

	#endregion

	#region ICommandBarContainer
	/// <summary>
	/// 命令容器
	/// </summary>
	public interface ICommandBarContainer : IContainer
	{
		ICommandBar this[int index]
		{
			get;
			set;
		}
		void Add(ICommandBar commandBar);
		void Remove(ICommandBar commandBar);
	}
	#endregion

	#region IStatusBarItem

	public interface IStatusBarItem : IContainerItem
	{
	}

	#endregion

	#region IStatusBar
	public interface IStatusBar : IContainer
	{
		IStatusBarItem this[int index] 
		{ 
			get; 
			set;
		}

		void Add(IStatusBarItem statusBarItem);
		void Remove(IStatusBarItem statusBarItem);
	}
	#endregion
}
