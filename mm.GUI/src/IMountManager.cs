/*
 * Declares the mount operations shared by the forensic-storage and remote manager interfaces:
 * mounting an image, querying disks and plugins through callbacks, unmounting, and events
 * reporting added, refreshed or removed disks.
 */
using System;

namespace mm.GUI
{
    public interface IMountManager
    {
        
        event FoundMountedDriveDelegate AddDisk;
        event InternalRefreshMountedDiskDelegate RefreshDisk;
        event InternalDeleteMountedDiskDelegate DeleteDisk;
        /// <summary>
        /// Results arrive through the callback rather than as a return value.
        /// </summary>
        void QueryMountedDisk(FoundMountedDriveDelegate del);
        void QuerySystemDisk(FoundSystemDiskDelegate del);
        void Unmount(string pointName, int diskId);
        void UnmountAnyway(string pointName, int diskId);
        void UnmountAll();
        void UnmountAlAnyway();
        void QueryPlugins(String path, InternalPluginFoundDelegate del);

        void Mount(String imageName, String password, String pointName, 
            String pluginName, String pluginFolderName, 
            bool isPhysicalDrive, Md5Calculator.ImageInfo info);
        RegisterType RegisterType { get; }
        bool MountDriverIsPresent { get;  }
    }
}
