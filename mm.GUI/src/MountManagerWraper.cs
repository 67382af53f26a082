/*
 * Exposes the exported functions of a native mount-manager library as typed .NET delegates, each
 * resolved by export name through a NativeDllLoader. Every property getter passes one of the
 * private export-name constants to the loader's GetDelegate and returns a delegate of the matching
 * signature declared at the end of the class. The two constructor delegates receive an IntPtr self
 * by ref, and most other delegates take an IntPtr self as their first argument, including the
 * destructor delegate. The state shared by all members is the loader field, which the constructors
 * set and Dispose clears.
 */
using System;
using System.Runtime.InteropServices;
using dorlafen.Framework.Utils;

namespace mm.GUI
{
    /// <summary>
    /// Holds no native handle itself; callers keep the self pointer returned through a constructor
    /// delegate and pass it back to later calls.
    /// </summary>
    public class MountManagerWraper : IDisposable
    {
        #region private constants
        /// <summary>
        /// Export names looked up in the native library at each property read; each must match the
        /// exported symbol exactly, since it is the only link between a property and its native
        /// function.
        /// </summary>
        private const string _CONSTRUCTOR_SERVICE_MOUNTER = "ctor_MountManagerService";
        private const string _CONSTRUCTOR_LOCAL_MOUNTER = "ctor_MountManagerLocal";
        private const string _DESTRUCTOR = "dtor_MountManager";
        private const string _QUERY_MOUNTED_DISK = "p2x_QueryMountedDisks";
        private const string _QUERY_SYSTEM_DISK = "p2x_QuerySystemDisk";
        private const string _UNMOUNT_IMAGE = "p2x_UnmountImage";
        private const string _UNMOUNT_IMAGE_ANYWAY = "p2x_UnmountImageAnyway";
        private const string _UNMOUNT_ALL_IMAGES = "p2x_UnmountAllImages";
        private const string _UNMOUNT_ALL_IMAGES_ANYWAY = "p2x_UnmountAllImagesAnyway";
        private const string _CREATE_STORAGE = "p2x_CreateStorage";
        private const string _GET_DRIVE_LOG_SIZE = "p2x_GetDriveLogSize";
        private const string _CAN_PROVIDE_LOG = "p2x_CanProvideLog";
        private const string _CHECK_VERSION = "p2x_CheckVersion";
        private const string _READ_DRIVE_LOG = "p2x_ReadDriveLog";
        private const string _FORMAT_DRIVE_AS_NTFS = "FormatDriveAsNTFS";
        private const string _SEARCH_PLUGINS = "p2x_SearchPlugins";
        private const string _MOUNT_PLUGIN_IMAGE = "p2x_MountPluginImage";
        private const string _MOUNT_REMOTE_IMAGE = "p2x_MountRemoteImage";
        private const string _MOUNT_DRIVER_PRESENT_ = "p2x_MountDriverIsPresent";
        private const string _CALCULATE_MD5 = "p2x_CalculateImageMD5";
        private const string _REFRESH_LOGICAL_DISKS = "p2x_RefreshLogicalDisks";
        private const string _INITIALIZE_MOUNT = "p2x_InitializeMount";
        private const string _DEINITIALIZE_MOUNT = "p2x_DeinitializeMount";
        #endregion

        #region private variables
        /// <summary>
        /// Shared by every getter; set by a constructor and set to null by Dispose, after which any
        /// getter throws NullReferenceException when it dereferences it.
        /// </summary>
        private NativeDllLoader _loader;
        /// <summary>
        /// True only when this instance created the loader from a DLL name, so that a loader
        /// supplied by the caller is never disposed here.
        /// </summary>
        private readonly bool _disposeLoader;

        #endregion

        #region Delegats
        /// <summary>
        /// The getter calls GetDelegate on every read, so store the returned delegate if it is
        /// invoked repeatedly.
        /// </summary>
        public InitializeMountDelegate InitializeMount
        {
            get
            {
                return _loader.GetDelegate<InitializeMountDelegate>(_INITIALIZE_MOUNT);
            }
        }
        #endregion

        #region Delegats
        /// <summary>
        /// Reuses InitializeMountDelegate because the native deinitialize export has the same
        /// parameterless, IntPtr-returning signature.
        /// </summary>
        public InitializeMountDelegate DeInitializeMount
        {
            get
            {
                return _loader.GetDelegate<InitializeMountDelegate>(_DEINITIALIZE_MOUNT);
            }
        }
        #endregion
        #region Delegats
        public RefreshLogicalDisksDelegate RefreshLogicalDisks
        {
            get
            {
                return _loader.GetDelegate<RefreshLogicalDisksDelegate>(_REFRESH_LOGICAL_DISKS);
            }
        }
        #endregion

        #region Delegats
        public CalculateMd5Delegate CalculateMd5
        {
            get
            {
                return _loader.GetDelegate<CalculateMd5Delegate>(_CALCULATE_MD5);
            }
        }
        #endregion

        #region Delegats
        public MountDriverIsPresentDelegate MountDriverIsPresent
        {
            get
            {
                return _loader.GetDelegate<MountDriverIsPresentDelegate>(_MOUNT_DRIVER_PRESENT_);
            }
        }
        #endregion

        #region Delegats
        /// <summary>
        /// Produces the self handle through its ref parameter; unlike the service constructor it
        /// also takes a callback deciding whether writable mode may be used.
        /// </summary>
        public CounstructorLocalDelegate CounstructorLocal
        {
            get
            {
                return _loader.GetDelegate<CounstructorLocalDelegate>(_CONSTRUCTOR_LOCAL_MOUNTER);
            }

        }
        #endregion
        #region Delegats
        
        /// <summary>
        /// Same as the local constructor but without the writable-mode callback.
        /// </summary>
        public CounstructorServiceDelegate CounstructorService
        {
            get
            {
                return _loader.GetDelegate<CounstructorServiceDelegate>(_CONSTRUCTOR_SERVICE_MOUNTER);
            }
        
        }
        #endregion
        #region Delegats
        
        /// <summary>
        /// Takes the self pointer obtained from one of the constructor delegates.
        /// </summary>
        public DestructorDelegate Destructor
        {
            get
            {
                return _loader.GetDelegate<DestructorDelegate>(_DESTRUCTOR);
            }
        }
        #endregion

        #region Delegats
        
        /// <summary>
        /// Reports each mounted drive through the FoundMountedDriveDelegate callback passed at the
        /// call.
        /// </summary>
        public QueryMountedDelegate QueryMountedDisks
        {
            get
            {
                return _loader.GetDelegate<QueryMountedDelegate>(_QUERY_MOUNTED_DISK);
            }
        }
        #endregion

        #region Delegats
        
        public QuerySystemDiskDelegate QuerySystemDisk
        {
            get
            {
                return _loader.GetDelegate<QuerySystemDiskDelegate>(_QUERY_SYSTEM_DISK);
            }
        }
        #endregion

        #region Delegats
        public UnmountImageDelegate UnmountImage
        {
            get
            {
                return _loader.GetDelegate<UnmountImageDelegate>(_UNMOUNT_IMAGE);
            }
        }
        #endregion

        /// <summary>
        /// Shares UnmountImageDelegate with UnmountImage; only the export name differs.
        /// </summary>
        public UnmountImageDelegate UnmountImageAnyway
        {
            get
            {
                return _loader.GetDelegate<UnmountImageDelegate>(_UNMOUNT_IMAGE_ANYWAY);
            }
        }

        #region Delegats
        public UnmountImageAllDelegate UnmountImageAll
        {
            get
            {
                return _loader.GetDelegate<UnmountImageAllDelegate>(_UNMOUNT_ALL_IMAGES);
            }
        }
        #endregion

        /// <summary>
        /// Shares UnmountImageAllDelegate with UnmountImageAll, differing only in the export it
        /// resolves.
        /// </summary>
        public UnmountImageAllDelegate UnmountImageAllAnyway
        {
            get
            {
                return _loader.GetDelegate<UnmountImageAllDelegate>(_UNMOUNT_ALL_IMAGES_ANYWAY);
            }
        }

        #region Delegats
        public CreateForensicStorageDelegate CreateForensicStorage
        {
            get
            {
                return _loader.GetDelegate<CreateForensicStorageDelegate>(_CREATE_STORAGE);
            }
        }
        #endregion

        #region Delegats
        public GetLogSizeForensicStorageDelegate GetLogSizeForensicStorage
        {
            get
            {
                return _loader.GetDelegate<GetLogSizeForensicStorageDelegate>(_GET_DRIVE_LOG_SIZE);
            }
        }
        #endregion

        #region Delegats
        public CanProvideForensicStorageLogDelegatre CanProvideForensicStorageLog
        {
            get
            {
                return _loader.GetDelegate<CanProvideForensicStorageLogDelegatre>(_CAN_PROVIDE_LOG);
            }
        }
        #endregion

        #region Delegats
        /// <summary>
        /// Reuses the log-capability signature, so the version check also takes a self pointer, an
        /// int and a ref bool result.
        /// </summary>
        public CanProvideForensicStorageLogDelegatre CheckVersion
        {
            get
            {
                return _loader.GetDelegate<CanProvideForensicStorageLogDelegatre>(_CHECK_VERSION);
            }
        }
        #endregion

        #region Delegats
        public ReadLogForensicStorageDelegate ReadLogForensicStorage
        {
            get
            {
                return _loader.GetDelegate<ReadLogForensicStorageDelegate>(_READ_DRIVE_LOG);
            }
        }
        #endregion

        #region Delegats
        /// <summary>
        /// The only delegate here that returns int rather than IntPtr and takes no self pointer.
        /// </summary>
        public FormatDriveAsNTFSDelegate FormatDriveAsNTFS
        {
            get
            {
                return _loader.GetDelegate<FormatDriveAsNTFSDelegate>(_FORMAT_DRIVE_AS_NTFS);
            }
        }
        #endregion

        #region Delegats
        public QueryPluginsDelegate QueryPlugins
        {
            get
            {
                return _loader.GetDelegate<QueryPluginsDelegate>(_SEARCH_PLUGINS);
            }
        }
        #endregion

        #region Delegats
        public MountPluginImageDelegate MountPluginImage
        {
            get
            {
                return _loader.GetDelegate<MountPluginImageDelegate>(_MOUNT_PLUGIN_IMAGE);
            }
        }
        #endregion

        #region Delegats
        public MountRemoteImageDelegate MountRemoteImage
        {
            get
            {
                return _loader.GetDelegate<MountRemoteImageDelegate>(_MOUNT_REMOTE_IMAGE);
            }
        }
        #endregion

        #region public constructor
        /// <summary>
        /// Creates and owns a loader for the named DLL, so Dispose will dispose it.
        /// </summary>
        public MountManagerWraper(string dllName)
        {
            _loader = new NativeDllLoader(dllName);
            _disposeLoader = true;
        }

        /// <summary>
        /// Borrows an existing loader; the caller keeps ownership and must not dispose it while
        /// this wrapper's getters are still used.
        /// </summary>
        public MountManagerWraper(NativeDllLoader loader)
        {
            _loader = loader;
            _disposeLoader = false;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Can run more than once: the null check makes every call after the first skip the loader
        /// work.
        /// </summary>
        public void Dispose()
        {
            if (_loader != null)
            {
                // A borrowed loader is only detached here, never disposed.
                if (_disposeLoader)
                {
                    _loader.Dispose();
                }
                // Cleared so a later Dispose or the finalizer does nothing more.
                _loader = null;

            }
            // Stops the finalizer from running Dispose a second time once Dispose has been called
            // explicitly.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Runs only if Dispose was never called, and then takes the same path, including disposing
        /// an owned loader.
        /// </summary>
        ~MountManagerWraper()
        {
            Dispose();
        }

        #region Delegate definitions

        #region DestructorDelegate
        /// <summary>
        /// Native destructor: receives the self pointer created by a constructor delegate.
        /// </summary>
        public delegate IntPtr DestructorDelegate(IntPtr self);
        #endregion

        #region CounstructorDelegate
        /// <summary>
        /// The callback delegates are marshaled to function pointers; if the native side keeps them
        /// beyond this call, the caller must hold references so the garbage collector does not
        /// collect them.
        /// </summary>
        public delegate IntPtr CounstructorLocalDelegate(FoundMountedDriveDelegate addDel, InternalRefreshMountedDiskDelegate refreshDel, InternalDeleteMountedDiskDelegate deleteDel,CanUseWritableModeDelegate canUseWritableModeDel, ref IntPtr self);
        #endregion

        /// <summary>
        /// Same callbacks as the local constructor minus canUseWritableModeDel; self is written
        /// back through the ref parameter.
        /// </summary>
        public delegate IntPtr CounstructorServiceDelegate(FoundMountedDriveDelegate addDel, InternalRefreshMountedDiskDelegate refreshDel, InternalDeleteMountedDiskDelegate deleteDel, ref IntPtr self);

        /// <summary>
        /// The native side returns a data pointer and its size through the two ref parameters and
        /// reports progress as an int through OnProcessDelegate during the calculation.
        /// </summary>
        public delegate IntPtr CalculateMd5Delegate([MarshalAs(UnmanagedType.LPWStr)]string imageName, ref IntPtr pData, ref int pSize, OnProcessDelegate del);


        #region QueryMountedDelegate
        public delegate IntPtr QueryMountedDelegate(IntPtr self, FoundMountedDriveDelegate del);

        #endregion

        #region QuerySystemDiskDelegate
        public delegate IntPtr QuerySystemDiskDelegate(FoundSystemDiskDelegate del);
        #endregion

        #region UnmountImageDelegate
        /// <summary>
        /// The strings marshal as null-terminated UTF-16 pointers; the MD5 buffer goes as a pointer
        /// to its first byte, so its length travels separately in MD5Length, passed by ref so the
        /// callee can update it.
        /// </summary>
        public delegate IntPtr UnmountImageDelegate(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)]string PointName,
            [MarshalAs(UnmanagedType.LPWStr)]string ImagePath,
            [MarshalAs(UnmanagedType.LPArray)] byte[] MD5,
            int ImagePathLength,
            ref int MD5Length, int diskId);
        #endregion

        public delegate IntPtr UnmountImageAllDelegate(IntPtr self);

        #region CreateForensicStorageDelegate
        /// <summary>
        /// The size is a 64-bit long; the identifier of the created disk comes back through diskId.
        /// </summary>
        public delegate IntPtr CreateForensicStorageDelegate(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)]string imageName,
                                                                           [MarshalAs(UnmanagedType.LPWStr)]string password,
                                                                           long size,
                                                                           [MarshalAs(UnmanagedType.LPWStr)]string PointName,
                                                                           ref int diskId
                                                                           );
        #endregion

        #region GetDriveLogSizeDelegate
        public delegate IntPtr GetLogSizeForensicStorageDelegate(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)]string mountPoint,
                                                                                      ref long logSize);
        #endregion

        #region CanProvideLogDelegate
        /// <summary>
        /// A bool passed by ref marshals by default as a 4-byte Win32 BOOL; the mount point here is
        /// an int, unlike the string mount points of the other log calls.
        /// </summary>
        public delegate IntPtr CanProvideForensicStorageLogDelegatre(IntPtr self, int mountPoint,
                                                                                        ref bool canProvide);
        #endregion

        #region ReadDriveLogDelegate
        /// <summary>
        /// Reads up to bytesToRead from the 64-bit offset; logMessage receives a native pointer,
        /// and bytesRead reports how many bytes were actually read.
        /// </summary>
        public delegate IntPtr ReadLogForensicStorageDelegate(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)]string mountPoint,
                                                                                      ref IntPtr logMessage,
                                                                                      long offset,
                                                                                      int bytesToRead,
                                                                                      ref int bytesRead);
        #endregion

        #region FormatDriveAsNTFSDelegate

        /// <summary>
        /// Takes a window handle, a drive number, a format identifier and option flags as plain
        /// ints, and returns an int.
        /// </summary>
        public delegate int FormatDriveAsNTFSDelegate(IntPtr hwnd, int drive, int fmtID,int options);
        #endregion

        #region QueryPluginsDelegate

        /// <summary>
        /// Searches RootFolder and reports each found plugin through InternalPluginFoundDelegate.
        /// </summary>
        public delegate IntPtr QueryPluginsDelegate(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)]
                                                    string RootFolder,
                                                    InternalPluginFoundDelegate del);
        #endregion

        #region MountPluginImageDelegate

        /// <summary>
        /// Five UTF-16 strings, a mount type and an MD5 buffer whose length is passed in lenght;
        /// the mounted disk's identifier returns through diskId.
        /// </summary>
        public delegate IntPtr MountPluginImageDelegate(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)]string ImageName,
                                                        [MarshalAs(UnmanagedType.LPWStr)]string password,
                                                        [MarshalAs(UnmanagedType.LPWStr)]string PointName,
                                                        [MarshalAs(UnmanagedType.LPWStr)]string PluginName,
                                                        [MarshalAs(UnmanagedType.LPWStr)]string PluginFolderName,
                                                        int type,ref int diskId, 
                                                        [MarshalAs(UnmanagedType.LPArray)]byte[] MD5 ,
                                                        int lenght);
        #endregion

        #region MountRemoteImageDelegate
        /// <summary>
        /// Takes the image as a raw IntPtr, so the caller must supply a pointer that stays valid
        /// for the whole call.
        /// </summary>
        public delegate IntPtr MountRemoteImageDelegate(IntPtr self, IntPtr image,
                                                        [MarshalAs(UnmanagedType.LPWStr)]string PointName,
                                                        ref int diskId);
        #endregion

        /// <summary>
        /// Progress callback for CalculateMd5Delegate, receiving an int value.
        /// </summary>
        public delegate void OnProcessDelegate(int progress);

        /// <summary>
        /// Boolean passed by ref marshals as a 4-byte BOOL, the same as in the log-capability
        /// delegate.
        /// </summary>
        public delegate IntPtr MountDriverIsPresentDelegate(IntPtr self, ref Boolean result);

        public delegate IntPtr RefreshLogicalDisksDelegate(IntPtr self);

        /// <summary>
        /// Parameterless signature shared by InitializeMount and DeInitializeMount.
        /// </summary>
        public delegate IntPtr InitializeMountDelegate();
        #endregion
    }
}
