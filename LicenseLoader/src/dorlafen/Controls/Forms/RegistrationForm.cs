/*
 * A dialog that displays the license name and accepts a key, or shows a read-only notice when
 * Loader already reports a registered license. OnRegister rejects an empty or locked key box, then
 * builds a KeyLicenseInfo and asks Loader.CheckKeyLicense to validate it. A valid key is installed
 * and stored in KeyLicenseManager, and the fields are locked. Both buttons hide the form instead
 * of closing it, so the same instance can be shown again with its state kept.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using LicenseLoader.Common;
using LicenseLoader;

using dorlafen.Controls.Common;
using System.Threading;

namespace dorlafen.Controls.Forms
{
	public class RegistrationForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox picture;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox AuthNameTextBox;
		private System.Windows.Forms.TextBox KeyTextBox;
		private System.Windows.Forms.Button LaterButton;
		private System.Windows.Forms.Button RegisterButton;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.LinkLabel linkLabel1;

		bool isRegistered;
		public RegistrationForm(String imageName, String appIcon, String headerName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			picture.Image = ControlManager.IconsKeeper.GetImage(imageName);
			this.Icon = ControlManager.IconsKeeper.GetIcon(appIcon);
			this.Text = headerName;
			// Mono sizes a window without control box as if it had no caption, then adds one:
			// the height is set again so the buttons stay inside.
			this.ClientSize = new Size(this.ClientSize.Width, this.LaterButton.Bottom + 8);
			// CenterParent takes effect only when the form is shown with an owner, as with
			// ShowDialog.
			this.StartPosition = FormStartPosition.CenterParent;
			Init();
		}

		void Init()
		{
			AuthNameTextBox.Text = Loader.LicenseName;
			
			// Registered mode turns the dialog into a read-only notice, leaving only the
			// relabelled Later button visible.
			if (Loader.Registration.License == LicenseLoader.Registration.LicenseEnum.Registered)
			{
				LaterButton.Text = LicenseLoader.Common.ResourceManager.GetMessage("RegistartionForm.Button.Ok.Text");
				RegisterButton.Visible = false;
				KeyTextBox.Text = "Your version is registered.";
				KeyTextBox.ReadOnly = true;
				isRegistered = true;
			}
			else
				isRegistered = false;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.picture = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.AuthNameTextBox = new System.Windows.Forms.TextBox();
			this.KeyTextBox = new System.Windows.Forms.TextBox();
			this.LaterButton = new System.Windows.Forms.Button();
			this.RegisterButton = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
			this.SuspendLayout();
			// 
			// picture
			// 
			this.picture.Location = new System.Drawing.Point(0, 0);
			this.picture.Name = "picture";
			this.picture.Size = new System.Drawing.Size(160, 290);
			this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picture.TabIndex = 1;
			this.picture.TabStop = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(171, 51);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(57, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Serial Key ";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(171, 102);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(75, 13);
			this.label4.TabIndex = 5;
			this.label4.Text = "Activation Key";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// AuthNameTextBox
			// 
			this.AuthNameTextBox.Location = new System.Drawing.Point(171, 71);
			this.AuthNameTextBox.Name = "AuthNameTextBox";
			this.AuthNameTextBox.ReadOnly = true;
			this.AuthNameTextBox.Size = new System.Drawing.Size(301, 20);
			this.AuthNameTextBox.TabIndex = 7;
			// 
			// KeyTextBox
			// 
			this.KeyTextBox.Location = new System.Drawing.Point(171, 122);
			this.KeyTextBox.Multiline = true;
			this.KeyTextBox.Name = "KeyTextBox";
			this.KeyTextBox.Size = new System.Drawing.Size(301, 100);
			this.KeyTextBox.TabIndex = 9;
			// 
			// LaterButton
			// 
			this.LaterButton.Location = new System.Drawing.Point(381, 254);
			this.LaterButton.Name = "LaterButton";
			this.LaterButton.Size = new System.Drawing.Size(82, 25);
			this.LaterButton.TabIndex = 10;
			this.LaterButton.Text = "Cancel";
			this.LaterButton.UseVisualStyleBackColor = true;
			this.LaterButton.Click += new System.EventHandler(this.LaterButton_Click);
			// 
			// RegisterButton
			// 
			this.RegisterButton.Location = new System.Drawing.Point(284, 254);
			this.RegisterButton.Name = "RegisterButton";
			this.RegisterButton.Size = new System.Drawing.Size(82, 25);
			this.RegisterButton.TabIndex = 11;
			this.RegisterButton.Text = "OK";
			this.RegisterButton.UseVisualStyleBackColor = true;
			this.RegisterButton.Click += new System.EventHandler(this.RegisterButton_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(171, 14);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(254, 13);
			this.label5.TabIndex = 12;
			this.label5.Text = "For registration questions or problems please contact";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(171, 30);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(116, 13);
			this.label6.TabIndex = 13;
			this.label6.Text = "Zenvador Corporation at";
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Location = new System.Drawing.Point(288, 30);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(172, 13);
			this.linkLabel1.TabIndex = 14;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "http://www.forensics-vendor.example";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// RegistrationForm
			// 
			this.AcceptButton = this.RegisterButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(480, 287);
			this.ControlBox = false;
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.RegisterButton);
			this.Controls.Add(this.LaterButton);
			this.Controls.Add(this.KeyTextBox);
			this.Controls.Add(this.AuthNameTextBox);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.picture);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegistrationForm";
			this.ShowIcon = false;
			this.Text = "Registration P2 eXplorer";
			((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Hiding instead of closing keeps the form and its contents for the next time it is shown.
		/// </summary>
		private void LaterButton_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}

		/// <summary>
		/// The form hides after OnRegister whatever the outcome, including after the empty-key or
		/// invalid-key message.
		/// </summary>
		private void RegisterButton_Click(object sender, System.EventArgs e)
		{
			OnRegister();
			this.Hide();
		}

		void RegisterSuccess()
		{
			AuthNameTextBox.ReadOnly = true;
			KeyTextBox.ReadOnly = true;
			RegisterButton.Enabled = false;
			RegisterButton.Hide();
			LaterButton.Text = "OK";
		}

		void OnRegister()
		{
			if (KeyTextBox.Text == "")
			{
				MessageBox.Show(this, LicenseLoader.Common.ResourceManager.GetMessage("RegistartionForm.Register.Error.EmptyKey"), "Warning",
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The key box is read-only in registered mode and after a successful registration, so
			// this blocks a second attempt.
			if (KeyTextBox.ReadOnly)
			{
				MessageBox.Show(this, LicenseLoader.Common.ResourceManager.GetMessage("RegistartionForm.Register.Error.ReadOnly"), "Warning",
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			KeyLicenseInfo info = new KeyLicenseInfo(AuthNameTextBox.Text, KeyTextBox.Text, false);
			if (Loader.CheckKeyLicense(info))
			{
				Loader.InstallKeyLicense(info);
				// InstallKeyLicense was called before this line, so it received IsRegistered
				// false; only the copy stored below carries true.
				info.IsRegistered = true;
				MessageBox.Show(LicenseLoader.Common.ResourceManager.GetMessage("RegistartionForm.Register.Success"), "Message",
								MessageBoxButtons.OK, MessageBoxIcon.Information);
				// This stores a copy of the struct, so later changes to info do not reach
				// KeyLicenseManager.
				KeyLicenseManager.KeyLicenseInfo = info;
				AuthNameTextBox.ReadOnly = true;
				KeyTextBox.ReadOnly = true;
				RegisterSuccess();
				Hide();
			}
			else
			{
				MessageBox.Show(LicenseLoader.Common.ResourceManager.GetMessage("RegistartionForm.Message.License.InvalidKey"), "Error",
								MessageBoxButtons.OK, MessageBoxIcon.Stop);
				isRegistered = false;
			}
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The call is posted so the link opens after the click event returns; Process.Start
			// hands the label text to the shell.
			this.BeginInvoke(new ThreadStart(OpenLink));
		}

		void OpenLink()
		{
			// Any failure to open the link is ignored.
			try
			{
				Process.Start(linkLabel1.Text);
			}
			catch { }
		}
	}
}
