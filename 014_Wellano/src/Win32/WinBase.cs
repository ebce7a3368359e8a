/*
 * Holds the winbase.h flag values that the process interop passes to CreateProcessW and
 * STARTUPINFOW.
 */
using System;

namespace Wellano.Win32
{
    /// <summary>
    /// Flags of winbase.h.
    /// </summary>
    public static class WinBase
    {
        [Flags]
        public enum StartupInfoFlags : uint
        {
            STARTF_USESTDHANDLES = 0x00000100,
        }

        [Flags]
        public enum ProcessCreationFlags : uint
        {
            CREATE_NO_WINDOW = 0x08000000,
        }
    }
}
