/*
 * Declares the callback that reports a physical drive's name and description.
 */
using System;

namespace mm.GUI
{
    public delegate void FoundPhysicalDriveDelegate(String name, String desc);
}
