/*
 * Declares the kernel32 interop for starting a child process: CreateProcessW reads a STARTUPINFOW
 * and fills a PROCESS_INFORMATION, whose process handle then goes to GetExitCodeProcess or
 * TerminateProcess. Both structures use sequential layout, so their fields must keep the native
 * order.
 */
using System;
using System.Runtime.InteropServices;
using static Wellano.Win32.WinBase;

namespace Wellano.Win32
{
    /// <summary>
    /// Structures and functions of processthreadsapi.h (kernel32).
    /// </summary>
    public static class ProcessThreadsApi
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public uint dwProcessId;
            public uint dwThreadId;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct STARTUPINFOW
        {
            /// <summary>
            /// The size of this structure in bytes, which the caller sets before passing it to
            /// CreateProcessW.
            /// </summary>
            public uint cb;
            public IntPtr lpReserved;
            public IntPtr lpDesktop;
            public IntPtr lpTitle;
            public uint dwX;
            public uint dwY;
            public uint dwXSize;
            public uint dwYSize;
            public uint dwXCountChars;
            public uint dwYCountChars;
            public uint dwFillAttribute;
            /// <summary>
            /// The child takes hStdInput, hStdOutput and hStdError below only when these flags
            /// include STARTF_USESTDHANDLES.
            /// </summary>
            public StartupInfoFlags dwFlags;
            public ushort wShowWindow;
            public ushort cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        /// <summary>
        /// lpCommandLine is a writable char pointer because CreateProcessW may modify that buffer,
        /// while CharSet.Unicode marshals the string parameters as UTF-16.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern unsafe bool CreateProcessW(
            string lpApplicationName,
            char* lpCommandLine,
            void* lpProcessAttributes,
            void* lpThreadAttributes,
            bool bInheritHandles,
            ProcessCreationFlags dwCreationFlags,
            void* lpEnvironment,
            string lpCurrentDirectory,
            STARTUPINFOW* lpStartupInfo,
            PROCESS_INFORMATION* lpProcessInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetExitCodeProcess(IntPtr hProcess, out uint lpExitCode);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool TerminateProcess(IntPtr hProcess, uint uExitCode);
    }
}
