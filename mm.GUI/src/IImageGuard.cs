/*
 * Wraps a native pointer with separate release and delete operations.
 */
using System;

namespace mm.GUI
{
    public interface IImageGuard
    {
        IntPtr Ptr { get; }
        void Release();
        void Delete();
    }
}
