/*
 * Adapts a NodeComponent to LightTreeNode by forwarding each event callback and SetDisposed to it,
 * so the tree view's dispatch reaches the component's logic. Each override calls only the
 * component and never the LightTreeNode base implementation.
 */
using GlacialComponents.Controls.GlacialTreeList;
using System.Windows.Forms;

namespace dorlafen.Controls
{
	public class TreeNodeComponent : LightTreeNode
	{
		private NodeComponent component;
		public TreeNodeComponent( NodeComponent component )
		{
			// Must be non-null, because every override dereferences it.
			this.component = component;
		}
		public NodeComponent Component
		{
			get { return component; }
		}

		public override void OnSelect( object sender, GTLBeforeSelectEventArgs args )
		{
			component.OnSelect( sender, args );
		}
		public override void OnBeforeExpand( object sender, GTLEventArgs args )
		{
			component.OnBeforeExpand( sender, args );
		}
		public override bool OnMouseUp( object sender, MouseEventArgs e )
		{
			return component.OnMouseUp( sender, e );
		}
		public override void OnKeyDown( object sender, KeyEventArgs e )
		{
			component.OnKeyDown( sender, e );
		}
		public override void OnMouseDoubleClick( object sender, MouseEventArgs e )
		{
			component.OnMouseDoubleClick( sender, e );
		}
		public override void SetDisposed()
		{
			// Only the component is marked disposed; the base SetDisposed is not called.
			component.SetDisposed();
		}
	}
}
