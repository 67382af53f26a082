/*
 * Fills two list views once, on Load: the whole log is pulled from the storage manager into
 * memory, split into records, parsed by LogNodeParserManager and wrapped in view items. Nothing
 * refreshes the lists later, so new records appear only when the form is opened again.
 */
using System;
using System.Text;
using System.Windows.Forms;
using dorlafen.Controls.Utils;

namespace mm.GUI
{
	/// <summary>
	/// Log viewer of a mounted storage: every log record is listed on the Log page (LogViewItem),
	/// file records also on the Files page (FileViewItem). The columns follow the items' sub-items.
	/// </summary>
	public class StorageLogForm : dorlafen.Controls.Controls.ClosedFrom
	{
		// ReadLog takes an int size while the log size is 64-bit, so the log is read in blocks.
		const int READ_BLOCK = 64 * 1024;

		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabLog;
		private System.Windows.Forms.TabPage tabFiles;
		private System.Windows.Forms.ListView listLog;
		private System.Windows.Forms.ListView listFiles;

		private string _mountPoint;
		private IForensicStorageManager _forensicStorageManager;

		public StorageLogForm(string mountPoint, IForensicStorageManager forensicStorageManager, string appIcon)
		{
			_mountPoint = mountPoint;
			_forensicStorageManager = forensicStorageManager;

			InitializeComponent();
			this.Icon = dorlafen.Controls.Common.ControlManager.IconsKeeper.GetIcon(appIcon);
			this.Load += new SafeEventHandler(StorageLogForm_Load);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.panelBottom = new System.Windows.Forms.Panel();
			this.btClose = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabLog = new System.Windows.Forms.TabPage();
			this.tabFiles = new System.Windows.Forms.TabPage();
			this.listLog = new System.Windows.Forms.ListView();
			this.listFiles = new System.Windows.Forms.ListView();
			this.panelBottom.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabLog.SuspendLayout();
			this.tabFiles.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.btClose);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 406);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(712, 40);
			this.panelBottom.TabIndex = 1;
			// 
			// btClose
			// 
			this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btClose.Location = new System.Drawing.Point(628, 9);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(75, 23);
			this.btClose.TabIndex = 0;
			this.btClose.Text = "Close";
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabLog);
			this.tabControl.Controls.Add(this.tabFiles);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(712, 406);
			this.tabControl.TabIndex = 0;
			// 
			// tabLog
			// 
			this.tabLog.Controls.Add(this.listLog);
			this.tabLog.Name = "tabLog";
			this.tabLog.Text = "Log";
			// 
			// tabFiles
			// 
			this.tabFiles.Controls.Add(this.listFiles);
			this.tabFiles.Name = "tabFiles";
			this.tabFiles.Text = "Files";
			// 
			// listLog
			// 
			this.listLog.Columns.Add("Date", 140);
			this.listLog.Columns.Add("Message", 540);
			this.listLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listLog.FullRowSelect = true;
			this.listLog.HideSelection = false;
			this.listLog.Name = "listLog";
			this.listLog.TabIndex = 0;
			this.listLog.View = System.Windows.Forms.View.Details;
			// 
			// listFiles
			// 
			this.listFiles.Columns.Add("Date", 140);
			this.listFiles.Columns.Add("File Name", 200);
			this.listFiles.Columns.Add("Source", 160);
			this.listFiles.Columns.Add("MD5", 220);
			this.listFiles.Columns.Add("SHA1", 280);
			this.listFiles.Columns.Add("File Size", 80);
			this.listFiles.Columns.Add("Create Time", 140);
			this.listFiles.Columns.Add("Last Access Time", 140);
			this.listFiles.Columns.Add("Last Modify Time", 140);
			this.listFiles.Columns.Add("Attributes", 80);
			this.listFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listFiles.FullRowSelect = true;
			this.listFiles.HideSelection = false;
			this.listFiles.Name = "listFiles";
			this.listFiles.TabIndex = 0;
			this.listFiles.View = System.Windows.Forms.View.Details;
			// 
			// StorageLogForm
			// 
			this.AcceptButton = this.btClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btClose;
			this.ClientSize = new System.Drawing.Size(712, 446);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.panelBottom);
			this.MinimizeBox = false;
			this.Name = "StorageLogForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Storage Log";
			this.panelBottom.ResumeLayout(false);
			this.tabLog.ResumeLayout(false);
			this.tabFiles.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reads the whole log of the mount point, then lists it one record per line.
		/// </summary>
		private void StorageLogForm_Load(object sender, EventArgs e)
		{
			long size = _forensicStorageManager.LogSize(_mountPoint);
			StringBuilder log = new StringBuilder();
			// For a size of 150000, reads start at 0, 65536 and 131072 with lengths 65536, 65536
			// and 18928; the int cast cannot overflow because Math.Min never exceeds READ_BLOCK.
			for (long position = 0; position < size; position += READ_BLOCK)
			{
				log.Append(_forensicStorageManager.ReadLog(_mountPoint, position, (int)Math.Min(READ_BLOCK, size - position)));
			}

			listLog.BeginUpdate();
			listFiles.BeginUpdate();
			try
			{
				// Splitting only after all blocks are joined keeps a record that straddles a block
				// edge whole, and splitting on both \r and \n with RemoveEmptyEntries makes a CRLF
				// pair a single break.
				foreach (string line in log.ToString().Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (line.Trim().Length == 0)
						continue;

					LogNode node = LogNodeParserManager.ParseNode(line);
					listLog.Items.Add(new LogViewItem(node));
					if (node.IsFile)
						listFiles.Items.Add(new FileViewItem(node));
				}
			}
			finally
			{
				// Ended in finally so a parse exception still leaves both lists repainting.
				listFiles.EndUpdate();
				listLog.EndUpdate();
			}
		}
	}
}
