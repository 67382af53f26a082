/*
 * Declares a mount manager that can also create a sized, password-protected store and read its log
 * by offset and length.
 */
using System;
using System.Windows.Forms;

namespace mm.GUI
{
    public interface IForensicStorageManager : IMountManager
    {
        void Create(IWin32Window handle, string path, string mountPoint, string password, Int64 size);
        Int64 LogSize(string mountPoint);
        String ReadLog(string mountPoint, Int64 position, int size);
    }

}
