/*
 * A grid cell that paints its value as a filled colour block and edits it through a WeekImagePanel
 * popup. Starting an edit opens the panel just below the cell and registers it with InputSpy,
 * which routes global mouse and key input to it. Each colour change in the panel is validated as
 * cell editing, and closing the panel commits the edit. Ending the edit unhooks and closes the
 * panel and repaints the cell.
 */
using System;
using System.ComponentModel;
using Elegant.Grid;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Auxilary;
using Elegant.Auxilary.WindowsAPI;
using dorlafen.Controls.Actions;

namespace dorlafen.Controls.Views
{
    [
    ToolboxItem(false),
    DesignTimeVisible(false),
    Description("WeekImage"),
    AssociatedStyleType(typeof(WeekImageCellStyle)),
    ]
    public class WeekImageCell : Cell
    {
       

        /// <summary>
        /// The public constructor takes the column first and forwards to the protected one with the
        /// two arguments swapped.
        /// </summary>
        public WeekImageCell(Column column, GridControlBase gridControl)
            : this(gridControl, column) {
           
        }

        protected WeekImageCell(GridControlBase gridControl, Column column) : base(gridControl, column) { }

        new public DataValue DataValue {
            get {
                return (DataValue)base.DataValue;
            }
            set {
                base.DataValue = value;
            }
        }

        private WeekImagePanel _EditorPanel = null;

        protected override void OnRenderContent(Graphics graphics) {

            Rectangle rc = this.ContentRectangle;
     
            using (SolidBrush brush = new SolidBrush((Color)this.DataValue)) {

                graphics.FillRectangle(brush, rc);

            }
        }

        /// <summary>
        /// Returns a 0 by 0 size, so the cell reports no content size of its own.
        /// </summary>
        public override Size OnMeasureContent(Graphics g) {
            return new Size();
        }

        protected override void OnStartEdit() {
            // Grid updates are suspended while the popup is built and shown. They are resumed in
            // finally, so an exception cannot leave the grid in update mode.
            this.GridControl.BeginUpdate();

            try {
                MessageBox.Show("asdsadada");
                // The popup's top-left is the bottom-left corner of the cell's content, converted
                // to screen coordinates, so the popup opens right under the cell.
                this._EditorPanel = new WeekImagePanel(this.GridControl.PointToScreen(new Point(this.ContentRectangle.Left, this.ContentRectangle.Bottom)), (Color)this.DataValue, this.GridControl);
                InputSpy.RegisterListener(_EditorPanel);
                _EditorPanel.ColorChanged += new EventHandler(this.EditorPanel_ColorChanged);
                _EditorPanel.Closed += new EventHandler(this.EditorPanel_Closed);
                // The panel is shown without being activated, so it does not take activation from
                // the grid's window.
                User.ShowWindow(this._EditorPanel.Handle, ShowWindowCommand.ShowNormalNoActivate);

            } finally {
                this.GridControl.EndUpdate(false, false);
            }
        }

        protected override void OnEndEdit() {
            if (this._EditorPanel != null) {
                InputSpy.UnregisterListener(_EditorPanel);
                // Removing a handler with a freshly built delegate works because delegates compare
                // equal on target and method.
                _EditorPanel.ColorChanged -= new EventHandler(this.EditorPanel_ColorChanged);
                _EditorPanel.Closed -= new EventHandler(this.EditorPanel_Closed);
                this._EditorPanel.Close();
                this._EditorPanel = null;
                this.Invalidate();
            }
        }

        protected override void OnCommitEdit() {
            // Reads the colour from the open panel, so this must run while _EditorPanel is still
            // set, before OnEndEdit nulls it. A colour that fails validation is not committed.
            if (!this.ValidateData(this._EditorPanel.Color, DataValidationReason.UserInput))
                return;

            this.OnEditCommitted(this.DataValue.Clone(this._EditorPanel.Color));
        }

        protected override void OnKeyDown(object sender, KeyEventArgs e) {
            base.OnKeyDown(sender, e);
            if (this.Editing)
                return;

            if (e.KeyData == Keys.F4 && this.Focused)
                this.StartEdit();
        }

        private void EditorPanel_ColorChanged(object sender, EventArgs e) {
            this.ValidateData(this._EditorPanel.Color, DataValidationReason.CellEditing);
        }
        private void EditorPanel_Closed(object sender, EventArgs e) {
            this.CommitEdit(true);
        }
    }
}
