/*
 * Shows a modal dialog that lists the agents found by the remote mount manager and then the
 * logical or physical drives of the chosen agent. It mounts the chosen drive at the mount point
 * given by the caller. On load, hosts are queried behind a wait form, and each host found is added
 * to the agent combo box on the UI thread. Selecting an agent or switching the radio buttons
 * clears and re-reads the source list the same way, and selecting a source shows its description.
 * OK passes the agent id, drive name, mount point, physical flag and session callback to
 * MountRemote, then closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using static mm.GUI.MountControler;
using dorlafen.Controls.Common;
using dorlafen.Controls;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Utils;

namespace mm.GUI
{
    /// <summary>
    /// Dialog that lists agents, then their logical or physical drives, and mounts the chosen drive
    /// at the given mount point.
    /// </summary>
    public class DiscMountForm : System.Windows.Forms.Form
    { 
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbAgents;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ListBox cbSource;
        private System.Windows.Forms.GroupBox groupBox3;

        private System.Windows.Forms.TextBox textBox_DiskInfo;
        /// <summary>
        /// Mount point given by the caller. It is never shown or changed here, and only goes to
        /// MountRemote as the target.
        /// </summary>
        string _disk;
        
        private System.Windows.Forms.RadioButton rbPhysical;
        private System.Windows.Forms.RadioButton rbLogical;
        /// <summary>
        /// Supplies the host, drive and mount calls, and each call on it runs inside
        /// WaitFormHelper.Wait with a description form.
        /// </summary>
        IRemoteMountManager _mountManager;

        string _appIcon;

        public DiscMountForm(string disk, IRemoteMountManager mountManager, string appIcon)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            _disk = disk;
            _mountManager = mountManager;
            _appIcon = appIcon;

            // Icon and caption come from ControlManager, keyed by the icon name and a header key,
            // because InitializeComponent sets no form text.
            Icon = ControlManager.IconsKeeper.GetIcon(_appIcon);
            this.Text = ControlManager.LanguageManager.GetHeader("DiskMount.FormCaption");
            // Handlers are attached after InitializeComponent. Setting rbLogical.Checked there
            // therefore does not call ReadDisk before any agent is listed.
            cbSource.SelectedIndexChanged += new SafeEventHandler(new System.EventHandler(cbSource_SelectedIndexChanged));
            cbAgents.SelectedIndexChanged += new SafeEventHandler(new EventHandler(cbAgents_SelectedIndexChanged));
            rbLogical.CheckedChanged += new SafeEventHandler(new EventHandler(rbLogical_CheckedChanged));
            // Both radio buttons share one handler. A switch raises CheckedChanged on both
            // buttons, so the source list is read twice.
            rbPhysical.CheckedChanged += new SafeEventHandler(new EventHandler(rbLogical_CheckedChanged));
            this.Load += new SafeEventHandler(new System.EventHandler(this.DiscMountForm_Load));
        }

        void cbSource_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Clearing the list for another agent or mode leaves no item selected.
            textBox_DiskInfo.Text = cbSource.SelectedItem == null ? "" : (cbSource.SelectedItem as SourceInfo)._desc;
        }

        /// <summary>
        /// The sender is not inspected, because ReadDisk reads rbLogical.Checked itself to pick the
        /// mode.
        /// </summary>
        private void rbLogical_CheckedChanged(object sender, EventArgs e)
        {
            ReadDisk();
        }

        /// <summary>
        /// rbLogical starts checked, so the first drive read lists logical drives. btOK and
        /// btCancel carry DialogResult values and are the form's Accept and Cancel buttons, so
        /// Enter and Esc act on them.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbSource = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbAgents = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.textBox_DiskInfo = new System.Windows.Forms.TextBox();
            this.rbLogical = new System.Windows.Forms.RadioButton();
            this.rbPhysical = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbPhysical);
            this.groupBox1.Controls.Add(this.rbLogical);
            this.groupBox1.Controls.Add(this.cbSource);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cbAgents);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(7, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(281, 192);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select source";
            // 
            // cbSource
            // 
            this.cbSource.Location = new System.Drawing.Point(8, 88);
            this.cbSource.Name = "cbSource";
            this.cbSource.Size = new System.Drawing.Size(264, 95);
            this.cbSource.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 70);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 21);
            this.label2.TabIndex = 3;
            this.label2.Text = "Source:";
            // 
            // cbAgents
            // 
            this.cbAgents.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAgents.Location = new System.Drawing.Point(56, 15);
            this.cbAgents.Name = "cbAgents";
            this.cbAgents.Size = new System.Drawing.Size(216, 21);
            this.cbAgents.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Agent:";
            // 
            // btOK
            // 
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOK.Location = new System.Drawing.Point(392, 240);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "OK";
            this.btOK.Click += new SafeEventHandler(new System.EventHandler(this.btOK_Click));
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(480, 240);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Location = new System.Drawing.Point(8, 216);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(544, 8);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            // 
            // textBox_DiskInfo
            // 
            this.textBox_DiskInfo.Location = new System.Drawing.Point(304, 8);
            this.textBox_DiskInfo.Multiline = true;
            this.textBox_DiskInfo.Name = "textBox_DiskInfo";
            this.textBox_DiskInfo.ReadOnly = true;
            this.textBox_DiskInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_DiskInfo.Size = new System.Drawing.Size(248, 192);
            this.textBox_DiskInfo.TabIndex = 5;
            // 
            // rbLogical
            // 
            this.rbLogical.AutoSize = true;
            this.rbLogical.Checked = true;
            this.rbLogical.Location = new System.Drawing.Point(11, 50);
            this.rbLogical.Name = "rbLogical";
            this.rbLogical.Size = new System.Drawing.Size(59, 17);
            this.rbLogical.TabIndex = 6;
            this.rbLogical.TabStop = true;
            this.rbLogical.Text = "Logical";
            this.rbLogical.UseVisualStyleBackColor = true;
            // 
            // rbPhysical
            // 
            this.rbPhysical.AutoSize = true;
            this.rbPhysical.Location = new System.Drawing.Point(155, 50);
            this.rbPhysical.Name = "rbPhysical";
            this.rbPhysical.Size = new System.Drawing.Size(64, 17);
            this.rbPhysical.TabIndex = 7;
            this.rbPhysical.Text = "Physical";
            this.rbPhysical.UseVisualStyleBackColor = true;
            // 
            // DiscMountForm
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(562, 272);
            this.Controls.Add(this.textBox_DiskInfo);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DiscMountForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The agent list is rebuilt on every load.
        /// </summary>
        private void DiscMountForm_Load(object sender, System.EventArgs e)
        {
            cbAgents.Items.Clear();

            // The selection step below runs only after Wait returns. With no host found the combo
            // box stays empty, nothing is selected and no drive read happens.
            WaitFormHelper.Wait(this, new DescriptionForm(_appIcon, "Read host..."),
               new dorlafen.Controls.Utils.ThreadFuncDelegate1<HostFoundDelegate>(_mountManager.QueryHost),
                new HostFoundDelegate(HostFoundDelegateFunc));

            // Selecting the first agent raises SelectedIndexChanged, which reads that agent's
            // drives.
            if (cbAgents.Items.Count != 0)
                cbAgents.SelectedItem = cbAgents.Items[0];
        }

        /// <summary>
        /// Called back while hosts are being found. Invoke makes the UI thread add the item,
        /// because WinForms controls must be changed on their own thread.
        /// </summary>
        void HostFoundDelegateFunc(string name, int id, GetSessionIdDelegate sessionCallback)
        {
            // Control.Invoke is synchronous, so the thread reporting hosts waits until each one is
            // in the list.
            Invoke(new HostFoundDelegate(HostFoundDelegateFuncInv), new object[] { name, id, sessionCallback });
        }

        void HostFoundDelegateFuncInv(string name, int id, GetSessionIdDelegate sessionCallback)
        {
            // The combo box shows the name. It keeps the id for the drive query and the mount, and
            // the session callback for the mount.
            cbAgents.Items.Add(new HostInfo(name, id, sessionCallback));
        }

        /// <summary>
        /// Every agent change reloads the drive list.
        /// </summary>
        void cbAgents_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReadDisk();
        }
        // get all disk image
        void ReadDisk()
        {
            // Cleared first so that drives from another agent or mode do not mix in.
            cbSource.Items.Clear();
            // With no agent the source list stays empty, so OK shows its warning instead of
            // mounting.
            if (cbAgents.SelectedItem == null)
                return;

            if (rbLogical.Checked)
            {
                // The selected agent's id chooses whose drives are read, and each drive found
                // comes back through FoundLogicalDriveDelegateFunc.
                WaitFormHelper.Wait(this, new DescriptionForm(_appIcon, "Read source..."),
                    new dorlafen.Controls.Utils.ThreadFuncDelegate2<int, FoundLogicalDriveDelegate>(_mountManager.QueryLogicalDrive), (cbAgents.SelectedItem as HostInfo)._id, new FoundLogicalDriveDelegate(FoundLogicalDriveDelegateFunc));
            }
            else
            {
                // Physical drives reuse the logical-drive callback, because both report a name and
                // a description.
                WaitFormHelper.Wait(this, new DescriptionForm(_appIcon, "Read source..."),
                    new dorlafen.Controls.Utils.ThreadFuncDelegate2<int, FoundPhysicalDriveDelegate>(_mountManager.QueryPhysicalDrive), (cbAgents.SelectedItem as HostInfo)._id, new FoundPhysicalDriveDelegate(FoundLogicalDriveDelegateFunc));
            }

            // Preselecting the first drive fills the description box through
            // cbSource_SelectedIndexChanged.
            if (cbSource.Items.Count != 0)
                cbSource.SelectedItem = cbSource.Items[0];
        }

        void FoundLogicalDriveDelegateFunc(string name, string desc)
        {
            // The drive is added on the UI thread while the querying thread waits. Both the
            // logical and physical queries end here.
            Invoke(new FoundPhysicalDriveDelegate(FoundLogicalDriveDelegateFuncInv), new object[] { name, desc });
        }

        /// <summary>
        /// ToString of SourceInfo is the name shown in the list. The description appears in the
        /// side text box.
        /// </summary>
        void FoundLogicalDriveDelegateFuncInv(string name, string desc)
        {
            cbSource.Items.Add(new SourceInfo(name, desc));
        }

        private void btOK_Click(object sender, System.EventArgs e)
        {
            // With no agent or drive listed there is nothing to mount, so OK does not end the dialog
            // with OK (Mono still closes it, with Cancel).
            if (cbSource.SelectedItem == null)
            {
                MessageBox.Show(this, "No source is selected to mount", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DialogResult = DialogResult.None;
                return;
            }
            // Mounts the selected drive of the selected agent at _disk. It also passes the
            // physical flag and that agent's session callback.
            WaitFormHelper.Wait(this, new DescriptionForm(_appIcon, "Mount Disk..."),
          new dorlafen.Controls.Utils.ThreadFuncDelegate5<int, string, string, bool, GetSessionIdDelegate>(_mountManager.MountRemote), (cbAgents.SelectedItem as HostInfo)._id, (cbSource.SelectedItem as SourceInfo)._name, _disk, rbPhysical.Checked, (cbAgents.SelectedItem as HostInfo)._sessionCallback);
            
            // The form closes after the mount call. btOK also carries DialogResult.OK.
            Close();
        }

        private void btCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// ToString supplies the text shown in the agent combo box.
        /// </summary>
        private class HostInfo
        {
            public string _name;
            public int _id;
            /// <summary>
            /// Passed unchanged to MountRemote together with this agent's selected drive.
            /// </summary>
            public GetSessionIdDelegate _sessionCallback;

            public override string ToString()
            {
                return _name;
            }

            public HostInfo(string name, int id, GetSessionIdDelegate sessionCallback)
            {
                _sessionCallback = sessionCallback;
                _name = name;
                _id = id;
            }
        }

        /// <summary>
        /// One drive entry. The list shows _name, and MountRemote receives _name as the drive to
        /// mount.
        /// </summary>
        private class SourceInfo
        {
            public string _name;
            /// <summary>
            /// Shown in textBox_DiskInfo when this entry is selected. A null value leaves the box
            /// empty.
            /// </summary>
            public string _desc;

            public override string ToString()
            {
                return _name;
            }

            public SourceInfo(string name, string desc)
            {
                _name = name;
                _desc = desc;
            }
        }
    }
}
