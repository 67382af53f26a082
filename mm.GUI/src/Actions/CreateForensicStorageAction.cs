/*
 * Adds a one-disk rule for mount actions and uses it to offer forensic storage creation on a free
 * disk. CreateForensicStorageAction passes its forensic storage manager as the base mount manager,
 * so it gets the same refresh wiring, and it opens a modal form for the selected disk's mount
 * point.
 */
using ver;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Utils;
using dorlafen.Controls;

namespace mm.GUI.Actions
{
    public abstract class BaseMountStorageAction : BaseStorageAction
    {
        public BaseMountStorageAction(string name, string iconName, string groupName, IMainContainer mainContainer, IMountManager mountManager, string appIconName)
            : base(name, iconName, groupName, mainContainer, mountManager, appIconName)
        { }

        /// <summary>
        /// Needs the base disk check, exactly one selected item and a Free source type; selecting
        /// two disks disables it.
        /// </summary>
        protected override bool IsEnable()
        {
            bool baseEnable = base.IsEnable();
            if (!baseEnable)
                return baseEnable;
            if (Lenght != 1)
                return false;

            return this[0].sourceType == SourceType.Free;
        }
    }

    public class CreateForensicStorageAction : BaseMountStorageAction
    {
        IForensicStorageManager _forensicStorageManager;

        public CreateForensicStorageAction(string appIconName, IForensicStorageManager forensicStorageManager, IMainContainer mainContainer)
            : base("Create Forensic Storage...", "create_storage", "File", mainContainer, forensicStorageManager, appIconName)
        {
            _appIconName = appIconName;
            _forensicStorageManager = forensicStorageManager;
            _mainContainer = mainContainer;
            _mainContainer.SelectedItemChanged += new SelectedItemChangedHandler(_mainContainer_SelectedItemChanged);
        }

        protected override bool IsEnable()
        {
            // This is checked first, so without the mount driver the selection is never inspected.
            if (!_forensicStorageManager.MountDriverIsPresent)
                return false;
            return base.IsEnable();
        }

        public override void Do(object obj)
        {
            // Relies on one Disk being selected, as IsEnable requires; the form is disposed once
            // the modal dialog closes.
            CreateForensicStorageForm form = new CreateForensicStorageForm(this[0].mountPoint, _forensicStorageManager, _appIconName);
            form.ShowDialog(_mainContainer.MainForm);
            form.Dispose();
        }
    }
}
