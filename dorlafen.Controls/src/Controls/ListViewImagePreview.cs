/*
 * Repaints a single item of a sortable list view instead of the whole control. UpdateItem raises a
 * flag and pumps pending paints with Update. While the flag is set, WndProc drops background
 * erases and narrows each paint to that item's bounds. Resizes and RedrawAll invalidate the full
 * client area instead.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace dorlafen.Controls.Controls
{
	/// <summary>
	/// ListView с предварительным просмотром
	/// </summary>
	public class ListViewImagePreview:ListViewSorted
	{
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern bool ValidateRect(IntPtr handle, ref RECT rect);
		public ListViewImagePreview() { }
		/// <summary>
		/// Cleared by RedrawAll so that the next UpdateItem call does nothing except set it back.
		/// </summary>
		bool canupdateitem=true;
		public void UpdateItem(int iIndex)
		{
			if (canupdateitem)
			{
				updating=true;
				itemnumber=iIndex;
				this.Update();
				updating=false;
			}
			else
				canupdateitem=true;
		}

		bool updating;
		int itemnumber;
		protected override void WndProc(ref Message messg)
		{
			if(updating)
			{
				if(20==messg.Msg)	// WM_ERASEBKGND
					messg.Msg=0;		// 0
				else if(15 == messg.Msg)	// WM_PAINT 
				{
					RECT rect= GetWindowRECT();
					ValidateRect(this.Handle, ref rect);
					// iIndex must be a valid index into Items, otherwise this indexer throws.
					this.Invalidate(this.Items[itemnumber].Bounds);
				}
			}
			if(5 == messg.Msg) // размер окна изменяется
			{
				RECT rect= GetWindowRECT();
				ValidateRect(this.Handle, ref rect);
				this.Invalidate();
			}
			base.WndProc (ref messg);
		}
		public void RedrawAll()
		{
			canupdateitem=false;
			RECT rect= GetWindowRECT();
			ValidateRect(this.Handle, ref rect);
			this.Invalidate();
		}

		/// <summary>
		/// The whole client area, in the client coordinates ValidateRect takes.
		/// </summary>
		private RECT GetWindowRECT()
		{
			RECT rect= new RECT();
			rect.left=this.ClientRectangle.Left;
			rect.right=this.ClientRectangle.Right;
			rect.top=this.ClientRectangle.Top;
			rect.bottom=this.ClientRectangle.Bottom;
			return rect;
		}
	}
}
