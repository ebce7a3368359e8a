using System;

namespace Wellano.Win32
{
    /// <summary>
    /// Values of handleapi.h.
    /// </summary>
    public static class HandleApi
    {
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
    }
}
