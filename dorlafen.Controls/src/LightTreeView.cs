/*
 * A tree-list control that routes selection, expansion, key and mouse events to the LightTreeNode
 * they concern, passing its own Parent as sender. A lockProcessing flag, read and written under
 * the sync object, lets code change the selection through Lock/Unlock or SafeSelect without node
 * handlers running; PasiveMode suppresses every handler except expansion. The constructor
 * subscribes the handlers through Hook, and Dispose removes them through Unhook. Exceptions in the
 * node handlers are passed to ControlManager.ErrorObserver instead of propagating. Nodes are
 * exposed through a GTLCollectionWrapper built over the base collection.
 */
using System;
using System.Windows.Forms;
using GlacialComponents.Controls.GlacialTreeList;
using dorlafen.Controls.Common;
using System.Drawing;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Controls;

namespace dorlafen.Controls
{
	/// <summary>
	/// Дерево с древовидным хранилищем <see cref="LightTreeNode"/>
	/// </summary>
	public class LightTreeView : GlacialTreeList
	{
		#region Члены
		/// <summary>
		/// True while the selection is being changed by code; every node-dispatching handler checks
		/// it inside lock(sync).
		/// </summary>
		private bool lockProcessing;
		private object sync = new object();
		/// <summary>
		/// True from MouseDown until the MouseUp handler finishes; isKeyAction likewise runs from
		/// KeyDown to KeyUp.
		/// </summary>
		private bool isMouseAction = false;
		private bool isKeyAction = false;
		private GTLCollectionWrapper nodesEx;
		/// <summary>
		/// Флаг, указывающий - дерево находится в пасивном режиме, т.е. не обрабатывает события
		/// </summary>
		public bool PasiveMode = false;
		#endregion

		//###################################################################################

		#region Конструкторы

		public LightTreeView()
		{
			// Grid lines are drawn in the background colour, which hides them.
			base.GridColor = base.BackColor;
			base.HideSelection = false;
			base.FullRowSelect = false;
			this.Font = new Font( "Arial Unicode MS", 8.25f );
			base.OptimizeForHighNodeCount = true;

			// Built over base.Nodes, so nodes added through the Nodes property land in the
			// control's own collection.
			nodesEx = new GTLCollectionWrapper( base.Nodes );

			// Hook dereferences this.Nodes, which returns nodesEx, so it must run after nodesEx is
			// assigned.
			this.Hook();
		}

		public bool CheckBoxes
		{
			get { return base.CheckBoxes; }
			set 
			{
				if ( base.CheckBoxes != value )
				{
					base.CheckBoxes = value;
				}
			}
		}
		#endregion

		//###################################################################################

		#region Методы

		protected virtual void Hook()
		{
			this.Nodes.ChangedEvent += new GTChangedEventHandler( this.Nodes_ChangedEvent );
			
			base.BeforeSelect += new GTLBeforeSelectDelegate( this.GTLTreeView_BeforeSelect );
			base.BeforeExpand += new GTLEventHandler( this.GTLTreeView_BeforeExpand );
			
			this.KeyDown += new KeyEventHandler( this.GTLTreeView_KeyDown );
			this.KeyUp += new KeyEventHandler( this.LightTreeView_KeyUp );
			this.MouseDown += new MouseEventHandler( this.LightTreeView_MouseDown );
			this.MouseUp += new MouseEventHandler( this.GTLTreeView_MouseUp );
			this.MouseDoubleClick += new MouseEventHandler( GTLTreeView_MouseDoubleClick );
		}

		protected virtual void Unhook()
		{
			// Unsubscribing with new delegate instances works because delegates compare equal by
			// target and method.
			this.Nodes.ChangedEvent -= new GTChangedEventHandler( this.Nodes_ChangedEvent );

			base.BeforeSelect -= new GTLBeforeSelectDelegate( this.GTLTreeView_BeforeSelect );
			base.BeforeExpand -= new GTLEventHandler( this.GTLTreeView_BeforeExpand );

			this.KeyDown -= new KeyEventHandler( this.GTLTreeView_KeyDown );
			this.KeyUp -= new KeyEventHandler( this.LightTreeView_KeyUp );
			this.MouseDown -= new MouseEventHandler( this.LightTreeView_MouseDown );
			this.MouseUp -= new MouseEventHandler( this.GTLTreeView_MouseUp );
			this.MouseDoubleClick -= new MouseEventHandler( GTLTreeView_MouseDoubleClick );
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// Handlers are removed only on an explicit Dispose, not on the finalizer path.
				Unhook();
			}
			base.Dispose( disposing );
		}

		public void Lock()
		{
			lock ( sync )
			{
				// This is a flag, not a counter: a single Unlock clears it however many times Lock
				// was called.
				lockProcessing = true;
			}
		}

		public void Unlock()
		{
			lock ( sync )
			{
				lockProcessing = false;
			}
		}

		public void SafeSelect( LightTreeNode treeNode )
		{
			try
			{
				Lock();
				// While the flag is set, any BeforeSelect raised by this assignment returns before
				// calling the node's OnSelect.
				treeNode.Selected = true;
			}
			finally
			{
				// In finally, so the flag is cleared even if selecting throws.
				Unlock();
			}
		}
		#endregion

		//###################################################################################

		#region Обработчики

		private void Nodes_ChangedEvent( object source, GTChangedEventArgs e )
		{
			try
			{
				if ( e.ChangedType == GTChangedTypes.Removed )
				{
					// Children are cleared before the node is marked disposed; if the node is not
					// a LightTreeNode, the cast yields null and the exception goes to the error
					// observer.
					e.TreeNode.Nodes.Clear();
					( e.TreeNode as LightTreeNode ).SetDisposed();
				}
			}
			catch ( Exception ex )
			{
				ControlManager.ErrorObserver.OnError( ex );
			}
		}

		private void GTLTreeView_BeforeSelect( object source, GTLBeforeSelectEventArgs args )
		{
			try
			{
				lock ( sync )
				{
					// Selections made while the control lacks focus never reach the node's
					// handler.
					if ( !this.Focused )
					{
						return;
					}
					if ( lockProcessing || PasiveMode )
					{
						return;
					}
					// A node that is already selected is not re-notified, so selecting it again
					// does not repeat its action.
					if ( !args.TreeNode.Selected  )
					{
						( args.TreeNode as LightTreeNode ).OnSelect( this.Parent, args );
					}
				}
			}
			catch ( Exception ex )
			{
				ControlManager.ErrorObserver.OnError( ex );
			}
		}

		private void GTLTreeView_BeforeExpand( object source, GTLEventArgs args )
		{
			try
			{
				lock ( sync )
				{
					// Only lockProcessing blocks expansion; PasiveMode is not checked here.
					if ( lockProcessing )
					{
						return;
					}
					( args.TreeNode as LightTreeNode ).OnBeforeExpand( this.Parent, args );
				}
			}
			catch ( Exception ex )
			{
				ControlManager.ErrorObserver.OnError( ex );
			}
		}

		private void GTLTreeView_KeyDown( object sender, KeyEventArgs e )
		{
			try
			{
				// Set before the suppression checks, so IsKeyAction turns true even when
				// processing is blocked, and only KeyUp clears it.
				isKeyAction = true;
				lock ( sync )
				{
					if ( lockProcessing || PasiveMode )
					{
						return;
					}
					// Only the first selected node receives the key.
					if ( this.SelectedNodes.Count > 0 )
					{
						( this.SelectedNodes[ 0 ] as LightTreeNode ).OnKeyDown( this.Parent, e );
					}
				}
			}
			catch ( Exception ex )
			{
				ControlManager.ErrorObserver.OnError( ex );
			}
		}

		private void LightTreeView_KeyUp( object sender, KeyEventArgs e )
		{
			isKeyAction = false;
		}

		private void LightTreeView_MouseDown( object sender, MouseEventArgs e )
		{
			isMouseAction = true;
		}

		private void GTLTreeView_MouseUp( object sender, MouseEventArgs e )
		{
			try
			{
				lock ( sync )
				{
					#region проверка условий обработки событий
					if ( lockProcessing || PasiveMode )
					{
						return;
					}
					#endregion

					// Null when no node is under the pointer or the node is not a LightTreeNode;
					// then only focus is taken.
					LightTreeNode node = this.GetNodeAt( e.X, e.Y ) as LightTreeNode;
					if ( node != null )
					{
						#region если клик по кнопке раскрывающей выделяем и раскрываем или закрываем узел
						// Only clicks inside column 0 of the node are dispatched; clicks in other
						// columns are ignored.
						Rectangle rect = this.GetSubItemClientRect( 0, node );
						if ( rect.Contains( e.Location ) )
						{
							try
							{
								// Lock re-enters sync on the same thread, which Monitor allows.
								// Because the selection is made while the flag is set,
								// BeforeSelect does not notify the node, and the explicit calls
								// below notify it exactly once.
								this.Lock();
								if ( !node.Selected )
								{
									node.Selected = true;
								}
							}
							finally
							{
								this.Unlock();
							}
							#region правая кнопка мыша
							if ( e.Button == MouseButtons.Right )
							{
								// A right-click goes to OnMouseUp; any other button calls OnSelect
								// with null args, so OnSelect overrides must accept null.
								node.OnMouseUp( this.Parent, e );
							}
								#endregion

								#region левая кнопка мыша
							else
							{
								node.OnSelect( this.Parent, null );
							}
							#endregion
						}
						#endregion
					}

					// Focus is taken after every unsuppressed mouse-up, which lets the Focused
					// checks in BeforeSelect and double-click pass afterwards.
					this.Focus();
				}
			}
			catch ( Exception ex )
			{
				ControlManager.ErrorObserver.OnError( ex );
			}
			finally
			{
				// Cleared in finally, so it resets even on early return or error.
				isMouseAction = false;
			}
		}

		private void GTLTreeView_MouseDoubleClick( object sender, MouseEventArgs e )
		{
			try
			{
				lock ( sync )
				{
					// Uses the same focus, lock and passive-mode gating as BeforeSelect.
					if ( !this.Focused )
					{
						return;
					}
					if ( lockProcessing || PasiveMode )
					{
						return;
					}
					LightTreeNode node = this.GetNodeAt( e.X, e.Y ) as LightTreeNode;
					if ( node != null )
					{
						node.OnMouseDoubleClick( this.Parent, e);
					}
				}
			}
			catch ( Exception ex )
			{
				ControlManager.ErrorObserver.OnError( ex );
			}
		}
		#endregion

		//###################################################################################

		#region Свойства

		public LightTreeNode SelectedNode
		{
			get
			{
				if ( this.SelectedNodes.Count > 0 )
				{
					// Null when the first selected node is not a LightTreeNode.
					return this.SelectedNodes[ 0 ] as LightTreeNode;
				}
				return null;
			}
			// Selects without Lock, so the BeforeSelect handler may notify the node; a null value
			// throws.
			set { value.Selected = true; }
		}
		/// <summary>
		/// Базовая коллекция узлов дерева.
		/// Обеспечивает добавление/удаление/очищение узлов с вызовом соответствующих событий
		/// </summary>
		public GTLCollectionWrapper Nodes
		{
			// Hides the base Nodes property; code that reaches it through a GlacialTreeList
			// reference gets the base collection, and the wrapper's events do not fire.
			get { return nodesEx; }
		}
		public bool IsMouseAction
		{
			get { return isMouseAction; }
		}
		public bool IsKeyAction
		{
			get { return isKeyAction; }
		}
		#endregion
	}
}
