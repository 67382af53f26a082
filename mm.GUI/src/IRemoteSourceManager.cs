/*
 * Declares enumeration of remote hosts and their drives through callbacks, image creation by agent
 * id, and a HasSource flag with a change event.
 */
using System;

namespace mm.GUI
{
    public interface IRemoteSourceManager
    {
        void CreateImage(int agentID, String ImageName, 
            bool isPhysicalDrive, GetSessionIdDelegate sidcallback, ref IImageGuard pImage);

        void QueryHost(HostFoundDelegate del);

        void QueryPhysicalDrive(int id, FoundPhysicalDriveDelegate del);
        void QueryLogicalDrive(int id, FoundLogicalDriveDelegate del);

        bool HasSource { get; }
        event EventHandler HasSourceChanged;
        string PrepareDescription(string desc);
    }
}
