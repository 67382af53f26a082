/*
 * Wraps a tree-node collection passed in from outside and forwards add, insert, remove and clear
 * calls to it, raising a matching event after each call returns. Every operation acts on the
 * wrapped collection, not on the state inherited from the base class. Callers hand in
 * IBaseTreeNode objects, and the wrapper unwraps them to their TreeNode before storing them. If
 * the inner call throws, no event is raised.
 */
using System.Collections;
using dorlafen.Controls.Common;
using GlacialComponents.Controls.GlacialTreeList;

namespace dorlafen.Controls.Controls
{
	/// <summary>
	/// Класс-обертка для контрола GTLTreeNodeCollection. 
	/// Обеспечивает добавление/удаление/очищение узлов с вызовом соответствующих событий
	/// </summary>
	public class GTLCollectionWrapper : GTLTreeNodeCollection, IEnumerable
	{
		#region Делегаты
		public delegate void EmptyHandler();
		/// <summary>
		/// Handlers receive the caller's IBaseTreeNode wrapper, not the underlying GTLTreeNode
		/// stored in the collection.
		/// </summary>
		public delegate void NodeChangedHandler( IBaseTreeNode node );
		public delegate void NodesChangedHandler( GTLTreeNode[] nodes );
		#endregion

		//##################################################################################

		#region Члены
		/// <summary>
		/// Собственно коллекция узлов контрола GTLTreeNodeCollection
		/// </summary>
		private GTLTreeNodeCollection treeNodes;
		/// <summary>
		/// Добавление узла
		/// </summary>
		public event NodeChangedHandler NodeAdded;
		/// <summary>
		/// Удаление узла
		/// </summary>
		public event NodeChangedHandler NodeRemoved;
		/// <summary>
		/// Добавление множества узлов
		/// </summary>
		public event NodesChangedHandler NodesRangeAdded;
		/// <summary>
		/// Очистка коллекции
		/// </summary>
		public event EmptyHandler ClearAllNodes;
		#endregion

		//##################################################################################

		#region Конструкторы
		public GTLCollectionWrapper( GTLTreeNodeCollection treeNodes )
		{
			// Kept by reference, so changes made here show up in the caller's collection and the
			// reverse.
			this.treeNodes = treeNodes;
		}
		#endregion

		//##################################################################################

		#region Свойства
		public GTLTreeNodeCollection Nodes
		{
			get 
			{ 
				return treeNodes; 
			}
		}
		#endregion

		//##################################################################################

		# region Методы
		public int Add( IBaseTreeNode node )
		{
			// The index returned is the wrapped collection's index for node.TreeNode, and
			// NodeAdded fires only after the add has succeeded.
			int index = treeNodes.Add( node.TreeNode );

			if ( this.NodeAdded != null )
			{
				this.NodeAdded( node );
			}

			return index;
		}
		public void AddRange( GTLTreeNode[] nodes )
		{
			// The same array is stored and passed to NodesRangeAdded, so subscribers see exactly
			// the nodes added.
			treeNodes.AddRange( nodes );

			if ( this.NodesRangeAdded != null )
			{
				this.NodesRangeAdded( nodes );
			}
		}
		public void Clear()
		{
			treeNodes.Clear();

			if ( this.ClearAllNodes != null )
			{
				this.ClearAllNodes();
			}
		}
		public int Insert( int nIndex, IBaseTreeNode node )
		{
			// Insert also raises NodeAdded, so subscribers cannot tell an insert from an append.
			int index = treeNodes.Insert(nIndex, node.TreeNode );
			
			if ( this.NodeAdded != null )
			{
				this.NodeAdded( node );
			}

			return index;
		}
		public void Remove( IBaseTreeNode node )
		{
			treeNodes.Remove( node.TreeNode );

			if ( this.NodeRemoved != null )
			{
				this.NodeRemoved( node );
			}
		}
		/// <summary>
		/// Hides the base RemoveAt, so a call made through a GTLTreeNodeCollection reference
		/// reaches the base version and raises no event.
		/// </summary>
		public new void RemoveAt( int index )
		{
			// The node is read before removal because the index refers to another node afterwards;
			// if the node does not implement IBaseTreeNode, the cast yields null and NodeRemoved
			// receives null.
			GTLTreeNode node = treeNodes[ index ];
			IBaseTreeNode baseNode = node as IBaseTreeNode;
			treeNodes.RemoveAt( index );

			if ( this.NodeRemoved != null )
			{
				this.NodeRemoved( baseNode );
			}
		}
		#endregion
		//##################################################################################
	}
}
