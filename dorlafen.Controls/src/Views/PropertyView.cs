namespace dorlafen.Controls.Views
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    /// <summary>
    /// This Control shows the PropertySheet of the parent form.
    /// </summary>
    public class PropertyView : LANNERIX.Framework.GUI.ViewContent
    {
        /// <summary>
        /// Exposed so the host can choose what the sheet shows. Toolbar and help pane are hidden in
        /// InitializeComponent.
        /// </summary>
        private PropertyGrid propertyGrid;
        public PropertyView()
        {
            InitializeComponent();
        }
        public PropertyGrid PropertyGrid
        {
            get
            {
                return propertyGrid;
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #region Windows Forms Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            //
            // propertyGrid
            //
            this.propertyGrid.CommandsVisibleIfAvailable = true;
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.HelpVisible = false;
            this.propertyGrid.LargeButtons = false;
            this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(292, 266);
            this.propertyGrid.TabIndex = 11;
            this.propertyGrid.Text = "propertyGrid";
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid.ViewForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(1)));
            //
            // PropertyView
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.propertyGrid);
            this.Name = "PropertyView";
            this.ResumeLayout(false);
        }
        #endregion
        private void PropertyView_Load(object sender, System.EventArgs e)
        {
        }
    }
}
