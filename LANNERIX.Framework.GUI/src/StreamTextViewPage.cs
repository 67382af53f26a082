/*
 * Hosts a StreamTextView that fills a ViewContent page and re-raises its events through the page's
 * own events. InitializeComponent assigns a new view in place of the field's initial instance,
 * then docks it, subscribes OnVScrollBarChanged to its VScrollBarChanged and adds it to Controls.
 * Of the On* raisers, only that one is wired to the inner view here. Each raiser checks its event
 * for null first, so it does nothing when no handler is attached.
 */
namespace LANNERIX.Framework.GUI
{
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using TarpanNET.Controls;

	/// <summary>
	/// Summary description for StreamTextViewPage.
	/// </summary>
	public class StreamTextViewPage : ViewContent
	{
		StreamTextView streamTextView = new StreamTextView();

		public StreamTextViewPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.streamTextView = new TarpanNET.Controls.StreamTextView();
			//
			// streamTextView
			//
			this.streamTextView.Size = new Size(900, 200);
			this.streamTextView.Location = new Point(10, 10);
			this.streamTextView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.streamTextView.TabIndex = 0;
			this.streamTextView.VScrollBarChanged += new TarpanNET.Controls.StreamTextView.ScrollBarValueChangedDelegate(this.OnVScrollBarChanged);
			this.Controls.Add(this.streamTextView);
		}

		/// <summary>
		/// Returns the inner view's context menu; this override defines no setter.
		/// </summary>
		public override ContextMenu ContextMenu
		{
			get
			{
				return streamTextView.ContextMenu;
			}
		}

		public StreamTextView StreamTextView
		{
			get { return streamTextView; }
		}

		#region Events
		public event ScrollBarValueChangedDelegate VScrollBarChanged;
		public delegate void ScrollBarValueChangedDelegate(int newValue);

		public event ScrollBarValueChangedDelegate HScrollBarChanged;

		public event SearchProcessDelegate SearchProcess;
		/// <summary>
		/// Continue is passed by ref, so a handler's change reaches OnSearchProcess's caller, and
		/// with several handlers each sees the value left by the one before.
		/// </summary>
		public delegate void SearchProcessDelegate(object sender, int percent, ref bool Continue);

		public event SearchFinishedDelegate SearchFinished;
		public delegate void SearchFinishedDelegate(long Position);

		public event SelectionChangedDelegate SelectionChanged;
		public delegate void SelectionChangedDelegate();

		public delegate void StreamChangedDelegate(System.IO.Stream st);

		protected virtual void OnVScrollBarChanged(int newValue)
		{
			if (VScrollBarChanged != null)
				VScrollBarChanged(newValue);
		}

		protected virtual void OnHScrollBarChanged(int newValue)
		{
			if (HScrollBarChanged != null)
				HScrollBarChanged(newValue);
		}

		protected virtual void OnSearchProcess(object sender, int percent, ref bool Continue)
		{
			if (SearchProcess != null)
				SearchProcess(sender, percent, ref Continue);
		}

		protected virtual void OnSearchFinished(long Position)
		{
			if (SearchFinished != null)
				SearchFinished(Position);
		}

		protected virtual void OnSelectionChanged()
		{
			if (SelectionChanged != null)
				SelectionChanged();
		}

		#endregion
	}
}
