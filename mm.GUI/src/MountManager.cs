/*
 * Wraps a native mount library loaded from a DLL. It mounts plugin images, remote images and
 * forensic storage containers, unmounts them, reads storage logs and hashes files, passing each
 * native status to ComplexException.Dispatch. Native callbacks for added, refreshed and removed
 * disks go through private functions to handler fields exposed as events, and they stop firing
 * once the instance is disposed. The native handle self is created in the constructor and passed
 * to most calls; Dispose releases it, the module and the DLL. Mounts are recorded by disk id so
 * unmounts can raise matching log events, and remote source queries are forwarded to an optional
 * IRemoteSourceManager.
 */
using System;
using System.Runtime.InteropServices;
using dorlafen.Framework.Utils;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using dorlafen.Framework;

namespace mm.GUI
{
    public class MountManager : IDisposable, IForensicStorageManager, IRemoteMountManager, IMountManager, IRemoteSourceManager
    {
        public delegate void InternalDeleteMountedDelegate();

        public delegate void InternalDeleteMountedDiskPerIdDelegate(Int32 diskId, byte[] md5, string imagePath);

        /// <summary>
        /// Each of these events only stores handlers in a private field. Native callbacks reach
        /// AddDisk, RefreshDisk and DeleteDisk through AddDiskFunc, RefreshFunc and
        /// DiskUnmontedFunc.
        /// </summary>
        public event FoundMountedDriveDelegate AddDisk
        {
            add { addDiskHandlers += value; }
            remove { addDiskHandlers -= value; }
        }

        public event InternalRefreshMountedDiskDelegate RefreshDisk
        {
            add { refreshDiskHandlers += value; }
            remove { refreshDiskHandlers -= value; }
        }

        public event InternalDeleteMountedDiskDelegate DeleteDisk
        {
            add { deleteDiskHandlers += value; }
            remove { deleteDiskHandlers -= value; }
        }
        public event CanUseWritableModeDelegate CanUseWritableModeCheck
        {
            add { canUseWritableModeHandlers += value; }
            remove { canUseWritableModeHandlers -= value; }
        }
        /// <summary>
        /// Fires only when a native unmount reports a valid hash, with the disk id, that hash and
        /// the image path.
        /// </summary>
        public event InternalDeleteMountedDiskPerIdDelegate DeleteDiskPerId
        {
            add { deleteDiskPerIdDel += value; }
            remove { deleteDiskPerIdDel -= value; }
        }

        /// <summary>
        /// Raised after a bulk unmount, before the remote and log maps are cleared.
        /// </summary>
        public event InternalDeleteMountedDelegate DeleteDiskAll
        {
            add { deleteDiskAllDel += value; }
            remove { deleteDiskAllDel -= value; }
        }

        /// <summary>
        /// Raised by Mount and MountRemote with the new disk's log entry.
        /// </summary>
        public event InternalMountLog MountLog
        {
            add { mountLogDel += value; }
            remove { mountLogDel -= value; }
        }

        /// <summary>
        /// Raised on unmounting a disk that has a log entry, before that entry is dropped.
        /// </summary>
        public event InternalMountLog UnMountLog
        {
            add { unMountLogDel += value; }
            remove { unMountLogDel -= value; }
        }

        public event InternalDeleteMountedDelegate UnMountAllLog
        {
            add { unMountAllLogDel += value; }
            remove { unMountAllLogDel -= value; }
        }

        /// <summary>
        /// Raised only after a forensic storage container was created and formatted.
        /// </summary>
        public event InternalMountLog CreateForensicStorageLog
        {
            add { createForensicStorageLogDel += value; }
            remove { createForensicStorageLogDel -= value; }
        }

        /// <summary>
        /// addDel, refreshDel, deleteDel and canUseWritableModeDel hold the callbacks given to the
        /// native constructor, keeping them reachable while this instance lives. The other fields
        /// hold event subscribers.
        /// </summary>
        private FoundMountedDriveDelegate addDel;
        private FoundMountedDriveDelegate addDiskHandlers;
        private InternalRefreshMountedDiskDelegate refreshDel;
        private InternalRefreshMountedDiskDelegate refreshDiskHandlers;
        private InternalDeleteMountedDiskDelegate deleteDel;
        private InternalDeleteMountedDiskDelegate deleteDiskHandlers;
        private CanUseWritableModeDelegate canUseWritableModeDel;
        private CanUseWritableModeDelegate canUseWritableModeHandlers;
        private InternalDeleteMountedDiskPerIdDelegate deleteDiskPerIdDel;
        private InternalDeleteMountedDelegate deleteDiskAllDel;
        private InternalMountLog mountLogDel;
        private InternalMountLog unMountLogDel;
        private InternalDeleteMountedDelegate unMountAllLogDel;
        private InternalMountLog createForensicStorageLogDel;

        /// <summary>
        /// Does nothing when nobody subscribes or after Dispose has set fDisposed.
        /// </summary>
        private void RefreshFunc()
        {
            if (refreshDiskHandlers != null && !fDisposed)
                refreshDiskHandlers();
        }

        /// <summary>
        /// Log entry for one mounted object. The second constructor is for local objects: it sets
        /// agentId to 0 and uses the path as imageName.
        /// </summary>
        public class MountLogInfo
        {
            public readonly Int32 diskId;
            public readonly string mountPoint;
            public readonly Int32 agentId;
            public readonly string imageName;
            public readonly ObjectType objectType;

            public MountLogInfo(Int32 diskId, Int32 agentId, string mountPoint, string ImageName, ObjectType objectType)
            {
                this.diskId = diskId;
                this.agentId = agentId;
                this.mountPoint = mountPoint;
                this.objectType = objectType;
                this.imageName = ImageName;
            }

            public MountLogInfo(Int32 diskId, string path, string mountPoint, ObjectType objectType)
                : this(diskId, 0, mountPoint, path, objectType)
            {
            }
        }
        public enum ObjectType
        {
            Plugin,
            ForensicStorage,
            LogicalVolume,
            PhysicalVolume
        }
        /// <summary>
        /// Base letter for drive indexes. Create subtracts it from a mount point's first character,
        /// so 'E' gives 4.
        /// </summary>
        const char _START_MOUNT_POINT = 'A';
        const Int32 _FMT_ID = 65535;
        public delegate void InternalMountLog(MountLogInfo info);

        private MountManagerWraper _mountManagerWraper;
        private NativeDllLoader _loader;
        /// <summary>
        /// Optional. When it is null, the remote methods throw and HasSource reads false.
        /// </summary>
        IRemoteSourceManager _remoteSourceManager;

        private log4net.ILog __log;
        /// <summary>
        /// Set last in Dispose; the callback functions check it so no event is raised afterwards.
        /// </summary>
        private bool fDisposed;
        private void AddDiskFunc(string mountpoint, Int32 devId, DiskType diskType, SourceType sourceType, string relatedDisk, string description, long totalBytes, long freeBytes, string pluginInfo)
        {
            if (addDiskHandlers != null && !fDisposed)
                addDiskHandlers(mountpoint, devId, diskType, sourceType, relatedDisk, description, totalBytes, freeBytes, pluginInfo);
        }

        private void DiskUnmontedFunc(string mountpoit)
        {
            if (deleteDiskHandlers != null && !fDisposed)
                deleteDiskHandlers(mountpoit);
        }

        /// <summary>
        /// Log entries keyed by disk id, added by Mount, MountRemote and Create. Dictionary.Add
        /// throws for an id already present, so an id must be unmounted before it is recorded
        /// again.
        /// </summary>
        private Dictionary<int, MountLogInfo> storagesLogMap = new Dictionary<int, MountLogInfo>();
        /// <summary>
        /// Native instance handle; it stays zero until a native constructor fills it.
        /// </summary>
        private IntPtr self = IntPtr.Zero;
        public readonly object SyncObject = new object();

        /// <summary>
        /// When the driver is absent, the constructor destroys the native instance and returns
        /// early without a version check or refresh. MountDriverIsPresent then reads false, and
        /// Dispose does not destroy self again.
        /// </summary>
        public MountManager(string dllName, IRemoteSourceManager remoteSourceManager, bool fLocal, RegisterType registerType)
        {
            __log = log4net.LogManager.GetLogger(this.GetType().Name);

            m_registerType = registerType;
            // HasSourceChanged is forwarded only when a remote manager is given.
            if (remoteSourceManager != null)
            {
                _remoteSourceManager = remoteSourceManager;
                _remoteSourceManager.HasSourceChanged += new EventHandler(_remoteSourceManager_HasSourceChanged);
            }
            _loader = new NativeDllLoader(dllName);
            // The callbacks are stored in fields before being handed to native code, so the
            // delegates outlive the call.
            addDel = AddDiskFunc;
            refreshDel = RefreshFunc;
            deleteDel = DiskUnmontedFunc;
            canUseWritableModeDel = CanUseWritableModeFunc;
            _mountManagerWraper = new MountManagerWraper(_loader);
            
            __log.Info("Initializing mount module");
            // This step runs before the try, so if it fails Dispose is not called here.
            ComplexException.Dispatch(_loader, _mountManagerWraper.InitializeMount());
            __log.Info("Initializeded mount module as local");
            try
            {
                if (fLocal)
                {
                    __log.Info("Loading mount module as local");
                    // Only the local constructor receives the writable-mode callback; the service
                    // constructor gets the three disk callbacks only.
                    ComplexException.Dispatch(_loader, _mountManagerWraper.CounstructorLocal(addDel, refreshDel, deleteDel, canUseWritableModeDel, ref self));
                    __log.Info("Loaded mount module as local");
                }
                else
                {
                    __log.Info("Loading mount module as service");
                    ComplexException.Dispatch(_loader, _mountManagerWraper.CounstructorService(addDel, refreshDel, deleteDel, ref self));
                    __log.Info("Loaded mount module as service");
                }
                // A zero handle is treated as a failure and goes to the catch.
                if (self == IntPtr.Zero) throw new Exception("Can't load mount manager");
                ComplexException.Dispatch(_loader, _mountManagerWraper.MountDriverIsPresent(self, ref m_driver_is_present));
                if (!m_driver_is_present)
                {
                    __log.Info("Unloading mount module");
                    ComplexException.Dispatch(_loader, _mountManagerWraper.Destructor(self));
                    __log.Info("Unloaded mount module");
                    return;
                }
                bool fValidVersion = false;
                // The version check and first refresh run only when the driver is present. A
                // mismatch throws into the catch, which disposes.
                ComplexException.Dispatch(_loader, _mountManagerWraper.CheckVersion(self, ver.ProtocolVersion.Number, ref fValidVersion));
                if (!fValidVersion) throw new Exception("Invalid protocol version");
                ComplexException.Dispatch(_loader, _mountManagerWraper.RefreshLogicalDisks(self));
            }
            catch
            {
                // A failed construction releases the instance, the module and the DLL.
                Dispose();
                throw;
            }
        }

        public event EventHandler HasSourceChanged;
        void _remoteSourceManager_HasSourceChanged(object sender, EventArgs e)
        {
            if (HasSourceChanged != null)
                HasSourceChanged(sender, e);
        }

        /// <summary>
        /// Without subscribers the answer is false. With several, the multicast call returns the
        /// last handler's result.
        /// </summary>
        private bool CanUseWritableModeFunc()
        {
            return canUseWritableModeHandlers != null ? canUseWritableModeHandlers() : false;
        }

        /// <summary>
        /// The native instance is destroyed before the module is deinitialized, and both happen
        /// before the DLL is unloaded.
        /// </summary>
        public void Dispose()
        {
            __log.Info("Unloading mount module");
            // Without the driver the constructor has already destroyed the instance.
            if (m_driver_is_present)
                ComplexException.Dispatch(_loader, _mountManagerWraper.Destructor(self));
            __log.Info("Unloaded mount module");

            ComplexException.Dispatch(_loader, _mountManagerWraper.DeInitializeMount());
            _loader.Dispose();
            fDisposed = true;
        }
        #region IMountManager Members
        private RegisterType m_registerType;
        private bool m_driver_is_present;

        public RegisterType RegisterType { get { return m_registerType; } set { m_registerType = value; } }
        public bool MountDriverIsPresent { get { return m_driver_is_present; } }
        /// <summary>
        /// Native code returns a buffer pointer and a length, and the length must be exactly 16.
        /// The bytes are copied into a managed array, then the native buffer is released with
        /// FreeCoTaskMem. Progress is reported through del.
        /// </summary>
        public byte[] CalculateMD5(string filePatn, MountManagerWraper.OnProcessDelegate del)
        {
            __log.Info("CalculateMD5 calling for file: " + filePatn);
            IntPtr md5Ptr = new IntPtr();
            Int32 len = 0;
            ComplexException.Dispatch(_loader, _mountManagerWraper.CalculateMd5(filePatn, ref md5Ptr, ref len, del));
            if (md5Ptr == IntPtr.Zero) throw new Exception("Invalid md5 data");
            if (len != MD5Length) throw new Exception("Invalid md5 size");
            byte[] md5 = new byte[len];
            Marshal.Copy(md5Ptr, md5, 0, len);
            Marshal.FreeCoTaskMem(md5Ptr);
            __log.Info("CalculateMD5 called for file: " + filePatn);
            return md5;   
        }
        /// <summary>
        /// Size of the path buffer handed to the unmount calls.
        /// </summary>
        private const Int32 MaxFilePath = 255;
        private const Int32 MD5Length = 16;
        public void QueryMountedDisk(FoundMountedDriveDelegate del)
        {
            __log.Info("QueryMountedDisk calling");
            ComplexException.Dispatch(_loader, _mountManagerWraper.QueryMountedDisks(self, del));
            __log.Info("QueryMountedDisk called");
        }
        public void QuerySystemDisk(FoundSystemDiskDelegate del)
        {
            __log.Info("QuerySystemDisk calling");
            ComplexException.Dispatch(_loader, _mountManagerWraper.QuerySystemDisk(del));
            __log.Info("QuerySystemDisk called");
        }

        /// <summary>
        /// imagePath is a 255-character buffer of NULs that native code fills, and the text is cut
        /// at the first NUL, so a path followed by NULs keeps only the path. DeleteDiskPerId is
        /// raised only when fValid is nonzero. Removing the remote entry also works for a local
        /// disk, since Dictionary.Remove returns false for a missing key.
        /// </summary>
        public void Unmount(string mountPoint, Int32 diskId)
        {
            __log.Info("Unmount calling");
            byte[] md5 = new byte[MD5Length];
            Int32 fValid = 0;
            string imagePath = new string('\0', MaxFilePath);
            ComplexException.Dispatch(_loader, _mountManagerWraper.UnmountImage(self, mountPoint, imagePath, md5, imagePath.Length, ref fValid, diskId));
            imagePath = imagePath.Remove(imagePath.IndexOf('\0'));
            if (deleteDiskPerIdDel != null && fValid != 0)
                deleteDiskPerIdDel(diskId, md5, imagePath);
            m_remoteDisk.Remove(diskId);
            if (storagesLogMap.ContainsKey(diskId))
            {
                if (unMountLogDel != null)
                    unMountLogDel(storagesLogMap[diskId]);

                storagesLogMap.Remove(diskId);
            }
            __log.Info("Unmount called");
        }
        /// <summary>
        /// Same steps as Unmount, but through the native forced unmount. Create also uses it to
        /// drop a container that was not formatted.
        /// </summary>
        public void UnmountAnyway(string mountPoint, Int32 diskId)
        {
            __log.Info("UnmountAnyway calling");
            byte[] md5 = new byte[MD5Length];
            Int32 fValid = 0;
            string imagePath = new string('\0', MaxFilePath);
            ComplexException.Dispatch(_loader, _mountManagerWraper.UnmountImageAnyway(self, mountPoint, imagePath, md5, imagePath.Length, ref fValid, diskId));
            imagePath = imagePath.Remove(imagePath.IndexOf('\0'));
            if (deleteDiskPerIdDel != null && fValid != 0)
                deleteDiskPerIdDel(diskId, md5, imagePath);
            m_remoteDisk.Remove(diskId);
            if (storagesLogMap.ContainsKey(diskId))
            {
                if (unMountLogDel != null)
                    unMountLogDel(storagesLogMap[diskId]);

                storagesLogMap.Remove(diskId);
            }
            __log.Info("UnmountAnyway called");
        }
        /// <summary>
        /// After the native bulk unmount, subscribers are told, then the remote and log maps are
        /// emptied. UnMountAllLog fires once, not once per logged disk.
        /// </summary>
        public void UnmountAll()
        {
            __log.Info("UnmountAll calling");
            ComplexException.Dispatch(_loader, _mountManagerWraper.UnmountImageAll(self));
            if (deleteDiskAllDel != null)
                deleteDiskAllDel();
            m_remoteDisk.Clear();
            if (unMountAllLogDel != null)
                unMountAllLogDel();

            storagesLogMap.Clear();
            __log.Info("UnmountAll called");
        }
        /// <summary>
        /// Forced form of UnmountAll, with the same steps afterwards.
        /// </summary>
        public void UnmountAlAnyway()
        {
            __log.Info("UnmountAlAnyway calling");
            ComplexException.Dispatch(_loader, _mountManagerWraper.UnmountImageAllAnyway(self));
            if (deleteDiskAllDel != null)
                deleteDiskAllDel();
            m_remoteDisk.Clear();
            if (unMountAllLogDel != null)
                unMountAllLogDel();

            storagesLogMap.Clear();
            __log.Info("UnmountAlAnyway called");
        }
        /// <summary>
        /// Creates a container, then formats it as NTFS, asking the user after each failed format
        /// whether to try again. On success it refreshes the disk list, records the log entry and
        /// raises CreateForensicStorageLog. If the user declines, the container is force-unmounted
        /// and its file deleted.
        /// </summary>
        public void Create(IWin32Window window, string path, string mountPoint, string password, long size)
        {
            __log.Info("Create calling");
            Int32 diskId = 0;
            ComplexException.Dispatch(_loader, _mountManagerWraper.CreateForensicStorage(self, path, password, size, mountPoint, ref diskId));

            Int32 result = -1;
            do
            {
                // This result is not passed to Dispatch, and zero means success. The drive index
                // comes from the first character, so "F:" gives 'F' - 'A' = 5; an empty mount
                // point throws here.
                result = _mountManagerWraper.FormatDriveAsNTFS(window.Handle, mountPoint[0] - _START_MOUNT_POINT, _FMT_ID, 0);
            } while (result != 0 && DialogResult.Yes == MessageBox.Show(window, "The forensic storage container can't be created without formating. Do you want format the forensic storage container?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question));

            if (result == 0)
            {
                // Raised directly, without the fDisposed check that RefreshFunc makes.
                if (refreshDiskHandlers != null)
                    refreshDiskHandlers();
                MountLogInfo info = new MountLogInfo(diskId, path, mountPoint, ObjectType.ForensicStorage);
                storagesLogMap.Add(diskId, info);
                if (createForensicStorageLogDel != null)
                    createForensicStorageLogDel(info);
            }
            else
            {
                UnmountAnyway(mountPoint, diskId);
                if (File.Exists(path))
                    File.Delete(path);
            }
            __log.Info("Create called");
        }

        public bool CanProvideLog(int diskId)
        {
            bool fValue = false;
            __log.Info("CanProvideLog calling");
            ComplexException.Dispatch(_loader, _mountManagerWraper.CanProvideForensicStorageLog(self, diskId, ref fValue));
            __log.Info("CanProvideLog called");
            return fValue;
        }

        public long LogSize(string mountPoint)
        {
            long size = 0;
            __log.Info("LogSize calling");
            ComplexException.Dispatch(_loader, _mountManagerWraper.GetLogSizeForensicStorage(self, mountPoint, ref size));
            __log.Info("LogSize called");
            return size;
        }

        /// <summary>
        /// A zero size returns an empty string without calling native code. Otherwise the returned
        /// pointer is read as a NUL-terminated UTF-16 string and then freed, and a null pointer
        /// also yields an empty string.
        /// </summary>
        public string ReadLog(string mountPoint, long position, int size)
        {
            __log.Info("ReadLog calling");
            string log = "";
            if (size == 0) return log;
            IntPtr str = IntPtr.Zero;
            int realSize = 0;
            ComplexException.Dispatch(_loader, _mountManagerWraper.ReadLogForensicStorage(self, mountPoint, ref str, position, size, ref realSize));
            if (str != IntPtr.Zero)
            {
                log = Marshal.PtrToStringUni(str);
                Marshal.FreeCoTaskMem(str);
            }
            __log.Info("ReadLog called");
            return log;
        }
        public void QueryPlugins(string path, InternalPluginFoundDelegate del)
        {
            __log.Info("QueryPlugins calling");
            ComplexException.Dispatch(_loader, _mountManagerWraper.QueryPlugins(self, path, del));
            __log.Info("QueryPlugins called");
        }
        /// <summary>
        /// With an ImageInfo, its stored hash and length go to the native mount and the new disk id
        /// is written back. That id is how Md5Calculator later matches the DeleteDiskPerId event.
        /// Without an ImageInfo, null and 0 are passed.
        /// </summary>
        public void Mount(string imageName, string password, string pointName, string pluginName, string pluginFolderName, bool isPhysicalDrive, Md5Calculator.ImageInfo info)
        {
            __log.Info("Mount calling");
            Int32 diskId = 0;

            if (info != null)
            {
                ComplexException.Dispatch(_loader, _mountManagerWraper.MountPluginImage(self, imageName, password, pointName, pluginName, pluginFolderName, isPhysicalDrive ? 1 : 0, ref diskId, info.md5, info.md5.Length));
            }
            else
            {
                ComplexException.Dispatch(_loader, _mountManagerWraper.MountPluginImage(self, imageName, password, pointName, pluginName, pluginFolderName, isPhysicalDrive ? 1 : 0, ref diskId, null, 0));
            }
            if (info != null)
            {
                info.diskId = diskId;
            }
            MountLogInfo logInfo = new MountLogInfo(diskId, imageName, pointName, ObjectType.Plugin);
            storagesLogMap.Add(diskId, logInfo);
            if (mountLogDel != null)
                mountLogDel(logInfo);
            __log.Info("Mount called");
        }
        #endregion
        #region IRemoteSourceManager Members

        /// <summary>
        /// The remote methods below forward to the remote source manager and throw when none was
        /// given.
        /// </summary>
        public void QueryHost(HostFoundDelegate del)
        {
            __log.Info("QueryHost calling");
            if (_remoteSourceManager == null) throw new Exception("Not support");
            _remoteSourceManager.QueryHost(del);
            __log.Info("QueryHost called");
        }

        public void QueryPhysicalDrive(int id, FoundPhysicalDriveDelegate del)
        {
            __log.Info("QueryPhysicalDrive calling");
            if (_remoteSourceManager == null) throw new Exception("Not support");
            _remoteSourceManager.QueryPhysicalDrive(id, del);
            __log.Info("QueryPhysicalDrive called");
        }

        public void QueryLogicalDrive(int id, FoundLogicalDriveDelegate del)
        {
            __log.Info("QueryLogicalDrive calling");
            if (_remoteSourceManager == null) throw new Exception("Not support");
            _remoteSourceManager.QueryLogicalDrive(id, del);
            __log.Info("QueryLogicalDrive called");
        }

        public bool HasSource
        {
            get {
                if (_remoteSourceManager == null) return false;
                return _remoteSourceManager.HasSource; 
            }
        }

        public void CreateImage(int agentID, string ImageName, bool isPhysicalDrive, GetSessionIdDelegate sidcallback, ref IImageGuard pImage)
        {
            __log.Info("CreateImage calling");
            if (_remoteSourceManager == null) throw new Exception("Not support");
            _remoteSourceManager.CreateImage(agentID, ImageName, isPhysicalDrive, sidcallback, ref pImage);
            __log.Info("CreateImage called");
        }
        /// <summary>
        /// Session-id callbacks of remote disks, keyed by disk id. Unmounts remove entries, and
        /// bulk unmounts clear the map.
        /// </summary>
        Dictionary<Int32, GetSessionIdDelegate> m_remoteDisk = new Dictionary<int, GetSessionIdDelegate>();
        /// <summary>
        /// Builds a source image through the remote manager, mounts it, then records the session
        /// callback and the log entry. An image that is null or has a zero pointer throws before
        /// mounting. The finally block deletes the image on every path, including when CreateImage
        /// or the mount throws.
        /// </summary>
        public void MountRemote(Int32 agentID, string ImageName, string PointName, bool isPhysicalDrive, GetSessionIdDelegate sidcallback)
        {
            __log.Info("MountRomote calling");
            IImageGuard pImage = null;
            try
            {
                CreateImage(agentID, ImageName, isPhysicalDrive, sidcallback, ref pImage);
                if (pImage == null || pImage.Ptr == IntPtr.Zero) throw new Exception("Can't create source image");
                Int32 diskId = 0;
                ComplexException.Dispatch(_loader, _mountManagerWraper.MountRemoteImage(self, pImage.Ptr, PointName, ref diskId));
                pImage.Release();
                // An existing entry for this id is replaced, so Add does not throw.
                if (m_remoteDisk.ContainsKey(diskId)) m_remoteDisk.Remove(diskId);
                m_remoteDisk.Add(diskId, sidcallback);
                MountLogInfo info = new MountLogInfo(diskId, agentID, PointName, ImageName, isPhysicalDrive ? ObjectType.PhysicalVolume : ObjectType.LogicalVolume);
                storagesLogMap.Add(diskId, info);
                if (mountLogDel != null)
                    mountLogDel(info);
            }
            finally
            {
                if (pImage != null)
                    pImage.Delete();
            }
            __log.Info("MountRemote called");
        }

        public string PrepareDescription(string desc)
        {
            if (_remoteSourceManager == null) throw new Exception("Not support");
            return _remoteSourceManager.PrepareDescription(desc);
        }
        #endregion
    }
}
