using System.Collections.Generic;
using dorlafen.Controls.Actions;
using WeifenLuo.WinFormsUI.Docking;

namespace dorlafen.Controls.Forms
{
	/// <summary>
	/// Window/Close All: closes every view of the container; enabled while one is open.
	/// </summary>
	public class ContainerFormCloseAllActions : BaseGUIAction
	{
		private Dictionary<string, DockContent> _list;

		public ContainerFormCloseAllActions(Dictionary<string, DockContent> list)
			: base("Close All", "", "Window")
		{
			_list = list;
		}

		protected override bool IsEnable()
		{
			return _list.Count > 0;
		}

		public override void Do(object obj)
		{
			// A closing view leaves the list, so the views are copied first.
			foreach(DockContent content in new List<DockContent>(_list.Values))
				content.Close();
		}
	}

	/// <summary>
	/// File/Exit: closes the views, then the main window.
	/// </summary>
	public class ContainerFormExitActions : BaseGUIAction
	{
		private ContainerForm _form;
		private ContainerFormCloseAllActions _closeAll;

		public ContainerFormExitActions(ContainerForm form, ContainerFormCloseAllActions closeAll)
			: base("Exit", "", "File")
		{
			_form = form;
			_closeAll = closeAll;
		}

		public override void Do(object obj)
		{
			_closeAll.Do(obj);
			_form.Close();
		}
	}
}
