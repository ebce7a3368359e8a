using Microsoft.Win32.SafeHandles;
using System;
using System.Threading;
using static Wellano.Win32.HandleApi;

namespace Wellano.Win32
{
    /// <summary>
    /// Specifies the handle for a process created by <see cref="Wellano.Win32.ProcessInformation"/>.
    /// </summary>
    public sealed class ProcessWaitHandle
        : WaitHandle
    {
        /// <summary>
        /// The wrapper owns the handle. Disposing it closes the native handle, so each handle must
        /// be wrapped only once.
        /// </summary>
        public ProcessWaitHandle(IntPtr nativeHandle)
        {
            SafeWaitHandle = new SafeWaitHandle(nativeHandle, true);
        }
    }
}
