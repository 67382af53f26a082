/*
 * An abstract base for tree node behaviour that passes each event, lifecycle call and Query on to
 * an optional inner NodeComponent, so components can be chained. Each virtual method does nothing,
 * or returns false or null, when no inner component is set; subclasses override and call base to
 * keep forwarding. Setting TreeNode passes the node down the whole chain, so every link shares one
 * node.
 */
using System.Windows.Forms;

using GlacialComponents.Controls.GlacialTreeList;

using dorlafen.Framework;

namespace dorlafen.Controls
{
	public abstract class NodeComponent : INodeObserver, IBaseTreeNode, IUnknown
	{
		public LightTreeView TreeView
		{
			// The cast throws when the node's TreeList is not a LightTreeView, and treeNode must
			// be set first.
			get { return (LightTreeView)treeNode.TreeList; }
		}
		
		protected NodeComponent component;
		private LightTreeNode treeNode;
		public LightTreeNode TreeNode
		{
			get
			{
				return this.treeNode;
			}

			set
			{
				this.treeNode= value; 
				// The setter recurses, so every component further down the chain gets the same
				// node.
				if (component != null)
					component.TreeNode = value;
			}
		}

		public void SetComponent(NodeComponent component)
		{
			this.component = component;
		}
		public void SetTreeNode(LightTreeNode treeNode)
		{
			TreeNode = treeNode;
			if (component != null)
				component.treeNode= treeNode;
		}

		public virtual void Initialize()
		{
			if (component != null)
				component.Initialize();
		}

		public virtual void OnSelect(object sender, GTLBeforeSelectEventArgs args)
		{
			if (component != null)
				component.OnSelect(sender, args);
		}

		public virtual void OnBeforeExpand(object sender, GTLEventArgs args)
		{
			if (component != null)
				component.OnBeforeExpand(sender, args);
		}

		public virtual bool OnMouseUp(object sender, MouseEventArgs e)
		{
			// Reports false, not handled, when there is no inner component.
			return component != null && component.OnMouseUp(sender, e);
		}

		public virtual void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (component != null)
				component.OnKeyDown(sender, e);
		}

		public virtual void OnMouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (component != null)
				component.OnMouseDoubleClick(sender, e);
		}

		public virtual void SetDisposed()
		{
			if (component != null)
			{
				// The inner component is marked disposed and then unhooked.
				component.SetDisposed();
				component.UnHook();
			}
		}

		public virtual void Hook()
		{
			if (component != null)
				component.Hook();
		}

		public virtual void UnHook()
		{
			if (component != null)
				component.UnHook();
		}

		public virtual object Query(object type)
		{
			if (component != null)
				return component.Query(type);
			// Null when there is no inner component to ask.
			return null;
		}
	}
}
