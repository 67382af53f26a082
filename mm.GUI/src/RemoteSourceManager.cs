/*
 * Declares the host-discovery callback and the session-id provider it passes along.
 */
using System;

namespace mm.GUI
{
    public delegate void HostFoundDelegate(String name, int id, GetSessionIdDelegate sessionCallback);
    public delegate IntPtr GetSessionIdDelegate();
}
