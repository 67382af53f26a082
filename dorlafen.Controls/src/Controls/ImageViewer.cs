/*
 * A scrollable control that loads an image from a stream on a background thread and shows it in
 * one of four view modes picked from a context menu. ShowImage starts a worker when none is alive
 * and otherwise keeps the stream in next, replacing any stream already waiting. The worker reads
 * the whole stream into memory, decodes a Bitmap unless a newer stream is waiting, and hands it to
 * the UI thread with Invoke; it then posts ShowNextImage, which starts a worker for the waiting
 * stream or clears workThread. current, next and workThread are shared with the worker and guarded
 * by lock(this) in ShowImage and ShowNextImage. StandPicture sizes and places the picture box for
 * the chosen mode after each new image, resize and focus entry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace dorlafen.Controls.Controls
{
	public class ImageViewer : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// 10 × 1,048,576 = 10,485,760 bytes; longer streams are rejected before any reading.
		/// </summary>
		private const int MaxImageSize= 1048576*10; // 10 Mb MaxSize
		/// <summary>
		/// Margin in pixels around the picture in the modes that do not centre it; ViewerSize
		/// subtracts it on both sides.
		/// </summary>
		private const int BorderShift= 5;

		private System.Windows.Forms.PictureBox pictureBox;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lbStatus;
		
		/// <summary>
		/// The stream the worker reads; set only under the lock before a worker starts.
		/// </summary>
		private Stream current;
		/// <summary>
		/// The newest stream waiting while a worker runs; only one is kept.
		/// </summary>
		private Stream next;
		private PictureView pictureView;
		private ViewMenuItem menuItemFullImage;
		private ViewMenuItem menuItemFitToWindow;
		private ViewMenuItem menuItemFitToWindowH;
		private ViewMenuItem menuItemFitToWindowW;
		private ContextMenu contextMenu;
		private Label lbError;

		/// <summary>
		/// The running worker, or null once ShowNextImage finds nothing waiting.
		/// </summary>
		private Thread workThread;

		public ImageViewer()
		{
			InitializeComponent();
			InitializeContextMenu();
		}

		private void InitializeContextMenu()
		{
			menuItemFullImage= new ViewMenuItem("Original Size", new EventHandler(ChangeView_Click));
			menuItemFitToWindow= new ViewMenuItem("Fit to Window", new EventHandler(ChangeView_Click));
			menuItemFitToWindowH= new ViewMenuItem("Fit to Window Height", new EventHandler(ChangeView_Click));
			menuItemFitToWindowW= new ViewMenuItem("Fit to Window Width", new EventHandler(ChangeView_Click));

			// CheckMenuItem walks these items to keep exactly one checked.
			contextMenu.MenuItems.AddRange(new MenuItem[]{menuItemFullImage, menuItemFitToWindow, menuItemFitToWindowH, menuItemFitToWindowW});

			menuItemFullImage.View= PictureView.Full;
			menuItemFitToWindow.View= PictureView.FitToWindow;
			menuItemFitToWindowH.View= PictureView.FitToWindowH;
			menuItemFitToWindowW.View= PictureView.FitToWindowW;
			menuItemFullImage.Checked= true;
			pictureView= PictureView.Full;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
	
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.lbStatus = new System.Windows.Forms.Label();
			this.lbError = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.ContextMenu = this.contextMenu;
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(320, 286);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// lbStatus
			// 
			this.lbStatus.Location = new System.Drawing.Point(120, 128);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(56, 16);
			this.lbStatus.TabIndex = 1;
			this.lbStatus.Text = "Loading...";
			// 
			// lbError
			// 
			this.lbError.AutoSize = true;
			this.lbError.ForeColor = System.Drawing.Color.Red;
			this.lbError.Location = new System.Drawing.Point(8, 8);
			this.lbError.Name = "lbError";
			this.lbError.Size = new System.Drawing.Size(29, 16);
			this.lbError.TabIndex = 2;
			this.lbError.Text = "Error";
			this.lbError.Visible = false;
			// 
			// ImageViewer
			// 
			this.AutoScroll = true;
			this.ContextMenu = this.contextMenu;
			this.Controls.Add(this.lbError);
			this.Controls.Add(this.lbStatus);
			this.Controls.Add(this.pictureBox);
			this.Name = "ImageViewer";
			this.Size = new System.Drawing.Size(320, 286);
			this.Resize += new System.EventHandler(this.ImageView_Resize);
			this.Enter += new System.EventHandler(this.ImageView_Enter);
			this.ResumeLayout(false);

		}

		public void ShowImage(Stream image)
		{
			lock (this)
			{
				// A worker that has finished but is not yet cleared counts as idle here.
				if (workThread != null && workThread.IsAlive)
				{
					// в работе уже есть рисунок, нужно приватно зарезервировать 
					// место для следующего
					next= image;
				}
				else
				{
					SetLoadingState(true);

					current= image;
					// A stream queued for a run that failed is stale now.
					next= null;
			
					// A new thread per image; ShowImageThread reads current, set just above.
					workThread= new Thread(new ThreadStart(ShowImageThread));
					workThread.Start();
				}
			}
		}

		public void ShowImageThread()
		{
			try
			{
				Image oldImage= null;
				// The box belongs to the UI thread, so the old image is taken out there.
				this.Invoke(new EmptyHandler(delegate
				{
					if (pictureBox.Image != null)
					{
						oldImage= pictureBox.Image;
						pictureBox.Image= null;
						pictureBox.SizeMode= PictureBoxSizeMode.StretchImage;
						pictureBox.Size= new Size(0, 0);
					}
				}));

				// Length needs a seekable stream; a stream without it throws here, and the error
				// ends up in the error label.
				long maxBlock= current.Length;
				if (maxBlock > ImageViewer.MaxImageSize)
					throw new Exception("Image size too big. For view this file you can acquire it.");

				// текущий в память
				byte[] buffer = new byte[maxBlock];
				// n starts at 1 so the loop runs; it reads until the buffer is full or Read
				// returns 0, e.g. 100 bytes arriving as 60 then 40 stop after two reads.
				for (int read= 0, n= 1; read < maxBlock && n > 0; read+= n)
					n= current.Read(buffer, read, (int)maxBlock - read);

				using (MemoryStream temporary = new MemoryStream(buffer))
				{
					// When a newer stream arrived during the read, decoding is skipped and
					// ShowNextImage loads that stream instead.
					if (next == null)
					{
						// дальше ничего не задано
						Bitmap bitmap;
						try
						{
							bitmap = new Bitmap(temporary);
							// Mono may return a bitmap for data it cannot decode; reading its size
							// fails here, not later in the picture box.
							Size size = bitmap.Size;
						}
						catch (Exception )
						{
							throw new Exception("File format not supported by ImageViewer, use OIViewer instead");
						}

						// Blocks until the UI thread has put the bitmap in the box.
						SetNewImage(bitmap);
					}
				}
				if (oldImage != null)
				{
					// Disposed only after it has been taken out of the box.
					oldImage.Dispose();
				}
				// Makes sure the control has a window handle before BeginInvoke.
				IntPtr handle = this.Handle;  
				// BeginInvoke, not Invoke: ShowNextImage joins this thread, and a blocking call
				// would leave each waiting on the other.
				this.BeginInvoke(new EmptyHandler(ShowNextImage));
			} 
			catch (ThreadAbortException)
			{
				// поток закрыт, следующий рисунок установлен не будет
			}
			catch (Exception ex)
			{
				// After an error ShowNextImage is not posted, so a queued stream is not started by
				// this run; the next ShowImage drops it.
				SetErrorInv(ex);
			}
		}

		private void ShowNextImage()
		{
			lock (this)
			{
				if (next != null)
				{
					// Waits for the worker that posted this call to end, so only one worker runs
					// at a time.
					workThread.Join();
					current= next;
					next= null;
			
					workThread= new Thread(new ThreadStart(ShowImageThread));
					workThread.Start();
				}
				else
					// This run is over; the next request starts its own worker.
					workThread= null;
			}
		}

		private void SetErrorInv(Exception ex)
		{
			// Runs SetError on the UI thread and waits for it.
			this.Invoke(new ExceptionHandler(SetError), new object[]{ex});
		}

		private void SetError(Exception ex)
		{
			// The full exception goes to the trace listeners; the label shows only the message.
			Trace.Write(ex.ToString());
			lbStatus.Visible= false;
			lbError.SuspendLayout();
			lbError.Text= "Can't open file. Error: " + ex.Message;
			lbError.Visible= true;
			lbError.ResumeLayout(false);
		}

		private void SetNewImage(Image image)
		{
			// Makes sure a window handle exists so Invoke has a target.
			IntPtr handle= this.Handle;
			this.Invoke(new ImageHandler(SetNewImageInv), new object[]{image});
		}

		private void SetNewImageInv(Image image)
		{
			// Hides "Loading..." and shows the box before the image is laid out for the current
			// mode.
			SetLoadingStateInv(false);
			pictureBox.SizeMode= PictureBoxSizeMode.AutoSize;
			pictureBox.Image= image;
			StandPicture();
		}

		private void SetLoadingState(bool loading)
		{
			IntPtr handle= this.Handle;
			// Invoke also runs the update straight away when called on the UI thread, as ShowImage
			// does.
			this.Invoke(new UpdateHandler(SetLoadingStateInv), new object[]{loading});
		}

		private void SetLoadingStateInv(bool loading)
		{
			try
			{
				this.lbError.Visible= false;
				pictureBox.Visible= !loading;
				if (loading)
				{
					// Centres the "Loading..." label in the control.
					lbStatus.Location= dorlafen.Framework.Graphic.GetCenterLocation(this.Size, lbStatus.Size);
				}
				lbStatus.Visible= loading;
			}
			catch (Exception ex)
			{
				SetError(ex);
			}
		}

		private bool IsPictureInsideForm()
		{
			// Strict comparison: an image exactly as wide as the control counts as outside and is
			// not centred.
			return pictureBox.Image.Width < this.Width && pictureBox.Image.Height < this.Height;
		}

		/// <summary>
		/// Takes the image out of the box before disposing it, so the box never paints a disposed
		/// image.
		/// </summary>
		public void Close()
		{
			Image image= pictureBox.Image;
			pictureBox.Image= null;
			if (image != null)
				image.Dispose();
		}

		private void ChangeView_Click(object sender, EventArgs args)
		{
			ViewMenuItem item= (ViewMenuItem)sender;
			// The mode is stored first, then applied to the current image.
			pictureView= item.View;
			CheckMenuItem(item);
			StandPicture();
		}

		private void CheckMenuItem(MenuItem menuItem)
		{
			foreach (MenuItem item in this.contextMenu.MenuItems)
			{
				if (object.ReferenceEquals(menuItem, item))
				{
					item.Checked= true;
				}
				else
				{
					item.Checked= false;
				}
			}
		}

		private void ImageView_Enter(object sender, System.EventArgs e)
		{
			StandPicture();
		}

		private void ImageView_Resize(object sender, System.EventArgs e)
		{
			StandPicture();
		}

		private void StandPicture()
		{
			try
			{
				// The guards skip layout while hidden, empty or without an image; any failure goes
				// to the error label instead of out of the Resize or Enter handler.
				if (!this.Visible)
					return;

				if (this.Size.IsEmpty)
					return;

				if (this.pictureBox.Image == null)
					return;

				if (this.pictureBox.Image.Size.IsEmpty)
					return;
			
				if (this.pictureView == PictureView.Full)
				{
					ShowFullImage();
				}
				else if (this.pictureView == PictureView.FitToWindow)
				{
					ShowFitToWindow();
				}
				else if (this.pictureView == PictureView.FitToWindowH)
				{
					ShowFitToWindowH();
				}
				else if (this.pictureView == PictureView.FitToWindowW)
				{
					ShowFitToWindowW();
				}
			}
			catch (Exception ex)
			{
				SetError(ex);
			}
		}

		private void ShowFullImage()
		{
			// Small images are centred; larger ones sit at the margin and scroll.
			this.AutoScroll= true;
			this.pictureBox.SizeMode= PictureBoxSizeMode.AutoSize;

			if (IsPictureInsideForm())
			{
				this.pictureBox.Location= dorlafen.Framework.Graphic.GetCenterLocation(this.Size, pictureBox.Size);
			}
			else
			{
				this.pictureBox.Location= new Point(ImageViewer.BorderShift, ImageViewer.BorderShift);
			}
		}

		private void ShowFitToWindow()
		{
			this.AutoScroll= false;

			pictureBox.SizeMode= PictureBoxSizeMode.StretchImage;
			// Graphic.GetClipSize is given the area inside the margins; an empty result leaves the
			// location as it was.
			pictureBox.Size= dorlafen.Framework.Graphic.GetClipSize(ViewerSize, pictureBox.Image.Size);
			if (pictureBox.Size.IsEmpty)
				return;

			// центрированный picture
			this.pictureBox.Location= dorlafen.Framework.Graphic.GetCenterLocation(this.Size, pictureBox.Size);
		}

		private void ShowFitToWindowH()
		{
			pictureBox.SizeMode= PictureBoxSizeMode.StretchImage;

			// Only the height is fitted, so a wide image scrolls sideways.
			pictureBox.Size= dorlafen.Framework.Graphic.FitByHeight(pictureBox.Image.Size, ViewerSize.Height);
			if (pictureBox.Size.IsEmpty)
				return;

			this.pictureBox.Location= new Point(ImageViewer.BorderShift, ImageViewer.BorderShift);
			this.AutoScroll= true;
		}

		private void ShowFitToWindowW()
		{
			pictureBox.SizeMode= PictureBoxSizeMode.StretchImage;

			pictureBox.Size= dorlafen.Framework.Graphic.FitByWidth(pictureBox.Image.Size, ViewerSize.Width);
			if (pictureBox.Size.IsEmpty)
				return;

			this.pictureBox.Location= new Point(ImageViewer.BorderShift, ImageViewer.BorderShift);
			this.AutoScroll= false;
			this.AutoScroll= true;
		}

		private Size ViewerSize
		{
			get
			{
				// For a 320 × 286 control the usable area is 310 × 276.
				int padding= ImageViewer.BorderShift + ImageViewer.BorderShift;

				return new Size(
					this.Width - padding,
					this.Height - padding);
			}
		}

		/// <summary>
		/// Signatures for the Invoke and BeginInvoke calls above.
		/// </summary>
		private delegate void ImageHandler(Image image);
		private delegate void UpdateHandler(bool status);
		private delegate void EmptyHandler();
		private delegate void ExceptionHandler(Exception ex);
	}

	/// <summary>
	/// Carries the view mode it selects, so one ChangeView_Click handler serves all four items.
	/// </summary>
	internal class ViewMenuItem : MenuItem
	{
		private PictureView view;
		public ViewMenuItem(string text, EventHandler onClick) : base(text, onClick)
		{
		}

		public PictureView View
		{
			get {return this.view;}
			set {this.view= value;}
		}
	}
}
