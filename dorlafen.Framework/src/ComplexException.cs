using System;
using System.Runtime.InteropServices;
using dorlafen.Framework.Utils;

namespace dorlafen.Framework
{
    /// <summary>
    /// A failure reported by a native module. Every export of such a module returns a status:
    /// 0 means done; anything else points to an error record the module owns. The module's export
    /// "p2x_ErrorMessage(status)" gives the record's message as a NUL-terminated UTF-16 string,
    /// and "p2x_FreeError(status)" releases the record.
    /// </summary>
    public class ComplexException : Exception
    {
        private delegate IntPtr ErrorMessageDelegate(IntPtr status);
        private delegate void FreeErrorDelegate(IntPtr status);

        public ComplexException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Returns on a zero status; otherwise reads the module's message, frees the record and
        /// throws a ComplexException carrying that message.
        /// </summary>
        public static void Dispatch(NativeDllLoader loader, IntPtr status)
        {
            if (status == IntPtr.Zero)
                return;
            string message = Marshal.PtrToStringUni(loader.GetDelegate<ErrorMessageDelegate>("p2x_ErrorMessage")(status));
            loader.GetDelegate<FreeErrorDelegate>("p2x_FreeError")(status);
            throw new ComplexException(message);
        }
    }
}
