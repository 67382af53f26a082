/*
 * Keeps the grid model of drives and builds the context-menu and toolbar action lists for the
 * mount view. A DiskColection holds one row per drive letter plus rows for mounted disks with no
 * letter, filled by callbacks from MountManager queries. A full refresh marshals to the UI thread,
 * builds a fresh collection under a wait form, swaps it in and raises RefreshCollection. The
 * AddDisk and DeleteDisk events change the current collection in place and also raise
 * RefreshCollection. Two settings, the image path and the calculator toggle, are read from a
 * config file at construction and written back when the main form closes.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using dorlafen.Controls.Actions;
using dorlafen.Controls;
using Elegant.Grid;
using System.Windows.Forms;
using mm.GUI.Actions;
using dorlafen.Controls.Common;
using dorlafen.Controls.Utils;
using dorlafen.Controls.Forms;

namespace mm.GUI
{    
    public class MountControler
    {
        /// <summary>
        /// Bit flags tested against the constructor's viewState; for example 5 (StorageCreate |
        /// Plugin) adds the image mount, create storage and read storage actions but no remote
        /// mount action.
        /// </summary>
        public static int StorageCreate = 1;
        public static int Remote = 2;
        public static int Plugin = 4;

        /// <summary>
        /// Held while a refresh queries system and mounted disks, so the queries of two concurrent
        /// refreshes do not interleave.
        /// </summary>
        object sync = new object();    
        public delegate bool CanProvideLogDelegate(int diskId);
        public delegate void DiskColectionDeleage(DiskColection col);

        /// <summary>
        /// Rows are keyed "A:" to "Z:" for lettered drives and by the diskId string for mounted
        /// disks without a letter; the Found* callbacks fill rows and Remove clears them back to
        /// defaults.
        /// </summary>
        public class DiskColection
        {
            private List<IGUIAction> _actions;            
            private IGUIAction _doubleClick;
            private MountManager _remoteSourceManager;
            private CanProvideLogDelegate _canProvideLog;                        
            private int _mountedDiskCount = 0;
            /// <summary>
            /// Hashtable values come in no defined order, so callers walking this list must not
            /// expect alphabetical letters.
            /// </summary>
            public ICollection List
            {
                get
                {
                    return list.Values;
                }
            }
            /// <summary>
            /// Guards FoundMountedDrive and Remove so the table and the mounted count change
            /// together.
            /// </summary>
            object _syncRoot = new object();
            Hashtable list = new Hashtable();
            /// <summary>
            /// Records which diskId keys were added as unlettered rows, so such a row can be
            /// dropped once the same disk is reported with a letter.
            /// </summary>
            Hashtable unknownPhysicalDisk = new Hashtable();

            public DiskColection(List<IGUIAction> actions, IGUIAction doubleClick,
                CanProvideLogDelegate canProvideLog, MountManager remoteSourceManager)
            {
                _canProvideLog = canProvideLog;
                _remoteSourceManager = remoteSourceManager;

                _actions = actions;
                _doubleClick = doubleClick;

                // Pre-creates all 26 letter rows so every letter shows in the grid even when
                // empty; lettered updates look rows up here instead of adding them.
                for (char ch = 'A'; ch <= 'Z'; ch++)
                {
                    string sKey = ch.ToString() + ":";
                    list.Add(sKey, new Disk(actions, sKey, doubleClick));
                }
            }

            /// <summary>
            /// Fills the row for a drive the system already has; the row keeps diskId -1, so system
            /// disks never add to MountedDiskCount.
            /// </summary>
            public void FoundSystemDisk(string mountPoint, string relatedPhysical, SourceType type, long totalBytes, long freeBytes)
            {
                Disk disk = list[mountPoint] as Disk;
                if (disk == null)
                {
                    log4net.LogManager.GetLogger(
                        this.GetType().Name).Error("Invalid system disk");
                    return;
                }

                // An empty relatedPhysical leaves any earlier value in place and marks the row
                // Logical; a non-empty one is stored and marks it Physical.
                if (relatedPhysical.Length > 0)
                {
                    disk.relatedPhysical = relatedPhysical;
                }
                disk.diksType = relatedPhysical.Length == 0 ?
                    DiskType.Logical : DiskType.Physical;

                disk.sourceType = type;
                // A new NumberFormatInfo uses culture-independent separators, so "N" with zero
                // decimals turns 1000000 into "1,000,000"; with free 250000 the used column reads
                // "750,000".
                System.Globalization.NumberFormatInfo info = new System.Globalization.NumberFormatInfo();
                info.NumberDecimalDigits = 0;
                // A total of zero leaves the three size strings as they were, which for a fresh
                // row is empty.
                if(totalBytes!=0)
                {
                    disk.totalSize = totalBytes.ToString("N",info);
                    disk.freeSpace = freeBytes.ToString("N",info);
                    long usedSpace = totalBytes - freeBytes;
                    disk.usedSpace = usedSpace.ToString("N",info);
                }
            }

            /// <summary>
            /// Only remote sources have their description reworded by the MountManager; all others
            /// pass through as given.
            /// </summary>
            private string PrepareDescription(SourceType sourceType, string desc)
            {
                if (sourceType == SourceType.Remote)
                {
                    return _remoteSourceManager.PrepareDescription(desc);
                }
                return desc;
            }

            /// <summary>
            /// Fills or creates the row for a disk mounted through MountManager, and recomputes the
            /// mounted count under the lock.
            /// </summary>
            public void FoundMountedDrive(string mountPoint, int diskId, DiskType diksType, SourceType sourceType,
                string relatedPhysical, string desc, long totalBytes, long freeBytes, string pluginInfo)
            {
                lock (_syncRoot)
                {
                    Disk disk = null;
                    // A mount point of " :" means the disk has no letter; it gets its own row
                    // keyed by diskId and shown as "<NOT MAPPED>".
                    if (mountPoint == " :")
                    {
                        string index = diskId.ToString();
                        // Hashtable.Add throws on a key already present, so each unlettered diskId
                        // can be reported once per collection.
                        unknownPhysicalDisk.Add(index, diskId);
                        list.Add(index, new Disk(_actions, index, _doubleClick));
                        disk = list[index] as Disk;
                        disk.mountPoint = "<NOT MAPPED>";
                    }
                    else
                    {
                        // The mount point must be one of the pre-created letter keys; there is no
                        // null check before the row is used below.
                        disk = list[mountPoint] as Disk;
                        string index = diskId.ToString();
                        // Example: disk 3 first reported with " :" gets row "3"; when it is later
                        // reported as "E:" row "3" is dropped and E: carries the disk.
                        if (unknownPhysicalDisk.Contains(index))
                        {                            
                            unknownPhysicalDisk.Remove(index);
                            list.Remove(index);
                        }
                    }
                    
                    disk.diskId = diskId;
                    disk.diksType = diksType;
                    disk.sourceType = sourceType;
                    disk.desc = PrepareDescription(sourceType, desc);
                    

                    // The log capability is asked once per report and cached on the row rather
                    // than queried on each display.
                    disk.canProvideLog = _canProvideLog(diskId);
                    disk.nameOfPlugin = pluginInfo;                   
                    if (relatedPhysical.Length > 0)
                    {
                        disk.relatedPhysical = relatedPhysical;
                    }
                    System.Globalization.NumberFormatInfo info = new System.Globalization.NumberFormatInfo();
                    info.NumberDecimalDigits = 0;
                    if (totalBytes != 0)
                    {
                        disk.totalSize = totalBytes.ToString("N", info);
                        disk.freeSpace = freeBytes.ToString("N", info);
                        long usedSpace = totalBytes - freeBytes;
                        disk.usedSpace = usedSpace.ToString("N", info);                   
                    }
                    UpdateMountCount();
                }
            }

            /// <summary>
            /// Recounts every row after each change; for example C: from the system, E: mounted and
            /// one unlettered disk give 2, since only the last two have a diskId.
            /// </summary>
            private void UpdateMountCount()
            {
                _mountedDiskCount = 0;
                foreach (Disk disk in list.Values)
                {
                    if (disk.diskId != -1) _mountedDiskCount++;
                }
            }

            public int MountedDiskCount
            {
                get
                {
                    return _mountedDiskCount;
                }
            }

            /// <summary>
            /// Resets a row to the defaults of an empty slot rather than deleting it; an unknown
            /// key is ignored.
            /// </summary>
            public void Remove(string mountpoint)
            {
                lock (_syncRoot)
                {
                    Disk disk = list[mountpoint] as Disk;
                    if (disk == null) return;

                    disk.diskId = -1;
                    disk.diksType = DiskType.Logical;
                    // Setting the source back to Free marks the letter as available, which
                    // ShowMountFile relies on when it picks a target drive.
                    disk.sourceType = SourceType.Free;
                    disk.desc = "";
                    disk.relatedPhysical = "";
                    disk.canProvideLog = false;
                    disk.totalSize = disk.freeSpace = disk.usedSpace = "";
                    disk.nameOfPlugin = "";

                    UpdateMountCount();
                }
            }
            /// <summary>
            /// One grid row; fields carrying a Column attribute become grid columns with the given
            /// header and width and, where given, a sorting type.
            /// </summary>
            public class Disk : BaseListActions
            {

                /// <summary>
                /// Stays the table key, while mountPoint is what the grid shows and may be replaced
                /// by "&lt;NOT MAPPED&gt;".
                /// </summary>
                public string key;

                [Column("Mount Point", 50, typeof(StringSorting), typeof(CSourceTypeIconDelegate))]
                public string mountPoint;

                /// <summary>
                /// Sets each Mount Point cell's left image from the row's source type by looking up
                /// an icon name in the shared icon store.
                /// </summary>
                public class CSourceTypeIconDelegate : IOnModifyCellStyle
                {
                    private string GetIconName(SourceType type)
                    {
                        switch (type)
                        {
                            case SourceType.Unknown:
                                return "diskdriveunknown";
                            case SourceType.Storage:
                                return "mount_storage";
                            case SourceType.Remote:
                                return "mount_agent_disk";
                            case SourceType.Plugin:
                                return "mount_image";
                            case SourceType.Local:
                                return "diskdrivefixed";
                            case SourceType.Network:
                                return "diskdriveremote";
                            case SourceType.CDROM:
                                return "diskdrivecdrom";
                            case SourceType.RAM:
                                return "diskdriveramdisk";
                            case SourceType.Removable:
                                return "diskdriveremovable";
                            // Free and any other unlisted source type use an empty icon name.
                            default:
                                return "";
                        }
                    }
                    public void OnModifyCellStyle(object obj, ModifyCellStyleEventArgs e)
                    {
                        Disk disk = obj as Disk;

                        e.Style.LeftImageIndex = ControlManager.IconsKeeper.GetIndex(
                            GetIconName(disk.sourceType));
                    }
                }

                /// <summary>
                /// Cached result of the collection's log delegate for this diskId, reset to false
                /// on Remove.
                /// </summary>
                public bool canProvideLog;

                [Column("Source Type", 100)]
                public SourceType sourceType = SourceType.Free;

                [Column("Physical Disk", 150)]
                public string relatedPhysical = "";
               
                [Column("Plug-in Name", 50)]
                public string nameOfPlugin = "";
                /// <summary>
                /// -1 marks a row with no mounted disk; UpdateMountCount counts every other value.
                /// </summary>
                public int diskId = -1;
                public DiskType diksType = DiskType.None;

                /// <summary>
                /// Sizes are kept as formatted text with group separators, or empty when unknown.
                /// </summary>
                [Column("Total Space", 100, typeof(IntSorting))]
                public string totalSize = "";

                [Column("Free Space", 100, typeof(IntSorting))]
                public string freeSpace = "";

                [Column("Used Space", 100, typeof(IntSorting))]
                public string usedSpace = "";

                [Column("Description", 200)]
                public string desc = "";
               

                public Disk(List<IGUIAction> actions, string key, IGUIAction doubleClick)
                {
                    this.key = key;
                    this.mountPoint = key;
                    DoubleClick = doubleClick;
                    ContextMenuActions.AddRange(actions);
                }                
            }
        }        

        /// <summary>
        /// Replaced as a whole by each full refresh, while AddDisk and DeleteDisk events change it
        /// in place.
        /// </summary>
        private DiskColection _diskCollection;
        /// <summary>
        /// Raised with the current collection after a full refresh and after each single add or
        /// remove.
        /// </summary>
        public event DiskColectionDeleage RefreshCollection;        
       
        public int MountedDiskCount
        {
            get
            {
                return _diskCollection.MountedDiskCount;
            }
        }
        private delegate void GetDiskCollectionDelegate(object sender, DiskColectionDeleage del);

        /// <summary>
        /// Off the UI thread the call is posted back asynchronously and returns at once, so callers
        /// on other threads do not wait for the refresh to finish.
        /// </summary>
        private void GetDiskCollection(object sender, DiskColectionDeleage del)
        {   
            if (_mainContainer.MainForm.InvokeRequired)
            {
                _mainContainer.MainForm.BeginInvoke(
                    new GetDiskCollectionDelegate(GetDiskCollection),
                    new object[] { sender, del });
                return;
            }
           // Shows a "Reading Disk State..." form while UpdateDrivesInfo runs with the given
           // sender and callback.
           WaitFormHelper.Wait<object, DiskColectionDeleage>(_mainContainer.MainForm,
                new DescriptionForm(_appIcon, "Reading Disk State..."), UpdateDrivesInfo, sender, del);
        }
        /// <summary>
        /// Builds a new collection rather than clearing the current one, so the grid keeps its old
        /// rows until the swap in the finally block.
        /// </summary>
        private void UpdateDrivesInfo(object sender, DiskColectionDeleage del)
        {
            DiskColection diskCollection = new DiskColection(_actions, _doubleClick,
                 _mountManager.CanProvideLog, _mountManager);
            try
            {
                lock (sync)
                {
                    // System disks are read first so that mounted-drive reports, which come
                    // second, overwrite the type, source and sizes of the same letter.
                    _mountManager.QuerySystemDisk(
                        new FoundSystemDiskDelegate(diskCollection.FoundSystemDisk));
                    _mountManager.QueryMountedDisk(
                        new FoundMountedDriveDelegate(diskCollection.FoundMountedDrive));
                }               
            }
            catch (dorlafen.Framework.ComplexException e)
            {
                log4net.LogManager.GetLogger(
                        this.GetType().Name).Error(e.Message);
            }
            finally
            {
                // The swap and the callback run in every case, so a query that threw part way
                // still publishes a partly filled collection; only ComplexException is caught and
                // logged, and any other exception still propagates after this.
                this._diskCollection = diskCollection;
                if (del != null)
                {
                    del.Invoke(diskCollection);
                }                
            }
        }

        /// <summary>
        /// Handles MountManager's AddDisk event by updating one row and raising RefreshCollection
        /// without a full query.
        /// </summary>
        void _mountManager_AddDisk(
            string mountpoint, int devId, DiskType diskType,
            SourceType sourceType, string relatedDisk, string description,
            long totalByres, long freeBytes, string pluginInfo)
        {
            // An exception from the update goes to the error observer instead of back into
            // MountManager, and RefreshCollection is then not raised.
            try
            {
                _diskCollection.FoundMountedDrive(
                                mountpoint, devId, diskType, sourceType,
                                relatedDisk, description, totalByres, freeBytes, pluginInfo);
                this.DiskColectionRefreshDeleage(this._diskCollection);
            }
            catch (Exception e)
            {
                ControlManager.ErrorObserver.OnError(e);
            }
        }

        /// <summary>
        /// Handles DeleteDisk by clearing the row for the mount point; an unknown mount point
        /// changes nothing but still raises RefreshCollection.
        /// </summary>
        void _mountManager_DeleteDisk(string mountpoint)
        {
            try
            {
                this._diskCollection.Remove(mountpoint);
                this.DiskColectionRefreshDeleage(this._diskCollection);
            }
            catch (Exception e)
            {
                ControlManager.ErrorObserver.OnError(e);
            }
        }

        /// <summary>
        /// Also the handler for MountManager's RefreshDisk event; the callback passed here raises
        /// RefreshCollection once the new collection is in place.
        /// </summary>
        public void Refresh()
        {
            try
            {
                GetDiskCollection(this,
                                        new DiskColectionDeleage(this.DiskColectionRefreshDeleage));
            }
            catch (Exception e)
            {
                ControlManager.ErrorObserver.OnError(e);
            }
        }

        private void DiskColectionRefreshDeleage(DiskColection col)
        {
            if (RefreshCollection != null)
            {
                RefreshCollection(col);
            }
        }

        private bool CanProvideLog(int diskId)
        {
            return _mountManager.CanProvideLog(diskId);
        }

        public List<IGUIAction> Actions
        {
            get
            {
                return _actions;
            }
        }
        /// <summary>
        /// The menu list collects every action built in the constructor; the toolbar list holds a
        /// subset.
        /// </summary>
        List<IGUIAction> _actions = new List<IGUIAction>();
        List<IGUIAction> _toolbarActions = new List<IGUIAction>();
        public List<IGUIAction> ToolBarActions
        {
            get
            {
                return _toolbarActions;
            }
        }
        /// <summary>
        /// Collects the actions registered in the constructor and is handed to each row as its
        /// double-click action.
        /// </summary>
        ContainerAction _doubleClick = new ContainerAction();

        /// <summary>
        /// Toggle action whose checked state comes from the autorun policy value under the current
        /// user's registry hive.
        /// </summary>
        private class CAutoMountButtonAction : BaseGUIAction
        {
            private const int _ENABLE_AUTORUN = 149;
            private const int _DISABLE_AUTORUN = 255;
            private const string _AUTORUN_PATH = @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";
            private const string _AUTORUN_VALUE = "NoDriveTypeAutoRun";

            private dorlafen.Controls.Forms.IMainContainer m_mainContainer;

            public CAutoMountButtonAction(dorlafen.Controls.Forms.IMainContainer mainContainer)
                : base("Enable Autorun", "", "View")
            {
                m_mainContainer = mainContainer;
            }
            public bool DisksAutoRunState
            {
                get
                {
                    try
                    {
                        // CreateSubKey opens the key, creating it if absent, even when only
                        // reading.
                        using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                            _AUTORUN_PATH))
                        {
                            // Any stored value other than _DISABLE_AUTORUN counts as enabled.
                            int val = (int)key.GetValue(_AUTORUN_VALUE);
                            if (val == _DISABLE_AUTORUN)
                            {
                                return false;
                            }
                            return true;
                        }
                    }
                    catch
                    {
                        // A missing or non-integer value makes the cast throw, so the state reads
                        // as enabled.
                        return true;
                    }
                }
                set
                {
                    try
                    {
                        using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                            _AUTORUN_PATH))
                        {

                            // The restart question comes before the value is written. Choosing Yes
                            // runs an immediate reboot once the new value is written.
                            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(m_mainContainer.MainForm,
                                "You need to restart your computer for changes to take effect. Do you want to restart now (all mounted images will be unmounted)?",
                                "Zenvador's P2 eXplorer",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning);

                            // Any registry or process failure in this block is reported; after a
                            // registry failure the checked state is left unchanged.
                            if (value)
                            {
                                key.SetValue(_AUTORUN_VALUE, _ENABLE_AUTORUN);
                            }
                            else
                            {
                                key.SetValue(_AUTORUN_VALUE, _DISABLE_AUTORUN);
                            }
                            // Raised after the write, so IsChecked, which rereads the registry,
                            // reports the new value.
                            this.OnCheckedChanged();

                            if (result == System.Windows.Forms.DialogResult.Yes)
                            {
                                System.Diagnostics.Process.Start("ShutDown", "/r /t 0");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ControlManager.ErrorObserver.OnError(e);
                    }

                }
            }
            /// <summary>
            /// Reads the registry on each call rather than caching the state.
            /// </summary>
            protected override bool IsChecked()
            {
                return DisksAutoRunState;
            }
            /// <summary>
            /// Writes the inverse of the value read from the registry just before.
            /// </summary>
            public override void Do(object obj)
            {
                DisksAutoRunState = !DisksAutoRunState;
            }
        }

        /// <summary>
        /// Toggle action that ties the checked state to whether an Md5Calculator instance exists.
        /// </summary>
        public class CCalculatorButtonAction : BaseGUIAction
        {
            MountManager m_manager;
            dorlafen.Controls.Forms.IMainContainer m_mainContainer;
            string m_appIcon;

            public Md5Calculator m_Md5Calculator;


            public CCalculatorButtonAction(MountManager manager, dorlafen.Controls.Forms.IMainContainer mainContainer, string appIcon) : base("Calculate MD5", "", "View")
            {
                m_manager = manager;
                m_mainContainer = mainContainer;
                m_appIcon = appIcon;
            }
            /// <summary>
            /// The getter tests only for an instance, so assigning the public m_Md5Calculator field
            /// also changes the checked state.
            /// </summary>
            public bool EnableCalculator
            {
                get
                {
                    return (m_Md5Calculator != null);
                }
                set
                {
                    if (value)
                    {
                        // Enabling twice keeps the first instance; disabling closes it before
                        // dropping the reference.
                        if (m_Md5Calculator == null)
                        {
                            m_Md5Calculator = new Md5Calculator(m_manager, m_mainContainer, m_appIcon);
                        }
                    }
                    else
                    {
                        if (m_Md5Calculator != null)
                        {
                            m_Md5Calculator.Close();
                            m_Md5Calculator = null;
                        }
                    }

                    // Raised on every assignment, even when the state did not change.
                    this.OnCheckedChanged();
                }
            }
            protected override bool IsChecked()
            {
                return EnableCalculator;
            }
            public override void Do(object obj)
            {
                EnableCalculator = !EnableCalculator;
            }


        }
        public MountControler.CCalculatorButtonAction m_CalculatorButtonAction;

        public IGUIAction AutoMountButtonAction;
      


        OpenViewActions viewAction;
        MountImageStorageAction _mountStorageAction;

        dorlafen.Controls.Configurator config;        
        string imagePath; //last image path

        MountManager _mountManager;
        string _appIcon;
        IMainContainer _mainContainer;
        private string _productName;
                   
        /// <summary>
        /// The order matters: the config is read before the action lists are built, so a stored
        /// true for "Calculator" creates the calculator during construction.
        /// </summary>
        public MountControler(string appIcon, IMainContainer mainContainer, MountManager mountManager, int viewState, bool autorunEnabled, bool fShowOpenView, bool useF5, string productName)
        {            
            _mountManager = mountManager;
            _productName = productName;
            _appIcon = appIcon;               
            _mainContainer = mainContainer;

		    // Gives the outer MountedDiskCount and the event handlers a collection to use before
		    // the first refresh replaces it.
		    _diskCollection = new DiskColection(_actions, _doubleClick,
                _mountManager.CanProvideLog, _mountManager);

            m_CalculatorButtonAction = new CCalculatorButtonAction(mountManager, mainContainer, appIcon);
            AutoMountButtonAction = new CAutoMountButtonAction(mainContainer);

            // Settings live in an XML file named after this assembly's file path with ".config"
            // appended.
            config = new dorlafen.Controls.Configurator(
                new dorlafen.Controls.XmlStorageManager(
                    System.Reflection.Assembly.GetExecutingAssembly().Location + ".config"));

            m_CalculatorButtonAction.EnableCalculator =
                            (bool)config.Get("Calculator", typeof(bool), false);

            imagePath = (string)config.Get("ImagePath", typeof(string), "");            

            _mainContainer.FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
                       
            _mountManager.AddDisk += new FoundMountedDriveDelegate(_mountManager_AddDisk);
            _mountManager.RefreshDisk += new InternalRefreshMountedDiskDelegate(Refresh);
            _mountManager.DeleteDisk += new InternalDeleteMountedDiskDelegate(_mountManager_DeleteDisk);
            _mountManager.CanUseWritableModeCheck += new CanUseWritableModeDelegate(_mountManager_CanUseWritableModeCheck);

			___log = log4net.LogManager.GetLogger(typeof(MountControler).Name);

            viewAction = new OpenViewActions(this, _appIcon, _mainContainer, fShowOpenView, mountManager);
            _actions.Add(new OnColumnsAction(mainContainer, "columns"));

            _actions.Add(new ColumnGroupingAction(mainContainer));
            _actions.Add(new FitGridAction(mainContainer));
            
            _actions.Add(new SplitGUIAction(""));

            // The view action is the same instance in the menu and the toolbar, so both share its
            // state.
            if (fShowOpenView)
            {
                _actions.Add(viewAction);
                _toolbarActions.Add(viewAction);

                _actions.Add(new SplitGUIAction(""));
                _toolbarActions.Add(new SplitGUIAction(""));
            }

            // The image mount action only exists with the Plugin flag; without it ShowMountFile
            // does nothing and double-click has only the Explorer action.
            if ((viewState & Plugin) != 0)
            {                
                _mountStorageAction = new MountImageStorageAction(
                    _appIcon, _mountManager, _mainContainer, this);

                _doubleClick.Register(_mountStorageAction);
                _actions.Add(_mountStorageAction);
                _toolbarActions.Add(_mountStorageAction);
            }

            if ((viewState & Remote) != 0)
            {
                // Menu and toolbar get separate instances of the remote, create, read, unmount and
                // unmount-all actions, unlike the view, image mount and Explorer actions, which
                // are shared.
                _actions.Add(new MountRemoteStorageAction(
                    _appIcon, _mountManager, _mainContainer));
                _toolbarActions.Add(new MountRemoteStorageAction(
                    _appIcon, _mountManager, _mainContainer));
            }

            if ((viewState & StorageCreate) != 0)
            {
                _actions.Add(new CreateForensicStorageAction(
                    _appIcon, _mountManager, _mainContainer));
                _toolbarActions.Add(new CreateForensicStorageAction(
                    _appIcon, _mountManager, _mainContainer));
            }
            _actions.Add(new SplitGUIAction(""));

            _actions.Add(new UnmountAction(_appIcon, _mountManager, _mainContainer));
            _actions.Add(new UnmountAllAction(_appIcon, _mountManager, _mainContainer, this));  

            _toolbarActions.Add(new SplitGUIAction(""));
            _toolbarActions.Add(new UnmountAction(_appIcon, _mountManager, _mainContainer));
            _toolbarActions.Add(new UnmountAllAction(_appIcon, _mountManager, _mainContainer, this));  

            _actions.Add(new SplitGUIAction("File"));
            _toolbarActions.Add(new SplitGUIAction("File"));

            if ((viewState & Plugin) != 0)
            {
                _actions.Add(new ReadForensicStorageAction(
                    _appIcon, _mountManager, _mainContainer));
                _toolbarActions.Add(new ReadForensicStorageAction(
                    _appIcon, _mountManager, _mainContainer));
            }

            ExplorerToAction exploreFolderAction = new ExplorerToAction(_appIcon, _mountManager, _mainContainer);
            _actions.Add(exploreFolderAction);
            _toolbarActions.Add(exploreFolderAction);
            // Registered after the image mount action, so the container holds both when the Plugin
            // flag is set.
            _doubleClick.Register(exploreFolderAction);

            _actions.Add(new SplitGUIAction(""));

            _actions.Add(m_CalculatorButtonAction);

            _actions.Add(this.AutoMountButtonAction);

            _actions.Add(new SplitGUIAction(""));

            // Both refresh actions get F5 as their key only when useF5 is set, otherwise
            // Keys.None.
            _actions.Add(new RefreshAction(appIcon, this, _mainContainer, viewAction, useF5 ? Keys.F5 : Keys.None));
            _toolbarActions.Add(new SplitGUIAction(""));

            _toolbarActions.Add(new RefreshAction(appIcon, this, _mainContainer, viewAction, useF5 ? Keys.F5 : Keys.None));
                       
        }

        /// <summary>
        /// Uses a synchronous Invoke, unlike the refresh path, because MountManager needs the
        /// answer before it continues.
        /// </summary>
        bool _mountManager_CanUseWritableModeCheck()
        {
            if (_mainContainer.MainForm.InvokeRequired)
            {
                return (bool)_mainContainer.MainForm.Invoke(new CanUseWritableModeDelegate(_mountManager_CanUseWritableModeCheck));
            }
            // No is the default button, so pressing Enter answers false and the storage stays
            // read-only.
            return DialogResult.Yes == MessageBox.Show(_mainContainer.MainForm, 
                "Would you like to make the mounted storage writable by the " + _productName + "?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2);
        }

        public dorlafen.Controls.Configurator Config
        {
            get
            {
                return config;
            }
        }
                
        /// <summary>
        /// Saves the two settings read in the constructor and flushes them before the form goes
        /// away.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            config.Register("ImagePath", imagePath);
            config.Register("Calculator", m_CalculatorButtonAction.EnableCalculator);

            config.Flush();
                    
            // Detaches the AddDisk, RefreshDisk and DeleteDisk handlers so MountManager no longer
            // calls into this controller.
            _mainContainer.MainForm.FormClosing -= new FormClosingEventHandler(MainForm_FormClosing);
            _mountManager.AddDisk -= new FoundMountedDriveDelegate(_mountManager_AddDisk);
            _mountManager.RefreshDisk -= new InternalRefreshMountedDiskDelegate(Refresh);
            _mountManager.DeleteDisk -= new InternalDeleteMountedDiskDelegate(_mountManager_DeleteDisk);   
                                 
        }

        public void OpenView()
        {
            viewAction.Do(this);
        }

        /// <summary>
        /// Mounts an image on a free letter; a null path, no free row or no image mount action
        /// leaves it doing nothing.
        /// </summary>
        public void ShowMountFile(string pathOfImage)
        {
            if(pathOfImage == null) return;
            DiskColection.Disk drive = null;
            // Takes the first Free row the Hashtable yields, which need not be the lowest free
            // letter.
            foreach (DiskColection.Disk disk in _diskCollection.List)
            {
                if(disk.sourceType == SourceType.Free)
                {
                    drive = disk;
                    break;
                }
            }

            if (drive != null && _mountStorageAction != null)
            {
                _mountStorageAction.Do(this, drive.mountPoint, pathOfImage);
            }
        }
        private static log4net.ILog ___log = null;
        /// <summary>
        /// The value set here is what gets stored under "ImagePath" when the main form closes.
        /// </summary>
        public string ImagePath {
            get {                
                return this.imagePath;
            }
            set {
                this.imagePath = value;
            }
        }
    }
}
