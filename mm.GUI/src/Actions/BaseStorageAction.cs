/*
 * Acts on disks selected in the main container. The constructor subscribes to selection changes
 * and to the mount manager's add, delete and refresh events, and each of these triggers
 * OnEnableChanged so the host can check IsEnable again. Lenght and the indexer read the current
 * selection as an object array for subclasses. When the form closes, the handlers are detached.
 */
using System.Windows.Forms;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;

namespace mm.GUI.Actions
{
	public abstract class BaseStorageAction : BaseGUIAction
	{
		protected string _appIconName;
		protected IMainContainer _mainContainer;
        IMountManager _mountManager;

		public BaseStorageAction(string name, string iconName, string groupName, IMainContainer mainContainer, IMountManager mountManager, string appIconName)
			: base(name, iconName, groupName)
		{
			_appIconName = appIconName;
			_mainContainer = mainContainer;
			_mainContainer.FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
			_mainContainer.SelectedItemChanged += new SelectedItemChangedHandler(_mainContainer_SelectedItemChanged);
            _mountManager = mountManager;
            _mountManager.AddDisk += new FoundMountedDriveDelegate(_mountManager_AddDisk);
            _mountManager.DeleteDisk += new InternalDeleteMountedDiskDelegate(_mountManager_DeleteDisk);
            _mountManager.RefreshDisk += new InternalRefreshMountedDiskDelegate(_mountManager_RefreshDisk);
		}

		/// <summary>
		/// Enabled only when the selection is a non-empty object array whose first element is a
		/// Disk; the later elements are not checked here.
		/// </summary>
		protected override bool IsEnable()
		{
			object[] selectedObjects = _mainContainer.SelectedItem as object[];
            if (selectedObjects == null)
				return false;
			if (selectedObjects.Length == 0)
				return false;
            return selectedObjects[0] is MountControler.DiskColection.Disk;
		}

        /// <summary>
        /// Counts the selected objects, giving 0 when the selection is not an object array,
        /// including when it is null.
        /// </summary>
        protected int Lenght
        {
            get
            {
                object[] selectedObjects = _mainContainer.SelectedItem as object[];
			    if (selectedObjects == null)
            		return 0;
			   return selectedObjects.Length;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the selection is missing, the index is past the
        /// end, or the element is not a Disk; with two items selected, this[2] gives null.
        /// </summary>
        protected MountControler.DiskColection.Disk this[int index]
        {
            get
            {
                object[] selectedObjects = _mainContainer.SelectedItem as object[];
			    if (selectedObjects == null)
            		return null;
			    if (selectedObjects.Length <= index)
            		return null;
                return selectedObjects[index] as MountControler.DiskColection.Disk;
            }
        }

		protected void _mainContainer_SelectedItemChanged(object SelectedItem)
		{
			OnEnableChanged();
		}

		delegate void EmptyDelegate();
	    /// <summary>
	    /// Control.Invoke runs OnEnableChanged on the main form's UI thread and blocks until it
	    /// finishes, so these handlers work whatever thread raises the events.
	    /// </summary>
	    void _mountManager_RefreshDisk()
	    {
            _mainContainer.MainForm.Invoke(new EmptyDelegate(base.OnEnableChanged));
	    }
    
	    void _mountManager_DeleteDisk(string mountpoint)
	    {
            _mainContainer.MainForm.Invoke(new EmptyDelegate(base.OnEnableChanged));
	    }
    
	    void _mountManager_AddDisk(string mountPoint, int diskId, DiskType diskType, SourceType sourceType, string relatedPhysical, string desc, long totalBytes, long freeBytes, string pluginInfo)
	    {
            _mainContainer.MainForm.Invoke(new EmptyDelegate(base.OnEnableChanged));
	    }
		
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			_mainContainer.MainForm.FormClosing -= new FormClosingEventHandler(MainForm_FormClosing);
			_mainContainer.SelectedItemChanged -= new SelectedItemChangedHandler(_mainContainer_SelectedItemChanged);
            _mountManager.AddDisk -= new FoundMountedDriveDelegate(_mountManager_AddDisk);
            _mountManager.DeleteDisk -= new InternalDeleteMountedDiskDelegate(_mountManager_DeleteDisk);
            _mountManager.RefreshDisk -= new InternalRefreshMountedDiskDelegate(_mountManager_RefreshDisk);
		}
	}
}
