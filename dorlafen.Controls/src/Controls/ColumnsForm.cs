/*
 * A modal dialog where the user picks which columns are visible, their order and their width.
 * Setting Data keeps the caller's array in columns and has Reset build data, a clone of each
 * Column, so edits never touch the caller's objects until OK is pressed. The checked list shows
 * data by index: check boxes, Show/Hide and the move buttons all change data and the list
 * together. OK needs at least one visible column and then points columns at the edited copies, so
 * the Data getter returns them; Cancel leaves columns as it was.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace dorlafen.Controls.Controls
{
	public class ColumnsForm : ClosedFrom
	{
		private System.Windows.Forms.Button button_ok;
		private System.Windows.Forms.Button button_cancel;
		private System.Windows.Forms.CheckedListBox list;
		private System.Windows.Forms.NumericUpDown text_width;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button button_move_up;
		private System.Windows.Forms.Button button_move_down;
		private System.Windows.Forms.Button button_show;
		private System.Windows.Forms.Button button_hide;
		private System.Windows.Forms.Button button_reset;

		/// <summary>
		/// When false, list_ItemCheck forces the first row back to checked, so the first column
		/// cannot be hidden.
		/// </summary>
		private bool canHideFirstColumn;
		/// <summary>
		/// The caller's array, or the edited copies after OK; Reset clones from this one.
		/// </summary>
		private Column[] columns;
		/// <summary>
		/// The working copies being edited, in the same order as the list items.
		/// </summary>
		private Column[] data;
	
		public ColumnsForm(bool canHideFirstColumn)
		{
			InitializeComponent();			
			this.canHideFirstColumn = canHideFirstColumn;
		}
		
		private void InitializeComponent()
		{
			this.button_ok = new System.Windows.Forms.Button();
			this.button_cancel = new System.Windows.Forms.Button();
			this.list = new System.Windows.Forms.CheckedListBox();
			this.text_width = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.button_move_up = new System.Windows.Forms.Button();
			this.button_move_down = new System.Windows.Forms.Button();
			this.button_show = new System.Windows.Forms.Button();
			this.button_hide = new System.Windows.Forms.Button();
			this.button_reset = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.text_width)).BeginInit();
			this.SuspendLayout();
			// 
			// button_ok
			// 
			this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.button_ok.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button_ok.Location = new System.Drawing.Point(134, 260);
			this.button_ok.Name = "button_ok";
			this.button_ok.TabIndex = 8;
			this.button_ok.Text = "OK";
			this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
			// 
			// button_cancel
			// 
			this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button_cancel.Location = new System.Drawing.Point(214, 260);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.TabIndex = 9;
			this.button_cancel.Text = "Cancel";
			// 
			// list
			// 
			this.list.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.list.IntegralHeight = false;
			this.list.Location = new System.Drawing.Point(8, 64);
			this.list.Name = "list";
			this.list.Size = new System.Drawing.Size(198, 148);
			this.list.TabIndex = 1;
			this.list.SelectedIndexChanged += new System.EventHandler(this.list_SelectedIndexChanged);
			this.list.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.list_ItemCheck);
			// 
			// text_width
			// 
			this.text_width.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.text_width.Location = new System.Drawing.Point(232, 228);
			this.text_width.Maximum = new System.Decimal(new int[] {
				1000,
				0,
				0,
				0});
			this.text_width.Name = "text_width";
			this.text_width.Size = new System.Drawing.Size(56, 20);
			this.text_width.TabIndex = 2;
			this.text_width.Leave += new System.EventHandler(this.text_width_Leave);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 48);
			this.label1.TabIndex = 6;
			this.label1.Text = "Check the columns that you would  like visible in this view. Use the Move Up and " +
				"Move Down buttons to reorder the columns however you like.";
			// 
			// label2
			// 
			this.label2.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(8, 228);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(224, 20);
			this.label2.TabIndex = 7;
			this.label2.Text = "Width of selected column (in pixels):";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// button_move_up
			// 
			this.button_move_up.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.button_move_up.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button_move_up.Location = new System.Drawing.Point(214, 64);
			this.button_move_up.Name = "button_move_up";
			this.button_move_up.TabIndex = 3;
			this.button_move_up.Text = "Move Up";
			this.button_move_up.Click += new System.EventHandler(this.button_move_up_Click);
			// 
			// button_move_down
			// 
			this.button_move_down.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.button_move_down.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button_move_down.Location = new System.Drawing.Point(214, 96);
			this.button_move_down.Name = "button_move_down";
			this.button_move_down.TabIndex = 4;
			this.button_move_down.Text = "Move Down";
			this.button_move_down.Click += new System.EventHandler(this.button_move_down_Click);
			// 
			// button_show
			// 
			this.button_show.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.button_show.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button_show.Location = new System.Drawing.Point(214, 128);
			this.button_show.Name = "button_show";
			this.button_show.TabIndex = 5;
			this.button_show.Text = "Show";
			this.button_show.Click += new System.EventHandler(this.button_show_Click);
			// 
			// button_hide
			// 
			this.button_hide.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.button_hide.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button_hide.Location = new System.Drawing.Point(214, 160);
			this.button_hide.Name = "button_hide";
			this.button_hide.TabIndex = 6;
			this.button_hide.Text = "Hide";
			this.button_hide.Click += new System.EventHandler(this.button_hide_Click);
			// 
			// button_reset
			// 
			this.button_reset.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.button_reset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button_reset.Location = new System.Drawing.Point(214, 192);
			this.button_reset.Name = "button_reset";
			this.button_reset.TabIndex = 7;
			this.button_reset.Text = "Reset";
			this.button_reset.Click += new System.EventHandler(this.button_reset_Click);
			// 
			// ColumnsForm
			// 
			this.AcceptButton = this.button_ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button_cancel;
			this.ClientSize = new System.Drawing.Size(296, 310);
			this.ControlBox = false;
			this.Controls.Add(this.button_reset);
			this.Controls.Add(this.button_hide);
			this.Controls.Add(this.button_show);
			this.Controls.Add(this.button_move_down);
			this.Controls.Add(this.button_move_up);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.text_width);
			this.Controls.Add(this.list);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this.button_ok);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(304, 640);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(304, 320);
			this.Name = "ColumnsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Columns";
			((System.ComponentModel.ISupportInitialize)(this.text_width)).EndInit();
			this.ResumeLayout(false);

		}

		public Column[] Data
		{
			get
			{
				return columns;
			}

			set
			{
				columns= value;
				data= value;
				// Reset selects row 0, so the array must have at least one element.
				Reset();
			}
		}

		private void FillList()
		{
			list.Items.Clear();
			for (int i= 0; i < data.Length; i++)
			{
				Column column= data[i];
				list.Items.Add(column.name, column.visible);
			}
		}

		private void Reset()
		{
			data= new Column[columns.Length];
			for (int i= 0; i < columns.Length; i++)
			{
				data[i]= columns[i].Clone();
			}
			FillList();
			// After Clear the selection is -1, so this is a change; it raises
			// SelectedIndexChanged, which sets up the buttons and the width box.
			list.SelectedIndex= 0;
		}

		private void button_reset_Click(object sender, System.EventArgs e)
		{
			Reset();
		}

		private void list_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (list.SelectedIndex < 0)
				return;

			bool visible= data[list.SelectedIndex].visible;
			button_show.Enabled= !visible;
			// The first row can never be hidden with the button, whatever canHideFirstColumn says.
			button_hide.Enabled= visible && list.SelectedIndex > 0;
			button_move_up.Enabled= list.SelectedIndex > 0;
			button_move_down.Enabled= list.SelectedIndex >= 0 && list.SelectedIndex + 1 < data.Length;
			// text_width accepts 0 to 1000; a stored width outside that range makes this setter
			// throw.
			text_width.Value= list.SelectedIndex >= 0 ? data[list.SelectedIndex].width : 0;
		}

		private void list_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// ItemCheck fires before the state changes, so overriding NewValue cancels the uncheck
			// of the first row.
			if (!canHideFirstColumn && e.Index == 0)
			{
				e.NewValue= CheckState.Checked;
			}
			bool visible= e.NewValue == CheckState.Checked;
			// Every change of check state comes through here, including SetItemChecked from Show,
			// Hide and Swap, so data stays in step with the list.
			data[e.Index].visible= visible;
			button_show.Enabled= !visible;
			button_hide.Enabled= visible && list.SelectedIndex > 0;
		}

		private void text_width_Leave(object sender, System.EventArgs e)
		{
			if (list.SelectedIndex < 0)
				return;

			// The width is stored only when focus leaves the box.
			data[list.SelectedIndex].width= (int)text_width.Value;
		}

		private void button_show_Click(object sender, System.EventArgs e)
		{
			if (list.SelectedIndex < 0)
				return;

			list.SetItemChecked(list.SelectedIndex, true);
		}

		private void button_hide_Click(object sender, System.EventArgs e)
		{
			if (list.SelectedIndex < 0)
				return;

			list.SetItemChecked(list.SelectedIndex, false);
		}

		private void Swap(int index, int index2)
		{
			Column temp= data[index];
			data[index]= data[index2];
			data[index2]= temp;

			list.Items[index]= data[index].name;
			// SetItemChecked raises ItemCheck, which writes the same visible value back into data.
			list.SetItemChecked(index, data[index].visible);
			list.Items[index2]= data[index2].name;
			list.SetItemChecked(index2, data[index2].visible);
			// Selection follows the moved item; for example, Swap(2, 1) from Move Up leaves row 1
			// selected and refreshes the buttons.
			list.SelectedIndex= index2;
		}

		private void button_move_up_Click(object sender, System.EventArgs e)
		{
			if (list.SelectedIndex <= 0)
				return;

			Swap(list.SelectedIndex, list.SelectedIndex - 1);
		}

		private void button_move_down_Click(object sender, System.EventArgs e)
		{
			if (list.SelectedIndex < 0)
				return;
			if (list.SelectedIndex + 1 >= data.Length)
				return;
			Swap(list.SelectedIndex, list.SelectedIndex + 1);
		}

		private void button_ok_Click(object sender, System.EventArgs e)
		{
			// Counts visible columns; with three columns all unchecked the count is 0 and the
			// warning is shown instead of closing.
			int count= 0;
			foreach (Column c in data)
			{
				if (c.visible) count++;
			}
			if (count > 0)
			{
				this.DialogResult= DialogResult.OK;
				this.Close();
				columns= data;
			}
			else
			{
				MessageBox.Show(this, "Can't set invisible all  columns. Please set one column visible.", "Warning",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		public class Column
		{
			public int index;
			public string name;
			public bool visible;
			public int width;

			public Column(int index, string name, bool visible, int width)
			{
				this.index= index;
				this.name= name;
				this.visible= visible;
				this.width= width;
			}
		
			/// <summary>
			/// Field-by-field copy, so the working list and the caller's array never share a Column
			/// object.
			/// </summary>
			public Column Clone()
			{
				return new Column(index, name, visible, width);
			}
		}

		/// <summary>
		/// Closes the form while holding a lock on this form instance.
		/// </summary>
		private void Model_Disconnect(object sender)
		{
			lock (this)
			{
				this.Close();
			}
		}
	}
}
