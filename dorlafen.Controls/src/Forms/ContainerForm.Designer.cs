namespace dorlafen.Controls.Forms {
   partial class ContainerForm {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing) {
         if(disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
         this.mainMenu = new System.Windows.Forms.MenuStrip();
         this.toolStripTopPanel = new System.Windows.Forms.ToolStripPanel();
         this.toolStripBottomPanel = new System.Windows.Forms.ToolStripPanel();
         this.toolStripLeftPanel = new System.Windows.Forms.ToolStripPanel();
         this.panelBanner = new System.Windows.Forms.Panel();
         this.toolStripRightPanel = new System.Windows.Forms.ToolStripPanel();
         this.panelDock = new WeifenLuo.WinFormsUI.Docking.DockPanel();
         this.statusStrip = new dorlafen.Controls.Controls.StatusProgressBar();
         this.SuspendLayout();
         // 
         // mainMenu
         // 
         this.mainMenu.Location = new System.Drawing.Point(0, 0);
         this.mainMenu.Name = "mainMenu";
         this.mainMenu.Size = new System.Drawing.Size(292, 24);
         this.mainMenu.TabIndex = 5;
         this.mainMenu.Text = "mainMenu";
         // 
         // toolStripTopPanel
         // 
         this.toolStripTopPanel.Dock = System.Windows.Forms.DockStyle.Top;
         this.toolStripTopPanel.Location = new System.Drawing.Point(0, 0);
         this.toolStripTopPanel.Name = "toolStripTopPanel";
         this.toolStripTopPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
         this.toolStripTopPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
         this.toolStripTopPanel.Size = new System.Drawing.Size(878, 0);
         // 
         // toolStripBottomPanel
         // 
         this.toolStripBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.toolStripBottomPanel.Location = new System.Drawing.Point(0, 531);
         this.toolStripBottomPanel.Name = "toolStripBottomPanel";
         this.toolStripBottomPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
         this.toolStripBottomPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
         this.toolStripBottomPanel.Size = new System.Drawing.Size(878, 0);
         // 
         // toolStripLeftPanel
         // 
         this.toolStripLeftPanel.Dock = System.Windows.Forms.DockStyle.Left;
         this.toolStripLeftPanel.Location = new System.Drawing.Point(0, 0);
         this.toolStripLeftPanel.Name = "toolStripLeftPanel";
         this.toolStripLeftPanel.Orientation = System.Windows.Forms.Orientation.Vertical;
         this.toolStripLeftPanel.RowMargin = new System.Windows.Forms.Padding(0, 3, 0, 0);
         this.toolStripLeftPanel.Size = new System.Drawing.Size(0, 531);
         // 
         // toolStripRightPanel
         // 
         this.toolStripRightPanel.Dock = System.Windows.Forms.DockStyle.Right;
         this.toolStripRightPanel.Location = new System.Drawing.Point(878, 0);
         this.toolStripRightPanel.Name = "toolStripRightPanel";
         this.toolStripRightPanel.Orientation = System.Windows.Forms.Orientation.Vertical;
         this.toolStripRightPanel.RowMargin = new System.Windows.Forms.Padding(0, 3, 0, 0);
         this.toolStripRightPanel.Size = new System.Drawing.Size(0, 531);
         // 
         // panelDock
         // 
         this.panelDock.ActiveAutoHideContent = null;
         this.panelDock.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelDock.Location = new System.Drawing.Point(0, 0);
         this.panelDock.Name = "panelDock";
         this.panelDock.Theme = new Stubs.DefaultDockTheme();
         this.panelDock.Size = new System.Drawing.Size(878, 531);
         this.panelDock.TabIndex = 4;
         // 
         // panelBanner
         // 
         this.panelBanner.Dock = System.Windows.Forms.DockStyle.Right;
         this.panelBanner.Location = new System.Drawing.Point(0, 1);
         this.panelBanner.Name = "panelBanner";
         this.panelBanner.Size = new System.Drawing.Size(0, 0);
         this.panelBanner.TabIndex = 5;
         // 
         // statusStrip
         // 
         this.statusStrip.Location = new System.Drawing.Point(0, 0);
         this.statusStrip.Maximum = 100;
         this.statusStrip.Minimum = 0;
         this.statusStrip.Name = "statusStrip";
         this.statusStrip.Size = new System.Drawing.Size(871, 28);
         this.statusStrip.StatusText = "For Help, press F1";
         this.statusStrip.TabIndex = 0;
         // 
         // ContainerForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(878, 531);
         this.Controls.Add(this.panelDock);
         this.Controls.Add(this.panelBanner);
         this.Controls.Add(this.toolStripRightPanel);
         this.Controls.Add(this.toolStripLeftPanel);
         this.Controls.Add(this.toolStripBottomPanel);
         this.Controls.Add(this.toolStripTopPanel);
         this.Name = "ContainerForm";
         this.Text = "ContentForm";
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private System.Windows.Forms.ToolStripPanel toolStripTopPanel;
      private System.Windows.Forms.ToolStripPanel toolStripBottomPanel;
      private System.Windows.Forms.ToolStripPanel toolStripLeftPanel;
      private System.Windows.Forms.ToolStripPanel toolStripRightPanel;
      private WeifenLuo.WinFormsUI.Docking.DockPanel panelDock;
      private System.Windows.Forms.Panel panelBanner;
      private System.Windows.Forms.MenuStrip mainMenu;
   }
}
