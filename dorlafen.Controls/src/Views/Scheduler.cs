/*
 * A user control that hosts one LightListView filling its whole area. It loads the view from a
 * list of CTaskInfo rows by collecting them into a ColumnAttributeUpdater and passing that to
 * OnFillList.
 */
using System.Collections.Generic;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Views;
using System.Drawing;
using dorlafen.Controls.ListView;


namespace dorlafen.Controls.Views
{
    public class Scheduler : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private LightListView list_view;

        public Scheduler()
        {
            // The list view is built here, before InitializeComponent, because that method sets
            // its dock, size and name and adds it to the control's Controls.
            this.list_view = new LightListView(new ActionListViewObserver());

            this.InitializeComponent();
        }
        Elegant.Grid.ColorCellStyle _colorCellStyle = new Elegant.Grid.ColorCellStyle();

        public void FillList(System.Collections.Generic.List<CTaskInfo> list) {

            // Input is disabled while rows are gathered and handed over. A null list still reaches
            // OnFillList as an empty updater.
            this.Enabled = false ;
            ColumnAttributeUpdater<CTaskInfo> celums = new ColumnAttributeUpdater<CTaskInfo>();
            if (list!=null)
            {
                foreach (CTaskInfo item in list)
                {
                    celums.Add(item);
                }                        
            }
            this.list_view.OnFillList(celums);
            this.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // list_view
            //
            this.list_view.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list_view.Location = new System.Drawing.Point(0, 0);
            this.list_view.Name = "list_view";
            this.list_view.Size = new System.Drawing.Size(822, 384);
            this.list_view.TabIndex = 0;
            //
            // Scheduler
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.list_view);
            this.Name = "Scheduler";
            this.Size = new System.Drawing.Size(822, 384);
            this.ResumeLayout(false);
        }
    }


}
