using System.Runtime.InteropServices;

namespace Xtract.Common
{
    /// <summary>
    /// Wrapper for the Win32 API.
    /// </summary>
    /// <remarks>
    /// [StyleCop.CSharp.MaintainabilityRules#SA1400] Specifing internal is redundant for internal classes. Removing specification changes the signatures of the library calls.  
    /// </remarks>
    internal static class NativeMethods
    {
        /// <summary>
        /// Wrapper for Win32 API [NetGetJoinInformation].
        /// </summary>
        /// <param name="server">The server name.</param>
        /// <param name="nameBuffer">The join information buffer.</param>
        /// <param name="bufferType">The identifier of the domain/workgroup.</param>
        /// <returns>0 on success; error code otherwise.</returns>
        /// <remarks>
        /// https://learn.microsoft.com/en-us/windows/win32/api/lmjoin/nf-lmjoin-netgetjoininformation
        /// </remarks>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("Netapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int NetGetJoinInformation(
            [MarshalAs(UnmanagedType.LPTStr)] string? server,
            out nint nameBuffer,
            out int bufferType);

        /// <summary>
        /// Wrapper for Win32 API [NetApiBufferFree].
        /// </summary>
        /// <param name="buffer">The buffer to free.</param>
        /// <returns>0 on success; error code otherwise.</returns>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
#pragma warning disable CSE54 // Definitely DLL import
        [DllImport("Netapi32.dll")]
#pragma warning restore CSE54 // Definitely DLL import
        public static extern int NetApiBufferFree(nint buffer);
    }
}
