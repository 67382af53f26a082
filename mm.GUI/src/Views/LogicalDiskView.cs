/*
 * Shows the disk collection supplied by a MountControler in a list view that fills the tab. On
 * load, the view subscribes FillList to the controller's RefreshCollection event and then asks the
 * controller to refresh. Each collection that arrives is queued to the UI thread with BeginInvoke
 * and loaded into the list through a column attribute updater. Selection changes are passed on to
 * SelectedItemChanged subscribers along with the current item. When the form closes, the view sets
 * its closed flag and unsubscribes, so later collections are ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


namespace mm.GUI.Views
{
    public class LogicalDiskView : LANNERIX.Framework.GUI.TabbedViewContent, dorlafen.Controls.Forms.IClosedControl, dorlafen.Controls.Forms.ISelectedItemManager
    {
        private System.ComponentModel.IContainer components;
        private dorlafen.Controls.ListView.LightListView list_disk;

        private dorlafen.Controls.Forms.SelectedItemChangedHandler selectedItemChanged;
        
        private MountControler _controler;
        
        /// <summary>
        /// Set when the form closes. FillList checks it and stops queuing fills, and CloseControl
        /// lets callers read or overwrite it.
        /// </summary>
        private bool _closed = false;


        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.list_disk = new dorlafen.Controls.ListView.LightListView(new dorlafen.Controls.Actions.ActionListViewObserver());
            ((System.ComponentModel.ISupportInitialize)this.list_disk).BeginInit();
            this.SuspendLayout();
            this.list_disk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list_disk.Location = new System.Drawing.Point(0, 0);
            this.list_disk.Name = "list_disk";
            this.list_disk.Size = new System.Drawing.Size(822, 384);
            this.list_disk.VerticalScrollBarEnabled = true;
            this.list_disk.VerticalScrollBarVisible = true;
            this.list_disk.TabIndex = 0;
            //
            // LogicalDiskView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.list_disk);
            this.Name = "LogicalDiskView";
            ((System.ComponentModel.ISupportInitialize)this.list_disk).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        public object SelectedItem
        {
            get 
            {
                return list_disk.SelectedItem;
            }
        }


        /// <summary>
        /// селектед итем чанджед евент
        /// </summary>
        public event dorlafen.Controls.Forms.SelectedItemChangedHandler SelectedItemChanged
        {
            // Synchronized accessors lock on the instance, so handlers added and removed from
            // different threads do not race on the delegate field.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { selectedItemChanged += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { selectedItemChanged -= value; }
        }

        public bool CloseControl
        {
            get
            {
                return _closed;
            }
            set
            {
                _closed = value;
            }
        }

        public LogicalDiskView(dorlafen.Controls.Forms.IMainContainer mainContainer, String _appIcon, MountControler controler, bool fCloseButton)
        {
            _controler = controler;
   
            InitializeComponent();
            this.Icon = dorlafen.Controls.Common.ControlManager.IconsKeeper.GetIcon(_appIcon);
            CloseButton = fCloseButton;
            this.Text = "Mounted Disks";

	    // These handlers are attached only after InitializeComponent, because list_disk does not
	    // exist before that call.
	    this.Load +=new dorlafen.Controls.Utils.SafeEventHandler(new System.EventHandler(this.LogicalDiskView_Load));
		this.list_disk.SelectionChanged +=new dorlafen.Controls.Utils.SafeEventHandler(new System.EventHandler(this.list_disk_SelectionChanged));
		this.FormClosed +=new dorlafen.Controls.Utils.FormClosedSafeEventHandler(new System.Windows.Forms.FormClosedEventHandler(this.LogicalDiskView_FormClosed));
        }

        private void list_disk_SelectionChanged(object sender, EventArgs e)
        {
            // The null check skips the call when no one has subscribed. Subscribers receive
            // whatever the list currently reports as selected.
            if (selectedItemChanged!=null) selectedItemChanged(SelectedItem);
            list_disk.AdjustScrollBars();
        }

        private void LogicalDiskView_FormClosed(object sender, FormClosedEventArgs e)
        {
            _closed = true;
            // A new delegate for the same method and target compares equal to the one added in
            // LogicalDiskView_Load, so this removes this view's handler.
            _controler.RefreshCollection -= new MountControler.DiskColectionDeleage(FillList);
        }

        private void FillList(MountControler.DiskColection col)
        {
            // A collection that arrives after closing, or before the window handle exists, is
            // dropped rather than queued, because BeginInvoke needs a handle.
            if (!_closed)
                if (IsHandleCreated)
                {

                    // The fill is queued to the UI thread with BeginInvoke, so the caller does not
                    // wait for the list to be rebuilt (Mono's InvokeRequired is false during Load).
                    BeginInvoke(new MountControler.DiskColectionDeleage(FillList_Inv), new Object[] { col });
                }

        }

        private void FillList_Inv(MountControler.DiskColection col)
        { 
            // The list stays disabled while it is rebuilt. It is re-enabled and its scroll bars
            // are adjusted once it holds the new contents.
            list_disk.Enabled = false;
            
            dorlafen.Controls.Actions.ColumnAttributeUpdater<MountControler.DiskColection.Disk> updater = new dorlafen.Controls.Actions.ColumnAttributeUpdater<MountControler.DiskColection.Disk>();
            // Every disk in col.List is handed to the updater, which OnFillList then uses to fill
            // the list. An empty List gives an empty updater.
            foreach (MountControler.DiskColection.Disk e in col.List) updater.Add(e);
            list_disk.OnFillList(updater);
            list_disk.Enabled = true;
            list_disk.AdjustScrollBars();

        }

        private void LogicalDiskView_Load(object sender, EventArgs e)
        {
            list_disk.Enabled = false;
            // Subscribing before Refresh lets a collection raised by this refresh reach FillList.
            // Because the handle already exists during Load, that fill is queued and runs after
            // this handler returns.
            _controler.RefreshCollection += new MountControler.DiskColectionDeleage(FillList);
            _controler.Refresh();
            list_disk.Enabled = true;
        }


        /// <summary>
        /// Gives callers direct access to the list control itself, not a copy.
        /// </summary>
        public dorlafen.Controls.ListView.LightListView ListDisk
        {
            get
            {
                return list_disk;
            }

        }


    }




}
