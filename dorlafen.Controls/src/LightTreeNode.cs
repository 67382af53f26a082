using System.Windows.Forms;
using GlacialComponents.Controls.GlacialTreeList;

namespace dorlafen.Controls
{
	using dorlafen.Controls.Actions;

	/// <summary>
	/// Base for tree nodes; the tree forwards select, expand, mouse and key events to these virtual
	/// methods.
	/// </summary>
	public abstract class LightTreeNode : GTLTreeNode
	{
		#region Virtuals
		/// When clicked on
		public virtual void OnSelect(object sender, GTLBeforeSelectEventArgs args){}
		/// Before we expand
		public virtual void OnBeforeExpand(object sender, GTLEventArgs args){}
		/// When right-clicked or double clicked. We should issue context menu.
		public virtual bool OnMouseUp(object sender, MouseEventArgs e){ return false;}
		/// When key pressed while this node is selected ==> enter event
		public virtual void OnKeyDown(object sender, KeyEventArgs e){}
		/// When dblclick the Hit Rect of node. The right place to initiate editing.
		public virtual void OnMouseDoubleClick(object sender, MouseEventArgs e){}
		/// Sets us as disposed
		public virtual void SetDisposed(){}

		#endregion Virtuals

		/// Do not use this property in deriveds! Do not store strong referecne on it.
		public object INode
		{
			get{return node;}
			set{node = value;}
		}

		#region Ctor

		protected LightTreeNode()
		{
		}

		#endregion Ctor

		#region privates
		private object node;

		#endregion privates
	} // LightTreeNode



	#region Actions Manager

	/// ActionManager is able to take care of the node + popup.
	public class ActionTreeNode : LightTreeNode
	{
		public ActionTreeNode(string text)
		{
			Text = text;
			contextMenu = new System.Windows.Forms.ContextMenuStrip();
		}

		/// <summary>
		/// Adds the items to the single menu created in the constructor; each call appends more.
		/// </summary>
		public void AddPopupMenu(System.Collections.Generic.List<IGUIAction> actions)
		{
           dorlafen.Controls.Actions.MenuActionBuilder.Build(contextMenu, actions);
		}


	#region Properties

		public IAction DoubleClickAction
		{
			get{return doubleClickAction;}
			set{doubleClickAction = value;}
		}

		public IAction SelectAction
		{
			get{return selectAction;}
			set{selectAction = value;}
		}

		/// <summary>
		/// Setting false clears to Unchecked, so a Checked state is lost as well.
		/// </summary>
		public bool Intermediate
		{
			get{return this.CheckState == CheckState.Indeterminate;}
			set
			{
				if(value == true)
					this.CheckState = CheckState.Indeterminate;
				else
					this.CheckState = CheckState.Unchecked;
			}

		}
	#endregion Properties

	#region Hooking

		protected virtual void Hook(){}
		protected virtual void Unhook(){}

	#endregion Hooking



	#region Callbacks
		public override void OnSelect(object sender, GlacialComponents.Controls.GlacialTreeList.GTLBeforeSelectEventArgs args)
		{
			if(this.selectAction != null)
				this.selectAction.Do(this);
		}

		public override bool OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The menu shows for any button that reaches OnMouseUp, and returning true marks the
			// event handled. TreeView is null after SetDisposed, so this call fails then.
			contextMenu.Show(this.TreeView.PointToScreen(e.Location));
			return true;
		}


		public override void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		public override void OnMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(doubleClickAction != null)
				doubleClickAction.Do(this);
		}

		/// <summary>
		/// Guarded so Unhook runs at most once however often disposal is signalled.
		/// </summary>
		public override void SetDisposed()
		{
			if(disposed)
				return;
			disposed = true;
			Unhook();
		}

	#endregion Callbacks

	#region Privates
		
		/// <summary>
		/// Returns null once disposed, so later callers cannot reach the tree list through this
		/// node.
		/// </summary>
		public GlacialComponents.Controls.GlacialTreeList.GlacialTreeList TreeView
		{
			get
			{
				if(disposed)
					return null;
				return this.TreeList;
			}
		}

		private System.Windows.Forms.ContextMenuStrip contextMenu = null;
		
		private IAction doubleClickAction = null;
		private IAction selectAction = null;
		private bool disposed = false;
		
		#endregion Privates
	} // ActionTreeNode
	#endregion Actions Manager

} //dorlafen.Controls
