/*
 * A dialog gathers a storage path, a password with its confirmation and a size in megabytes, then
 * passes them, with the disk given at construction, to the manager's Create behind a wait form.
 * Every edit in the four text boxes re-evaluates whether OK is enabled. The OK handler runs its
 * checks in order: UNC path, password mismatch, short password, then free space. Any failed check
 * shows a message and leaves the dialog open. Browse fills the path from a save-file dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using dorlafen.Controls;
using dorlafen.Controls.Controls;
using dorlafen.Controls.Common;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Utils;
using System.IO;

namespace mm.GUI
{
    public delegate bool CanUseWritableModeDelegate();

    public enum DiskType{ Logical, Physical, None};
    public delegate void FoundLogicalDriveDelegate(string name, string desc);

    public class CreateForensicStorageForm : ClosedFrom
    {
        GroupBox groupBox3;
        Button btCancel;
        Button btOK;
        Label lb_path;
        Button bt_Browse;
        TextBox text_path;
        TextBox textOldPassword;
        Label label1;
        /// <summary>
        /// The disk identifier supplied by the caller; it is forwarded unchanged as an argument to
        /// Create.
        /// </summary>
        string disk;
        Label label2;
        TextBox textBox_confirm;
        Label label_storage_size;
        TextBox text_storage_size;
        SaveFileDialog saveFileDialog;
        /// <summary>
        /// Performs the actual storage creation when OK passes all checks.
        /// </summary>
        IForensicStorageManager mountManger;
        string _appIconName;

        /// <summary>
        /// The OK button starts disabled and is re-evaluated whenever any of the four edit boxes
        /// changes.
        /// </summary>
        public CreateForensicStorageForm(string disk, IForensicStorageManager mountManger, string appIconName)
        {
            _appIconName = appIconName;
            this.mountManger = mountManger;
            InitializeComponent();
            this.disk = disk;
            // The same icon name is later given to the wait form shown during creation.
            Icon = ControlManager.IconsKeeper.GetIcon(appIconName);
            btOK.Enabled = false;
            text_path.TextChanged+=new EventHandler(editbox_TextChanged);
            // The default size of 100 is set in InitializeComponent before these subscriptions
            // exist, so it raises no handler. OK therefore stays disabled until the user edits one
            // of the boxes.
            text_storage_size.TextChanged+=new EventHandler(editbox_TextChanged);
            textOldPassword.TextChanged+=new EventHandler(editbox_TextChanged);
            textBox_confirm.TextChanged+=new EventHandler(editbox_TextChanged);
        }

        private void InitializeComponent()
        {
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.lb_path = new System.Windows.Forms.Label();
            this.bt_Browse = new System.Windows.Forms.Button();
            this.text_path = new System.Windows.Forms.TextBox();
            this.textOldPassword = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_confirm = new TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label_storage_size = new System.Windows.Forms.Label();
            this.text_storage_size = new TextBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Location = new System.Drawing.Point(8, 144);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(496, 8);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(432, 160);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 6;
            this.btCancel.Text = "Cancel";
            this.btCancel.Click += new SafeEventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOK.Location = new System.Drawing.Point(336, 160);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 5;
            this.btOK.Text = "OK";
            this.btOK.Click += new SafeEventHandler(this.btOK_Click);
            // 
            // lb_path
            // 
            this.lb_path.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lb_path.Location = new System.Drawing.Point(16, 16);
            this.lb_path.Name = "lb_path";
            this.lb_path.Size = new System.Drawing.Size(120, 16);
            this.lb_path.TabIndex = 15;
            this.lb_path.Text = "Storage location:";
            // 
            // bt_Browse
            // 
            this.bt_Browse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bt_Browse.Location = new System.Drawing.Point(432, 16);
            this.bt_Browse.Name = "bt_Browse";
            this.bt_Browse.Size = new System.Drawing.Size(75, 23);
            this.bt_Browse.TabIndex = 14;
            this.bt_Browse.Text = "Browse...";
            this.bt_Browse.Click += new System.EventHandler(this.bt_Browse_Click);
            // 
            // text_path
            // 
            this.text_path.Location = new System.Drawing.Point(136, 16);
            this.text_path.Name = "text_path";
            this.text_path.Size = new System.Drawing.Size(288, 20);
            this.text_path.TabIndex = 13;
            // 
            // textOldPassword
            // 
            this.textOldPassword.Location = new System.Drawing.Point(136, 48);
            this.textOldPassword.Name = "textOldPassword";
            this.textOldPassword.PasswordChar = '*';
            this.textOldPassword.Size = new System.Drawing.Size(288, 20);
            this.textOldPassword.TabIndex = 16;
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Location = new System.Drawing.Point(14, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 16);
            this.label1.TabIndex = 17;
            this.label1.Text = " Password:";
            // 
            // textBox_confirm
            // 
            this.textBox_confirm.Location = new System.Drawing.Point(136, 80);
            this.textBox_confirm.Name = "textBox_confirm";
            this.textBox_confirm.PasswordChar = '*';
            this.textBox_confirm.Size = new System.Drawing.Size(288, 20);
            this.textBox_confirm.TabIndex = 18;
            // 
            // label2
            // 
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Location = new System.Drawing.Point(16, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 16);
            this.label2.TabIndex = 19;
            this.label2.Text = "Confirm password:";
            // 
            // label_storage_size
            // 
            this.label_storage_size.Location = new System.Drawing.Point(13, 112);
            this.label_storage_size.Name = "label_storage_size";
            this.label_storage_size.Size = new System.Drawing.Size(112, 16);
            this.label_storage_size.TabIndex = 20;
            this.label_storage_size.Text = "Storage size (in Mb):";
            // 
            // text_storage_size
            // 
            this.text_storage_size.Location = new System.Drawing.Point(136, 112);
            this.text_storage_size.MaxLength = 7;
            this.text_storage_size.Name = "text_storage_size";
            this.text_storage_size.Size = new System.Drawing.Size(288, 20);
            this.text_storage_size.TabIndex = 21;
            this.text_storage_size.Text = "100";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "Fabrikam Storage(*.p2s)|*.p2s";
            // 
            // CreateForensicStorageForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(514, 192);
            this.Controls.Add(this.text_storage_size);
            this.Controls.Add(this.textBox_confirm);
            this.Controls.Add(this.textOldPassword);
            this.Controls.Add(this.text_path);
            this.Controls.Add(this.label_storage_size);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.lb_path);
            this.Controls.Add(this.bt_Browse);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "CreateForensicStorageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create Fabrikam\'s Forensic Storage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void bt_Browse_Click(object sender, System.EventArgs e)
        {
            // The save dialog starts in the process's current directory each time it opens.
            saveFileDialog.InitialDirectory = System.IO.Directory.GetCurrentDirectory();
            if(saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Only a confirmed choice replaces the path; cancelling keeps whatever was typed.
                text_path.Text = saveFileDialog.FileName;
            }
        }

        private void btCancel_Click(object sender, System.EventArgs e)
        {
            // The Cancel button also carries DialogResult.Cancel, so a modal caller sees Cancel as
            // the result.
            Close();	
        }

        private void btOK_Click(object sender, System.EventArgs e)
        {
            // UNC paths are rejected; storage may only be created on a local disk.
            if (text_path.Text.StartsWith(@"\\"))
            {
                MessageBox.Show(this, "Forensic storage can be saved to local disk only",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The password and its confirmation must match exactly.
            if(textOldPassword.Text != textBox_confirm.Text)
            {
                MessageBox.Show(this, ControlManager.LanguageManager.GetMessage("PasswordNotConfirm"),
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;

            }


            // Passwords under 10 characters need explicit confirmation; No is the default button,
            // so pressing Enter cancels.
            if (textOldPassword.Text.Length < 10)
            {
                lock (this) {
                    if(DialogResult.No == MessageBox.Show(this, "Short passwords are easy to crack using brute force techniques!\n\nWe recommend choosing a password consisting of more than 10 characters.\n\nDo you want to use short password?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
                    return;
                }
            }

            // Built from the full path; DriveInfo uses its root to report free space on the target
            // volume.
            DriveInfo di = new DriveInfo(Path.GetFullPath(this.text_path.Text));

            // The size field is in megabytes; e.g. 100 becomes 100 * 1024 * 1024 = 104857600
            // bytes. The field is limited to 7 characters, so the product fits in a long.
            long storageSizeInBytes = long.Parse(this.text_storage_size.Text) * 1024 * 1024;

            // Checks free space up front so creation is not attempted on a volume that cannot hold
            // the file.
            if(storageSizeInBytes > di.TotalFreeSpace)
            {
                MessageBox.Show(this, "Unable to create the forensic storage of the required size. There is not enough free space on the disk.",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
    

            // Creation runs behind a wait form with the path, disk, password and byte size; the
            // dialog closes afterwards.
            WaitFormHelper.Wait(this, new dorlafen.Controls.Forms.DescriptionForm(_appIconName, "Creating..."),
                new ThreadFuncDelegate5<CreateForensicStorageForm, string, string, string, long>
                (mountManger.Create), this, this.text_path.Text, disk, this.textOldPassword.Text, storageSizeInBytes);

            // Runs once the wait helper returns, so the dialog stays open while creation is in
            // progress.
            this.Close();
        }

        /// <summary>
        /// OK is enabled only for a non-blank path and a positive size; any text that fails to
        /// parse disables it.
        /// </summary>
        void editbox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Trim makes an all-space path count as blank. For the size, "0" gives false, and
                // "abc" or an empty field makes long.Parse throw, which the catch below handles.
                btOK.Enabled = text_path.Text.Trim().Length != 0 && long.Parse(this.text_storage_size.Text) > 0;
            }
            catch
            {
                // Reached when the size text cannot be parsed, for example empty or non-numeric
                // input.
                btOK.Enabled = false;
            }
        }
    }
}
