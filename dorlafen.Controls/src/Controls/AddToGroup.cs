/*
 * A picker control with two lists: items not yet chosen on the left, chosen items on the right,
 * and two buttons that move the highlighted entries across. Callers add objects through Items and
 * put int indices into PrimaruIndices, then call Fill once. Fill and each button click end in
 * UpdateSelected, so SelectedIndices always matches the right-hand list. Items are matched by
 * equality, so equal duplicates share the first index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace dorlafen.Controls.Controls
{
	#region Add to group

	public class AddToGroup : UserControl
	{
		public AddToGroup()
		{
            // This call is required by the Windows.Forms designer.
            InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.panelAvailable = new System.Windows.Forms.Panel();
			this.listAvailable = new System.Windows.Forms.ListBox();
			this.labelAvailableTitle = new System.Windows.Forms.Label();
			this.panelSelect = new System.Windows.Forms.Panel();
			this.listSelect = new System.Windows.Forms.ListBox();
			this.labelSelect = new System.Windows.Forms.Label();
			this.panelControl = new System.Windows.Forms.Panel();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.panelAvailable.SuspendLayout();
			this.panelSelect.SuspendLayout();
			this.panelControl.SuspendLayout();
			this.SuspendLayout();
			
			// 
			// panelAvailable
			// 
			this.panelAvailable.Controls.Add(this.listAvailable);
			this.panelAvailable.Controls.Add(this.labelAvailableTitle);
			this.panelAvailable.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelAvailable.Location = new System.Drawing.Point(0, 0);
			this.panelAvailable.Name = "panelAvailable";
			this.panelAvailable.Size = new System.Drawing.Size(128, 472);
			this.panelAvailable.TabIndex = 3;

			// 
			// listAvailable
			// 
			this.listAvailable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listAvailable.IntegralHeight = false;
			this.listAvailable.Location = new System.Drawing.Point(0, 23);
			this.listAvailable.Name = "listAvailable";
			this.listAvailable.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.listAvailable.Size = new System.Drawing.Size(128, 449);
			this.listAvailable.TabIndex = 3;

			// 
			// labelAvailableTitle
			// 
			this.labelAvailableTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelAvailableTitle.Location = new System.Drawing.Point(0, 0);
			this.labelAvailableTitle.Name = "labelAvailableTitle";
			this.labelAvailableTitle.Size = new System.Drawing.Size(128, 23);
			this.labelAvailableTitle.TabIndex = 2;
			this.labelAvailableTitle.Text = "Available";
			this.labelAvailableTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			
			// 
			// panelSelect
			// 
			this.panelSelect.Controls.Add(this.listSelect);
			this.panelSelect.Controls.Add(this.labelSelect);
			this.panelSelect.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelSelect.Location = new System.Drawing.Point(176, 0);
			this.panelSelect.Name = "panelSelect";
			this.panelSelect.Size = new System.Drawing.Size(200, 472);
			this.panelSelect.TabIndex = 4;
			
			// 
			// listSelect
			// 
			this.listSelect.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listSelect.IntegralHeight = false;
			this.listSelect.Location = new System.Drawing.Point(0, 23);
			this.listSelect.Name = "listSelect";
			this.listSelect.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.listSelect.Size = new System.Drawing.Size(200, 449);
			this.listSelect.TabIndex = 3;
			
			// 
			// labelSelect
			// 
			this.labelSelect.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelSelect.Location = new System.Drawing.Point(0, 0);
			this.labelSelect.Name = "labelSelect";
			this.labelSelect.Size = new System.Drawing.Size(200, 23);
			this.labelSelect.TabIndex = 2;
			this.labelSelect.Text = "Selected";
			this.labelSelect.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			
			// 
			// panelControl
			// 
			this.panelControl.Controls.Add(this.buttonAdd);
			this.panelControl.Controls.Add(this.buttonRemove);
			this.panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl.Location = new System.Drawing.Point(128, 0);
			this.panelControl.Name = "panelControl";
			this.panelControl.Size = new System.Drawing.Size(48, 472);
			this.panelControl.TabIndex = 5;
			
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(8, 40);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(25, 25);
			this.buttonAdd.TabIndex = 0;
			this.buttonAdd.Text = ">>";
			this.buttonAdd.Click += new EventHandler(buttonAdd_Click);
			
			// 
			// buttonRemove
			// 
			this.buttonRemove.Location = new System.Drawing.Point(8, 72);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(25, 25);
			this.buttonRemove.TabIndex = 0;
			this.buttonRemove.Text = "<<";
			this.buttonRemove.Click += new EventHandler(buttonRemove_Click);

			this.Controls.Add(this.panelControl);
			this.Controls.Add(this.panelSelect);
			this.Controls.Add(this.panelAvailable);
			this.Name = "AddToGroup";
			this.Size = new System.Drawing.Size(376, 472);
			this.SizeChanged +=new EventHandler(OnSizeChanged);
			this.panelAvailable.ResumeLayout(false);
			this.panelSelect.ResumeLayout(false);
			this.panelControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The control is held at a minimum of 50×50. Both side lists get an equal half of what is
		/// left after 39 pixels for the centre; at width 376 each list is (376-39)/2 = 168.
		/// </summary>
		void OnSizeChanged(object sender, EventArgs e)
		{
			// Setting Width or Height here raises SizeChanged again, and the nested call finds the
			// size already at the minimum.
			if(this.Size.Width < 50)
				this.Width = 50;
			if(this.Size.Height < 50)
				this.Height = 50;
			this.panelAvailable.Width = (this.Width - 39) / 2;
			this.panelSelect.Width = (this.Width - 39) / 2;
		}

		public string AvailableListTitle
		{
			get
			{
				return this.labelAvailableTitle.Text;
			}
			set
			{
				this.labelAvailableTitle.Text = value;
			}
		}

		public string SelectedListTitle
		{
			get
			{
				return this.labelSelect.Text;
			}
			set
			{
				this.labelSelect.Text = value;
			}
		}

		#region Data

		public ArrayList Items
		{
			get {return items;}
		}

		/// <summary>
		/// Holds int indices into Items; Fill looks each index up by value.
		/// </summary>
		public ArrayList PrimaruIndices
		{
			get {return primary;}
		}

		public ArrayList SelectedIndices
		{
			get {return selected;}
		}

		#endregion Data

		#region Actions

		/// <summary>
		/// Items whose index is in PrimaruIndices go to the selected list and all others to the
		/// available list. The lists are not cleared first, so calling Fill twice adds every item
		/// again.
		/// </summary>
		public void Fill()
		{
			for(int i=0; i < items.Count; i++)
			{
				// An index of Items.Count or more never matches. With three items and
				// PrimaruIndices {1, 5}, item 1 goes right, items 0 and 2 go left, and 5 is
				// ignored.
				if(primary.IndexOf(i) != -1)
					listSelect.Items.Add(items[i]);
				else
					listAvailable.Items.Add(items[i]);
			}
			UpdateSelected();
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			MoveItems(listAvailable, listSelect);
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			MoveItems(listSelect, listAvailable);
		}

		/// <summary>
		/// Moves the items picked in one list to the end of the other.
		/// </summary>
		private void MoveItems(ListBox from, ListBox to)
		{
			// The picked items are copied first, because removing from from.Items would change the
			// collection being looped over.
			foreach (object item in new ArrayList(from.SelectedItems))
			{
				from.Items.Remove(item);
				to.Items.Add(item);
			}
			UpdateSelected();
		}

		/// <summary>
		/// SelectedIndices holds the Items indices of what the selected list shows, in its order.
		/// </summary>
		private void UpdateSelected()
		{
			selected.Clear();
			foreach (object item in listSelect.Items)
				selected.Add(items.IndexOf(item));
		}

		#endregion Actions


		#region privates
		/// <summary>
		/// These lists are created once and never replaced, so callers fill them through the Items
		/// and PrimaruIndices getters.
		/// </summary>
		protected internal ArrayList items = new ArrayList();
		protected internal ArrayList selected = new ArrayList();
		protected internal ArrayList primary = new ArrayList();
		private System.Windows.Forms.Panel panelAvailable;
		private System.Windows.Forms.Panel panelSelect;
		private System.Windows.Forms.Label labelSelect;
		private System.Windows.Forms.Label labelAvailableTitle;
		private System.Windows.Forms.Panel panelControl;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.ListBox listSelect;
		private System.Windows.Forms.ListBox listAvailable;

		#endregion privates
	}
	#endregion Add to group
}
