/*
 * A resizable, read-only, multi-line text viewer with one OK button; the caller fills TextMessage
 * and shows the form. The OK button is both the accept and cancel button and returns
 * DialogResult.Cancel, so Enter, Escape and a click all close it with that result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using dorlafen.Controls.Controls;
using dorlafen.Framework;

namespace dorlafen.Controls.Forms
{
	public class TextForm : ClosedFrom
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.TextBox textBoxMes;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TextForm(string appIcon)
		{
			InitializeComponent();
			this.Icon = Common.ControlManager.IconsKeeper.GetIcon(appIcon);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonOk = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.textBoxMes = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.buttonOk);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 326);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(488, 40);
			this.panel1.TabIndex = 0;
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOk.Location = new System.Drawing.Point(400, 8);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "OK";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.textBoxMes);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(488, 326);
			this.panel2.TabIndex = 1;
			// 
			// textBoxMes
			// 
			this.textBoxMes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxMes.Location = new System.Drawing.Point(0, 0);
			this.textBoxMes.Multiline = true;
			this.textBoxMes.Name = "textBoxMes";
			this.textBoxMes.ReadOnly = true;
			this.textBoxMes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxMes.Size = new System.Drawing.Size(488, 326);
			this.textBoxMes.TabIndex = 0;
			this.textBoxMes.Text = "";
			// 
			// TextForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonOk;
			this.ClientSize = new System.Drawing.Size(488, 366);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TextForm";
			this.ShowInTaskbar = false;
			this.Text = "Agent Info";
			this.Activated += new System.EventHandler(this.TextForm_Activated);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Set on the first activation so later activations leave the user's caret and selection
		/// alone.
		/// </summary>
		private bool activated = false;
		private void TextForm_Activated(object sender, System.EventArgs e)
		{
			if ( !activated )
			{
				activated = true;
				// Puts the caret at the start with nothing selected, so the text is not shown
				// highlighted when the form first appears.
				textBoxMes.Select(0,0);
			}
		}

		public string TextMessage
		{
			get { return textBoxMes.Text; }
			set { textBoxMes.Text = value; }
		}
	}
}
