/*
 * A tree-node component that runs an assignable action when the node is selected or double-clicked
 * and pops up a context menu on mouse-up. A disposed flag, set by SetDisposed, makes TreeView
 * return null afterwards. Intermediate maps a bool onto the node's check state, treating only
 * Indeterminate as true. Each handler does its own work first and then calls the base handler.
 */
using System;
using System.Windows.Forms;
using GlacialComponents.Controls.GlacialTreeList;
using dorlafen.Controls.Actions;

namespace dorlafen.Controls.Controls.LightTreeView
{
	public class ActionTreeNode2 : NodeComponent
	{
		#region Члены

		private bool disposed;

		private IAction selectAction;

		private IAction doubleClickAction;

		private ContextMenuStrip contextMenu;

		#endregion

		//##################################################################################

		#region Конструкторы

		public ActionTreeNode2()
		{
			// An empty menu by default lets OnMouseUp call Show without a null check until
			// AddPopupMenu replaces it.
			contextMenu = new ContextMenuStrip();
		}

		#endregion

		//##################################################################################

		#region Методы

		public void AddPopupMenu(ContextMenuStrip contextMenu)
		{
			// Must not be null, because OnMouseUp calls Show on this field unconditionally.
			this.contextMenu = contextMenu;
		}

		#endregion

		//##################################################################################

		#region Свойства

		public IAction DoubleClickAction
		{
			set { this.doubleClickAction = value; }
			get { return doubleClickAction; }
		}

		public IAction SelectAction
		{
			get { return selectAction; }
			set { this.selectAction = value; }
		}

		#endregion

		//##################################################################################

		#region Обработчики

		public override void OnSelect(object sender, GTLBeforeSelectEventArgs args)
		{
			if (selectAction != null)
			{
				// The action receives this component and runs before the base select handling.
				selectAction.Do(this);
			}

			base.OnSelect(sender, args);
		}

		public override bool OnMouseUp(object sender, MouseEventArgs e)
		{
			// The event location is in tree-list client coordinates, so it is converted to screen
			// coordinates for Show; this needs TreeView, which is null once disposed.
			contextMenu.Show(TreeView.PointToScreen(e.Location));
			return base.OnMouseUp(sender, e);
		}

		public override void OnKeyDown(object sender, KeyEventArgs e)
		{
			base.OnKeyDown(sender, e);
		}

		public override void OnMouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (doubleClickAction != null)
			{
				doubleClickAction.Do(this);
			}
			base.OnMouseDoubleClick(sender, e);
		}

		#endregion

		//##################################################################################

		#region IDisposable Members

		public override void SetDisposed()
		{
			if (!disposed)
			{
				// The flag only ever goes from false to true, but base.SetDisposed is called on
				// every call.
				disposed = true;
			}
			base.SetDisposed();
		}

		#endregion

		//##################################################################################

		#region ITreeViewCell Members

		public GlacialTreeList TreeView
		{
			get
			{
				// After SetDisposed this returns null without touching TreeNode.
				if (disposed)
				{
					return null;
				}
				return this.TreeNode.TreeList;
			}
		}

		public bool Intermediate
		{
			// Only Indeterminate reads as true; a Checked node reads as false.
			get { return TreeNode.CheckState == CheckState.Indeterminate; }
			set
			{
				if (value)
				{
					TreeNode.CheckState = System.Windows.Forms.CheckState.Indeterminate;
				}
				else
				{
					// Setting false always yields Unchecked, so a Checked node becomes Unchecked
					// as well.
					TreeNode.CheckState = System.Windows.Forms.CheckState.Unchecked;
				}
			}
		}

		#endregion

		//##################################################################################
	}
}
