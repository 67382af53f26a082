/*
 * A popup colour picker. It paints 40 palette swatches in five rows of eight, with a "More
 * Colors..." button below them, and tracks a highlighted target from mouse moves or arrow keys. A
 * click, Enter or Space applies that target to Color and closes the panel. Setting Color raises
 * ColorChanged only when the value differs. The owning cell feeds it global mouse and key input
 * through the IInputSpyListener methods, and while the colour dialog is open these methods and the
 * lost-focus close stand aside.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Auxilary;
using Elegant.Grid;

namespace dorlafen.Controls.Views
{
    internal class WeekImagePanel : Form, IInputSpyListener
    {       

        #region define

		/// <summary>
		/// Palette order equals draw order: entry i sits at column i % 8 and row i / 8, so index 10
		/// is drawn at row 1, column 2, at x = 6 + 2*18 = 42 and y = 5 + 18 = 23.
		/// </summary>
		static Color[] _Colors = new Color[] {    
			Color.FromArgb(0, 0, 0),
			Color.FromArgb(153, 51, 0),
			Color.FromArgb(51, 51, 0),
			Color.FromArgb(0, 51, 0),
			Color.FromArgb(0, 51, 102),
			Color.FromArgb(0, 0, 128),
			Color.FromArgb(51, 51, 153),
			Color.FromArgb(51, 51, 51),
			Color.FromArgb(128, 0, 0),
			Color.FromArgb(255, 102, 0),
			Color.FromArgb(128, 128, 0),
			Color.FromArgb(0, 128, 0),
			Color.FromArgb(0, 128, 128),
			Color.FromArgb(0, 0, 255),
			Color.FromArgb(102, 102, 153),
			Color.FromArgb(128, 128, 128),
			Color.FromArgb(255, 0, 0),
			Color.FromArgb(255, 153, 0),
			Color.FromArgb(153, 204, 0),
			Color.FromArgb(51, 153, 102),
			Color.FromArgb(51, 204, 204),
			Color.FromArgb(51, 102, 255),
			Color.FromArgb(128, 0, 128),
			Color.FromArgb(153, 153, 153),
			Color.FromArgb(255, 0, 255),
			Color.FromArgb(255, 204, 0),
			Color.FromArgb(255, 255, 0),
			Color.FromArgb(0, 255, 0),
			Color.FromArgb(0, 255, 255), 
			Color.FromArgb(0, 204, 255),
			Color.FromArgb(153, 51, 102),
			Color.FromArgb(192, 192, 192), 
			Color.FromArgb(255, 153, 204),
			Color.FromArgb(255, 204, 153),
			Color.FromArgb(255, 255, 153),
			Color.FromArgb(204, 255, 204),
			Color.FromArgb(204, 255, 255),
			Color.FromArgb(153, 204, 255),
			Color.FromArgb(204, 153, 255),
			Color.FromArgb(255, 255, 255),
		};

        /// <summary>
        /// The constructor writes this backing field directly, so the initial colour raises no
        /// ColorChanged.
        /// </summary>
        private Color _Color = Color.FromArgb(0, 51, 0);
        public Color Color {
            get { return _Color; }
            set {
                // Assigning the same colour again is ignored and raises no event.
                if (_Color == value)
                    return;
                _Color = value;
                this.OnColorChanged();

            }
        }

        public event EventHandler ColorChanged;

        protected virtual void OnColorChanged() {
            if (this.ColorChanged != null)
                this.ColorChanged(this, EventArgs.Empty);
        }

        #endregion 

        #region private members

        private GridControlBase _GridControl = null;
        /// <summary>
        /// Highlighted target that OnClick acts on: -1 means none, 0..39 a swatch, 100 the
        /// transparent choice and 101 the More Colors button.
        /// </summary>
        private int _ColorIndex = -1;
        /// <summary>
        /// Keyboard position in 0..47, where 40..47 all stand for the button. -50 means not yet
        /// set, and OnPaint seeds it with the swatch that matches the current colour.
        /// </summary>
        private int _KeyboardIndex = -50;
        /// <summary>
        /// True only while the modal ColorDialog is open. Lost focus then does not close the panel,
        /// and the input-spy handlers return false without acting.
        /// </summary>
        private bool _ShowingColorDialog = false;
        /// <summary>
        /// Set by a press inside the panel and cleared on release or when the pointer leaves it, so
        /// only a press and a release both inside count as a click.
        /// </summary>
        private bool _MouseLeftButtonDown = false;
        #endregion

        #region Cons

        public WeekImagePanel(Point location, Color color, GridControlBase gridControl) {
            _GridControl = gridControl;
            _Color = color;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.TopLevel = true;
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.Width = 156;
            this.Height = 123;
            // CenterToScreen is followed by setting Location, so the given screen point is where
            // the panel ends up. The form then takes mouse capture and stays hidden until the cell
            // shows it.
            this.CenterToScreen();
            this.Location = location;
            this.Capture = true;
            this.Hide();
        }
        #endregion 

        #region Override Events

        protected override void OnPaint(PaintEventArgs e) {
            Pen borderOuter = new Pen(SystemColors.ControlDark);
            Pen borderSelected = new Pen(SystemColors.ControlLightLight);
            SolidBrush selected = new SolidBrush(SystemColors.ControlLightLight);

            // Turns true when the current colour matches a swatch by ARGB value. If none matches,
            // the More Colors button is drawn as the selected entry.
            bool selectMore = false;

            int x = 6;
            int y = 5;

            for (int i = 0; i < 40; i++) {

                Color color = this.Color;

                if (color.ToArgb() == _Colors[i].ToArgb())
                    selectMore = true;

                // The highlight wins over the current-colour mark, so a highlighted swatch that is
                // also the current colour shows only the raised highlight frame.
                if (_ColorIndex == i) {
                    e.Graphics.DrawRectangle(borderSelected, x - 3, y - 3, 17, 17);
                    e.Graphics.DrawLine(borderOuter, x - 2, y + 14, x + 14, y + 14);
                    e.Graphics.DrawLine(borderOuter, x + 14, y - 2, x + 14, y + 14);

                } else if (this.Color.ToArgb() == _Colors[i].ToArgb()) {
                    // The first paint that finds the current colour fixes the keyboard start
                    // there, so arrow keys move from the selected swatch.
                    if (_KeyboardIndex == -50)
                        _KeyboardIndex = i;

                    e.Graphics.FillRectangle(selected, x - 3, y - 3, 18, 18);
                    e.Graphics.DrawLine(borderOuter, x - 3, y - 3, x + 13, y - 3);
                    e.Graphics.DrawLine(borderOuter, x - 3, y - 3, x - 3, y + 13);
                }

                using (SolidBrush brush = new SolidBrush(_Colors[i]))
                    e.Graphics.FillRectangle(brush, x, y, 11, 11);
                e.Graphics.DrawRectangle(borderOuter, x, y, 11, 11);

                // After every eighth swatch x returns to 6 and y moves down 18. After the fortieth
                // swatch, x and y are (6, 95), the top-left used for the More Colors button.
                if ((i + 1) % 8 == 0) {
                    x = 6;
                    y += 18;
                }
                else {
                    x += 18;
                }
            }

            // Index 101 marks the button as highlighted, and it is drawn as selected only when no
            // swatch matched the colour.
            this.DrawMoreColorsButton(e, x, y, Color, 101, !selectMore);
            borderOuter.Dispose();
            borderSelected.Dispose();
            selected.Dispose();
        }


        /// <summary>
        /// Escape closes without changing Color, arrows step by one column or one row of eight, and
        /// Enter or Space act as a click on the highlighted target. Other keys go to the base
        /// handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) {
                this.Close();
                return;
            }
            if (e.KeyCode == Keys.Left) {
                this.MoveIndex(-1);
                return;
            }
            if (e.KeyCode == Keys.Up) {
                this.MoveIndex(-8);
                return;
            }
            if (e.KeyCode == Keys.Down) {
                this.MoveIndex(8);
                return;
            }
            if (e.KeyCode == Keys.Right) {
                this.MoveIndex(1);
                return;
            }

            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space) {
                this.OnClick(EventArgs.Empty);
                return;
            }

            base.OnKeyDown(e);
        }

        private void MoveIndex(int delta) {

            int from = 0;
            int to = 47;

            int length = to - from + 1;

            // Left or Right from the button leaves it to 39 or 0 rather than stepping within
            // 40..47. Left or Up with no position yet starts at the button, Right or Down at 0.
            if (delta < 0 && _KeyboardIndex < 0)
                _KeyboardIndex = to;
            else if (delta == +1 && _KeyboardIndex > 39)
                _KeyboardIndex = from;
            else if (delta > 0 && _KeyboardIndex < 0)
                _KeyboardIndex = 0;
            else if (delta == -1 && _KeyboardIndex > 39)
                _KeyboardIndex = 39;
            else
                _KeyboardIndex += delta;

            // Positions wrap over a length of 48. Up from 3 gives -5, plus 48 is 43, which is the
            // button. Down from 45 gives 53, minus 48 is 5, the sixth swatch of the first row.
            // Right from 39 gives 40, also the button.
            if (_KeyboardIndex < from)
                _KeyboardIndex += length;
            if (_KeyboardIndex > to)
                _KeyboardIndex -= length;
            
            // Positions above 39 highlight the button (101), and 0..39 highlight that swatch.
            if (_KeyboardIndex < 0)
                _ColorIndex = 100;
            else if (_KeyboardIndex > 39)
                _ColorIndex = 101;
            else
                _ColorIndex = _KeyboardIndex;

            // Refresh repaints at once, so the highlight follows each key press.
            this.Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            // The cursor is tested in screen coordinates against the panel's screen rectangle. A
            // press anywhere else closes the panel, and the owning cell commits on Closed.
            if (this.RectangleToScreen(this.ClientRectangle).Contains(Cursor.Position)) {
                base.OnMouseDown(e);
                return;
            }

            this.Close();
        }

        protected override void OnLostFocus(EventArgs e) {
            base.OnLostFocus(e);
            // Focus moves to the ColorDialog while it is open, so closing is skipped in that case.
            if (!_ShowingColorDialog)
                this.Close();
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            // Each swatch's hot area is 17x17, starting 3 px above and left of it to match the
            // highlight frame. The button's area is 143x22 at the position reached after the last
            // row. The first hit sets the index and returns.
            if (this.RectangleToScreen(this.ClientRectangle).Contains(Cursor.Position)) {
                Point pt = this.PointToClient(Cursor.Position);

                int x = 6;     
                int y = 5;

                for (int i = 0; i < 40; i++) {
                    if (this.SetColorIndex(new Rectangle(x - 3, y - 3, 17, 17), pt, i))
                        return;

                    if ((i + 1) % 8 == 0) {
                        x = 6;
                        y += 18;
                    } else {
                        x += 18;
                    }
                }

                if (this.SetColorIndex(new Rectangle(x - 3, y - 3, 143, 22), pt, 101))
                    return;

            }

            // The pointer is over a gap or outside the panel, so any highlight is cleared and the
            // panel is repainted once.
            if (_ColorIndex != -1) {
                _ColorIndex = -1;
                this.Invalidate();
            }
        }

        protected override void OnClick(EventArgs e) {
            // With no highlighted target a click does nothing and the panel stays open.
            if (_ColorIndex < 0)
                return;

            if (_ColorIndex < 40) {
                this.Color = _Colors[_ColorIndex];
            } else if (_ColorIndex == 100) {
                this.Color = Color.Transparent;
            } else {
                // The dialog opens owned by the grid control, starting at the current colour.
                // Cancelling returns before Close, leaving the panel open and Color unchanged. The
                // flag is reset in finally even if the dialog throws.
                ColorDialog dialog = new ColorDialog();
                dialog.Color = this.Color;
                dialog.FullOpen = true;
                _ShowingColorDialog = true;
                try {
                    if (dialog.ShowDialog(_GridControl) != DialogResult.OK) {                       
                        return;
                    }
                } finally {
                    _ShowingColorDialog = false;
                }
                this.Color = dialog.Color;
            }

            // Setting Color above has already raised ColorChanged if the value changed. Closing
            // then makes the owning cell commit through its Closed handler.
            this.Close();
        }

        #endregion

        #region Private

        /// <summary>
        /// Draws the button with its top-left at x, y. It shows a raised frame when _ColorIndex
        /// equals index, otherwise a sunken fill when selected. A small swatch of the given colour
        /// is drawn at the left, and the label is centred in a 137x16 box.
        /// </summary>
        protected void DrawMoreColorsButton(PaintEventArgs e, int x, int y, Color color, int index, bool selected) {

            Pen borderOuter = new Pen(SystemColors.ControlDark);
            Pen borderSelected = new Pen(SystemColors.ControlLightLight);
            SolidBrush selectColor = new SolidBrush(SystemColors.ControlLightLight);

            if (_ColorIndex == index) {
                e.Graphics.DrawRectangle(borderSelected, x - 3, y - 3, 143, 22);
                e.Graphics.DrawLine(borderOuter, x - 2, y + 19, x + 140, y + 19);
                e.Graphics.DrawLine(borderOuter, x + 140, y - 2, x + 140, y + 19);

            } else if (selected) {
                e.Graphics.FillRectangle(selectColor, x - 3, y - 3, 144, 23);
                e.Graphics.DrawLine(borderOuter, x - 3, y - 3, x + 139, y - 3);
                e.Graphics.DrawLine(borderOuter, x - 3, y - 3, x - 3, y + 18);
           }

            // The preview swatch shows the current colour, including a custom colour picked in the
            // dialog that matches no palette entry.
            using (SolidBrush brush = new SolidBrush(color))
                e.Graphics.FillRectangle(brush, x + 5, y + 2, 11, 11);
            e.Graphics.DrawRectangle(borderOuter, x + 5, y + 2, 11, 11);

            Rectangle rc = new Rectangle(x, y, 137 , 16);
            SolidBrush textBrush = new SolidBrush(SystemColors.ControlText);

            using (StringFormat format = new StringFormat()) {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawRectangle(borderOuter, rc);
                e.Graphics.DrawString("More Colors...", DefaultFont, textBrush, rc, format);
            }
            borderOuter.Dispose();
            borderSelected.Dispose();
            selectColor.Dispose();
            textBrush.Dispose();
        }

        /// <summary>
        /// Returns whether pt lies inside rc. On a hit it changes the highlight and invalidates
        /// only when the index differs, so moving within one swatch causes no repaint.
        /// </summary>
        protected bool SetColorIndex(Rectangle rc, Point pt, int index) {
            if (rc.Contains(pt)) {
                if (_ColorIndex != index) {
                    _ColorIndex = index;
                    this.Invalidate();
                }
                return true;
            }

            return false;
        }

        #endregion

        #region IInputSpyListener Members

        /// <summary>
        /// e.X and e.Y are converted as screen coordinates. A release inside after a press inside
        /// clicks. The flag is reset either way and the event is passed on to OnMouseUp. Returns
        /// true except while the dialog is open.
        /// </summary>
        public bool OnInputSpyMouseUp(InputSpyMouseEventArgs e) {
            if (_ShowingColorDialog)
                return false;
            if (_MouseLeftButtonDown && this.ClientRectangle.Contains(this.PointToClient(new Point(e.X, e.Y))))
                this.OnClick(new EventArgs());
            _MouseLeftButtonDown = false;   


            this.OnMouseUp(e);            
            return true;
        }

        /// <summary>
        /// Records a press inside the panel, then forwards it to OnMouseDown, which closes the
        /// panel when the cursor is outside.
        /// </summary>
        public bool OnInputSpyMouseDown(InputSpyMouseEventArgs e) {
            if (this._ShowingColorDialog)
                return false;

            if (this.ClientRectangle.Contains(this.PointToClient(new Point(e.X, e.Y))))
                _MouseLeftButtonDown = true;

            this.OnMouseDown(e);
            return true;
        }

        /// <summary>
        /// Only clears the press flag when the pointer is outside and always returns false. The
        /// hover highlight comes from OnMouseMove instead.
        /// </summary>
        public bool OnInputSpyMouseMove(InputSpyMouseEventArgs e) {
            if (_ShowingColorDialog)
                return false;
            if (!this.ClientRectangle.Contains(this.PointToClient(new Point(e.X, e.Y))))
                _MouseLeftButtonDown = false;
            return false;
        }

        /// <summary>
        /// The wheel has no effect on the panel. It returns true unless the dialog is open.
        /// </summary>
        public bool OnInputSpyMouseWheel(InputSpyMouseEventArgs e) {
            if (_ShowingColorDialog)
                return false;
            return true;
        }

        public bool OnInputSpyKeyDown(InputSpyKeyEventArgs e) {            
            if (_ShowingColorDialog)
                return false;      
            // Routes the key to the panel's own OnKeyDown, so arrows, Escape, Enter and Space are
            // handled by the panel.
            OnKeyDown(e);          
            return true;
        }

        public bool OnInputSpyKeyUp(InputSpyKeyEventArgs e) {
            if (_ShowingColorDialog)
                return false;
            // Key up goes straight to the base handler, because the panel has no key-up behaviour
            // of its own.
            base.OnKeyUp(e);          
            return true;
        }

        #endregion

    }
}
