/*
 * Combines mounting with remote sources and adds mounting an image by agent id.
 */
using System;

namespace mm.GUI
{
    public interface IRemoteMountManager : IMountManager, IRemoteSourceManager
    {
        void MountRemote(int agentID, String ImageName, String PointName, 
            bool isPhysicalDrive, GetSessionIdDelegate sidcallback);
        
    }
}
