using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace dorlafen.Framework.Utils
{
    /// <summary>
    /// Loads a native module by its bare name and hands out its exports as delegates. On Windows
    /// the module is "name.dll" (LoadLibrary). Under Mono on Linux it is "libname.so", taken from
    /// the folder of the assembly that creates the loader, else from the application base folder,
    /// else from dlopen's own search path.
    /// </summary>
    public class NativeDllLoader : IDisposable
    {
        private const int RTLD_NOW = 2;
        private IntPtr _handle;
        private readonly string _dllName;

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr handle, string symbol);
        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlerror();

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string fileName);
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);
        [DllImport("kernel32")]
        private static extern bool FreeLibrary(IntPtr module);

        private static bool IsUnix
        {
            get { return Environment.OSVersion.Platform == PlatformID.Unix; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NativeDllLoader(string dllName)
        {
            _dllName = dllName;
            if (IsUnix)
            {
                string file = "lib" + dllName + ".so";
                string path = file;
                string location = Assembly.GetCallingAssembly().Location;
                foreach (string dir in new string[] { location.Length != 0 ? Path.GetDirectoryName(location) : "", AppDomain.CurrentDomain.BaseDirectory })
                {
                    if (dir.Length != 0 && File.Exists(Path.Combine(dir, file)))
                    {
                        path = Path.Combine(dir, file);
                        break;
                    }
                }
                _handle = dlopen(path, RTLD_NOW);
                if (_handle == IntPtr.Zero)
                    throw new DllNotFoundException(Marshal.PtrToStringAnsi(dlerror()));
            }
            else
            {
                _handle = LoadLibrary(dllName + ".dll");
                if (_handle == IntPtr.Zero)
                    throw new DllNotFoundException(dllName + ".dll (error " + Marshal.GetLastWin32Error() + ")");
            }
        }

        /// <summary>
        /// Looks the export up on every call; T must be a delegate type matching the export.
        /// </summary>
        public T GetDelegate<T>(string export) where T : class
        {
            IntPtr proc = IsUnix ? dlsym(_handle, export) : GetProcAddress(_handle, export);
            if (proc == IntPtr.Zero)
                throw new EntryPointNotFoundException(_dllName + ": " + export);
            return (T)(object)Marshal.GetDelegateForFunctionPointer(proc, typeof(T));
        }

        public void Dispose()
        {
            if (_handle != IntPtr.Zero)
            {
                if (IsUnix)
                    dlclose(_handle);
                else
                    FreeLibrary(_handle);
                _handle = IntPtr.Zero;
            }
        }
    }
}
