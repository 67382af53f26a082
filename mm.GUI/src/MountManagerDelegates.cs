/*
 * Declares the callback signatures that report mounted disks, system disks, refreshes, removals
 * and plugins, plus the registration levels.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Cryptography;
using log4net;

namespace mm.GUI
{   
    /// <summary>
    /// LPWStr marshals each string as a null-terminated UTF-16 pointer when the delegate crosses to
    /// native code, so native callers must pass wide strings.
    /// </summary>
    public delegate void FoundMountedDriveDelegate(
        [MarshalAs(UnmanagedType.LPWStr)] string mountPoint, 
        int diskId,
        DiskType diskType,
        SourceType sourceType,
        [MarshalAs(UnmanagedType.LPWStr)]String relatedPhysical,
        [MarshalAs(UnmanagedType.LPWStr)]String desc, Int64 totalBytes, Int64 freeBytes,
        [MarshalAs(UnmanagedType.LPWStr)] String pluginInfo
    );
    public delegate void FoundSystemDiskDelegate(
        [MarshalAs(UnmanagedType.LPWStr)] string mountPoint,
        [MarshalAs(UnmanagedType.LPWStr)]String relatedPhysical,
        SourceType type, Int64 totalBytes, Int64 freeBytes);

    public delegate void InternalRefreshMountedDiskDelegate();
    public delegate void InternalDeleteMountedDiskDelegate([MarshalAs(UnmanagedType.LPWStr)] string mountpoint);

    public delegate void InternalPluginFoundDelegate(
        [MarshalAs(UnmanagedType.LPWStr)] String name,
        [MarshalAs(UnmanagedType.LPWStr)] String desc);

    /// <summary>
    /// Implicit values: None is 0, Demo 1, Full 2.
    /// </summary>
    public enum RegisterType { None, Demo, Full };
}
