using System;
using System.Runtime.InteropServices;

namespace Wellano.Win32
{
    /// <summary>
    /// Standard device numbers of GetStdHandle (processenv.h).
    /// </summary>
    public enum StandardHandle : uint
    {
        STD_INPUT_HANDLE = unchecked((uint)-10),
        STD_OUTPUT_HANDLE = unchecked((uint)-11),
        STD_ERROR_HANDLE = unchecked((uint)-12),
    }

    /// <summary>
    /// Functions of processenv.h (kernel32).
    /// </summary>
    public static class ProcessEnv
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr GetStdHandle(StandardHandle nStdHandle);
    }
}
