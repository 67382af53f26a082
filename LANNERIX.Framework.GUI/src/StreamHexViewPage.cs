/*
 * Shows a stream as hex and text in one StreamHexView that fills a dockable page. The view starts
 * with no stream and no selection, with both selection bounds at -1.
 */
#region

using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TarpanNET.Controls;
using WeifenLuo.WinFormsUI.Docking;

#endregion

namespace LANNERIX.Framework.GUI
{
	/// <summary>
	/// Summary description for StreamHexViewTabPage.
	/// </summary>
	public class StreamHexViewPage : ViewContent, IView, IContainerItem
	{
		private TarpanNET.Controls.StreamHexView streamHexView;

		public StreamHexViewPage()
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.streamHexView = new TarpanNET.Controls.StreamHexView();
			// 
			// streamHexView
			// 
			this.streamHexView.BigSymbols = false;
			this.streamHexView.BytesView = TarpanNET.Controls.BytesView.HexAndText;
			this.streamHexView.CharColor = System.Drawing.SystemColors.WindowText;
			this.streamHexView.Direction = TarpanNET.Controls.SearchDirection.Forward;
			this.streamHexView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.streamHexView.FirstSelectedByte = -1;
			this.streamHexView.Font = new System.Drawing.Font("Courier New", 8.25F);
			this.streamHexView.HighlightSelectionColor = System.Drawing.Color.Red;
			this.streamHexView.LastSelectedByte = -1;
			this.streamHexView.Location = new System.Drawing.Point(0, 0);
			this.streamHexView.MatchWholeWord = false;
			this.streamHexView.Name = "streamHexView";
			this.streamHexView.PositionBackColor = System.Drawing.Color.White;
			this.streamHexView.PositionCharColor = System.Drawing.Color.DarkGray;
			this.streamHexView.SearchPosition = ((long)(0));
			this.streamHexView.SearchUp = false;
			this.streamHexView.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.streamHexView.SelectionCharColor = System.Drawing.SystemColors.HighlightText;
			this.streamHexView.Size = new System.Drawing.Size(292, 273);
			this.streamHexView.Stream = null;
			this.streamHexView.TabIndex = 0;
			this.streamHexView.TypeSearch = TarpanNET.Controls.TypeSearch.Normal;
			// 
			// StreamHexViewTabPage
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this.streamHexView);
			this.Name = "StreamHexViewTabPage";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Returns the inner hex view's menu rather than the page's own, so callers see whatever
		/// menu is set on that control.
		/// </summary>
		public override ContextMenu ContextMenu
		{
			get
			{
				return streamHexView.ContextMenu;
			}
		}

		public StreamHexView StreamHexView
		{
			get
			{
				return streamHexView;
			}
		}
	}
}
