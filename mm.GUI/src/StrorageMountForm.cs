/*
 * Dialog that collects a source file path, a password and a mount plugin, then passes them to the
 * mount manager's Mount call inside a wait form. The constructor reads the last image path from
 * the controller, and both Cancel and OK write the browsed path back, so the next Browse starts in
 * the same folder. On Load the manager reports each plugin it finds through a callback that fills
 * the combo. OK stays disabled while the path box is empty or blank. When the controller's
 * calculator is enabled, an MD5 step runs first and its result goes to Mount.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using static dorlafen.Controls.Common.ControlManager;
using dorlafen.Controls.Utils;
using dorlafen.Controls.Forms;
using dorlafen.Controls;

namespace mm.GUI
{
	/// <summary>
	/// Form for mount a file as storage (with optional password)
	/// </summary>
	public class StrorageMountForm : dorlafen.Controls.Controls.ClosedFrom
	{
		/// <summary>
		/// Combo entry pairing a plugin path with its description; ToString returns the
		/// description, so the combo shows the description while OK reads the path.
		/// </summary>
		class PluginInfo
		{
			public string _path;
			public string _desc;

			public PluginInfo(string path, string desc)
			{
				_path = path;
				_desc = desc;
			}

			public override string ToString()
			{
				return _desc;
			}
		}


		private System.Windows.Forms.GroupBox groupBox3;

		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Label lb_path;
		private System.Windows.Forms.Button bt_Browse;
		private System.Windows.Forms.TextBox text_path;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.TextBox textOldPassword;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Passed unchanged to Mount as its third argument.
		/// </summary>
		private string disk;
		private ComboBox combo_PluginsList;
		private Label label2;
		/// <summary>
		/// Folder memory for the Browse dialog, loaded from the controller and saved back on OK or
		/// Cancel; only a file picked through Browse updates it, not text typed into the path box.
		/// </summary>
		private string imagePath;
		private string _appIconName;
		private CheckBox checkBoxAutodetect;

		private IMountManager _mountManager;
		private MountControler _controler;


		



		/// <summary>
		/// InitializeComponent must run before any control is touched. Without a Full registration
		/// the auto-detect box is hidden and unchecked, and the combo is enabled directly because
		/// the CheckedChanged handler is not attached until later. The last call sets OK's first
		/// state from the path box.
		/// </summary>
		public StrorageMountForm(string disk, IMountManager mountManager, string appIconName, MountControler controler)
		{
			_controler = controler;
			_appIconName = appIconName;
			//
			// Required for Windows Form Designer support
			//
			_mountManager = mountManager;

			InitializeComponent();
			this.Icon = dorlafen.Controls.Common.ControlManager.IconsKeeper.GetIcon(appIconName);

			text_path.TextChanged += new EventHandler(text_path_TextChanged);
			
			this.disk = disk;
			imagePath = _controler.ImagePath;

			if (_mountManager.RegisterType != RegisterType.Full)
			{ // only user plugins are allowed
				checkBoxAutodetect.Visible = false;
				combo_PluginsList.Enabled = true;
				checkBoxAutodetect.Checked = false;
			}
			btOK.Enabled = false;
			text_path.TextChanged += new SafeEventHandler(editbox_TextChanged);
			textOldPassword.TextChanged += new SafeEventHandler(editbox_TextChanged);
			this.Load += new SafeEventHandler(StrorageMountForm_Load);
			checkBoxAutodetect.CheckedChanged += new EventHandler(checkBoxAutodetect_CheckedChanged);
			text_path_TextChanged(this, new EventArgs());

		}

		/// <summary>
		/// A path of only spaces, e.g. "   ", has length 0 after Trim, so OK stays off.
		/// </summary>
		void text_path_TextChanged(object sender, EventArgs e)
		{
			btOK.Enabled = text_path.Text.Trim().Length != 0;
		}


		/// <summary>
		/// Prefills the path box, then re-evaluates OK for the new text.
		/// </summary>
		public StrorageMountForm(string disk, IMountManager mountManager, string appIconName, MountControler controler, string imagePath)
			: this(disk, mountManager, appIconName, controler)
		{
			text_path.Text = imagePath;
			text_path_TextChanged(this, new EventArgs());
		}

		private void checkBoxAutodetect_CheckedChanged(object sender, EventArgs e)
		{
			combo_PluginsList.Enabled = !checkBoxAutodetect.Checked;
		}


		/// <summary>
		/// Runs once per plugin reported by QueryPlugins; resetting SelectedIndex to 0 each time
		/// keeps the first plugin selected once any plugin has been reported.
		/// </summary>
		private void InternalPluginFoundFunc(string path, string desc)
		{
			combo_PluginsList.Items.Add(new PluginInfo(path, desc));
			combo_PluginsList.SelectedIndex = 0;
		}

		/// <summary>
		/// Re-reads the remembered path and asks the manager to look for plugins under the
		/// application startup folder.
		/// </summary>
		private void StrorageMountForm_Load(object sender, EventArgs e)
		{
			imagePath = _controler.ImagePath;
			_mountManager.QueryPlugins(Application.StartupPath, new InternalPluginFoundDelegate(InternalPluginFoundFunc));
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.btCancel = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.lb_path = new System.Windows.Forms.Label();
			this.bt_Browse = new System.Windows.Forms.Button();
			this.text_path = new System.Windows.Forms.TextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.textOldPassword = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.combo_PluginsList = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.checkBoxAutodetect = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Location = new System.Drawing.Point(8, 107);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(496, 8);
			this.groupBox3.TabIndex = 9;
			this.groupBox3.TabStop = false;
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(432, 131);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 5;
			this.btCancel.Text = "Cancel";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(336, 131);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 4;
			this.btOK.Text = "OK";
			this.btOK.Click += new SafeEventHandler(this.btOK_Click);
			// 
			// lb_path
			// 
			this.lb_path.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lb_path.Location = new System.Drawing.Point(14, 18);
			this.lb_path.Name = "lb_path";
			this.lb_path.Size = new System.Drawing.Size(120, 16);
			this.lb_path.TabIndex = 6;
			this.lb_path.Text = "Source file location:";
			// 
			// bt_Browse
			// 
			this.bt_Browse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bt_Browse.Location = new System.Drawing.Point(424, 11);
			this.bt_Browse.Name = "bt_Browse";
			this.bt_Browse.Size = new System.Drawing.Size(75, 23);
			this.bt_Browse.TabIndex = 1;
			this.bt_Browse.Text = "Browse...";
			this.bt_Browse.Click += new System.EventHandler(this.bt_Browse_Click);
			// 
			// text_path
			// 
			this.text_path.Location = new System.Drawing.Point(127, 14);
			this.text_path.Name = "text_path";
			this.text_path.Size = new System.Drawing.Size(288, 20);
			this.text_path.TabIndex = 0;
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "All Files(*.*)|*.*";
			// 
			// textOldPassword
			// 
			this.textOldPassword.Location = new System.Drawing.Point(127, 42);
			this.textOldPassword.Name = "textOldPassword";
			this.textOldPassword.PasswordChar = '*';
			this.textOldPassword.Size = new System.Drawing.Size(288, 20);
			this.textOldPassword.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(14, 46);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 16);
			this.label1.TabIndex = 8;
			this.label1.Text = "Password:";
			// 
			// combo_PluginsList
			// 
			this.combo_PluginsList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.combo_PluginsList.Enabled = false;
			this.combo_PluginsList.ItemHeight = 13;
			this.combo_PluginsList.Location = new System.Drawing.Point(127, 70);
			this.combo_PluginsList.Name = "combo_PluginsList";
			this.combo_PluginsList.Size = new System.Drawing.Size(288, 21);
			this.combo_PluginsList.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(14, 75);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(83, 16);
			this.label2.TabIndex = 7;
			this.label2.Text = "Source type:";
			// 
			// checkBoxAutodetect
			// 
			this.checkBoxAutodetect.AutoSize = true;
			this.checkBoxAutodetect.Checked = true;
			this.checkBoxAutodetect.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAutodetect.Location = new System.Drawing.Point(424, 74);
			this.checkBoxAutodetect.Name = "checkBoxAutodetect";
			this.checkBoxAutodetect.Size = new System.Drawing.Size(81, 17);
			this.checkBoxAutodetect.TabIndex = 10;
			this.checkBoxAutodetect.Text = "Auto detect";
			this.checkBoxAutodetect.UseVisualStyleBackColor = true;
			// 
			// StrorageMountForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(514, 160);
			this.Controls.Add(this.checkBoxAutodetect);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.combo_PluginsList);
			this.Controls.Add(this.textOldPassword);
			this.Controls.Add(this.text_path);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.lb_path);
			this.Controls.Add(this.bt_Browse);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "StrorageMountForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Storage Mount";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void bt_Browse_Click(object sender, System.EventArgs e)
		{
			
			// The start folder is the last chosen file's folder, or the current directory when none
			// has been chosen yet.
			if (imagePath.Length == 0)
			{
				openFileDialog.InitialDirectory = System.IO.Directory.GetCurrentDirectory();
			}
			else
			{
				openFileDialog.InitialDirectory = Path.GetDirectoryName(imagePath);
			}
			// Only a confirmed choice changes the path box and the remembered folder.
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				text_path.Text = openFileDialog.FileName;
				imagePath = openFileDialog.FileName;
			}
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{
			_controler.ImagePath = imagePath;
			Close();
		}


			
		/// <summary>
		/// Steps run in order: save the remembered path, stop with a warning if a manual plugin
		/// choice is missing, run the optional MD5 step, then mount under the wait form and close.
		/// </summary>
		private void btOK_Click(object sender, System.EventArgs e)
		{
			_controler.ImagePath = imagePath;

			// Without auto-detect the image is mounted with the chosen plugin, and none may be found.
			if (!checkBoxAutodetect.Checked && combo_PluginsList.SelectedItem == null)
			{
				MessageBox.Show(this, "No plugin is selected to mount the image with",
					"Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			
			
			Md5Calculator.ImageInfo md5info = null;

			if (_controler.m_CalculatorButtonAction.EnableCalculator)
			{
				// calculate     
				md5info = _controler.m_CalculatorButtonAction.m_Md5Calculator.StartWork(this.text_path.Text, this);
			}

			// Built from the executing assembly's location, not from Application.StartupPath as
			// the plugin query is.
			string pluginsFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\plugins\\";
			// With auto-detect on, an empty plugin path is passed; otherwise it is the selected
			// PluginInfo's path, which the check above ensures exists.
			WaitFormHelper.Wait<string, string, string, string, string, bool, Md5Calculator.ImageInfo>(
				this,
				new DescriptionForm(_appIconName, "Mounting..."),
				_mountManager.Mount,
				text_path.Text,
				textOldPassword.Text,
				disk,
				checkBoxAutodetect.Checked ? "" : (combo_PluginsList.SelectedItem as PluginInfo)._path,
				pluginsFolder,
				true,
				md5info);

			Close();
		}

		/// <summary>
		/// Also bound to the password box, so editing the password re-evaluates the path; Trim(' ')
		/// strips only spaces, unlike the handler above, and any exception leaves OK disabled.
		/// </summary>
		private void editbox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				btOK.Enabled = (text_path.Text != null) && (text_path.Text.Trim(' ').Length != 0);
			}
			catch
			{
				btOK.Enabled = false;
			}
		}


	}
}
