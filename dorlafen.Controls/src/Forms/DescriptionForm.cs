/*
 * A small fixed status window with no control box, centred on its parent. The caller sets its
 * title, centred text and an optional picture after construction.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using dorlafen.Controls.Controls;
using dorlafen.Framework;

namespace dorlafen.Controls.Forms
{
	public class DescriptionForm : ShowForm
	{
		private System.Windows.Forms.Label label_desc;
		private System.Windows.Forms.PictureBox pictureBox;

		public DescriptionForm( string appIcon )
		{
			InitializeComponent();
			// The icon is looked up by name through Common.ControlManager, so an icons keeper must
			// be available there before this form is built.
			this.Icon = Common.ControlManager.IconsKeeper.GetIcon( appIcon );
		}

		public DescriptionForm( string appIcon, string description ) : this( appIcon )
		{
			label_desc.Text = description;
		}

		public void SetHeader( string message )
		{
			this.Text = message;
		}

		public void HideImage()
		{
			this.pictureBox.Visible = false;
		}

		/// <summary>
		/// The picture box starts hidden, so no image appears until this is called.
		/// </summary>
		public void ShowImage( Image image )
		{
			this.pictureBox.Image = image;
			this.pictureBox.Visible = true;
		}

		public void SetText( string message )
		{
			label_desc.Text = message;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label_desc = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// label_desc
			// 
			this.label_desc.Location = new System.Drawing.Point(12, 16);
			this.label_desc.Name = "label_desc";
			this.label_desc.Size = new System.Drawing.Size(304, 24);
			this.label_desc.TabIndex = 0;
			this.label_desc.Text = "...";
			this.label_desc.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBox
			// 
			this.pictureBox.Location = new System.Drawing.Point(12, 12);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(35, 35);
			this.pictureBox.TabIndex = 1;
			this.pictureBox.TabStop = false;
			this.pictureBox.Visible = false;
			// 
			// DescriptionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(330, 63);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.label_desc);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DescriptionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Wait while action completes";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
