/*
 * Declares the interop side of the classic RFC library: its return codes, the error and connection
 * attribute records, the descriptors passed into calls for parameters, tables, structure fields
 * and byte strings, and the callback signatures it invokes. Sequential layout keeps fields in
 * declared order, so the order and sizes here define the memory the native side reads and writes.
 */
using System;
using System.Runtime.InteropServices;

namespace ERPConnect.Classic
{
    /// <summary>
    /// Return codes of the classic RFC library (librfc32).
    /// </summary>
    internal enum RFC_RC : uint
    {
        /// <summary>
        /// RFC_OK is zero, and every other code names a failure or a special state.
        /// </summary>
        RFC_OK = 0,
        RFC_FAILURE = 1,
        RFC_EXCEPTION = 2,
        RFC_SYS_EXCEPTION = 3,
        RFC_CALL = 4,
        RFC_INTERNAL_COM = 5,
        RFC_CLOSED = 6,
        RFC_RETRY = 7,
        RFC_NO_TID = 8,
        RFC_EXECUTED = 9,
        RFC_SYNCHRONIZE = 10,
        RFC_MEMORY_INSUFFICIENT = 11,
        RFC_VERSION_MISMATCH = 12,
        RFC_NOT_FOUND = 13,
        RFC_CALL_NOT_SUPPORTED = 14,
        RFC_NOT_OWNER = 15,
        RFC_NOT_INITIALIZED = 16,
        RFC_SYSTEM_CALLED = 17,
        RFC_INVALID_HANDLE = 18,
        RFC_INVALID_PARAMETER = 19,
        RFC_CANCELED = 20,
        RFC_CONVERSION = 21,
        RFC_INVALID_PROTOCOL = 22,
        RFC_TIMEOUT = 23,
    }

    /// <summary>
    /// Error group, key and message of the last failure (RfcLastErrorEx).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct RFC_ERROR_INFO_EX
    {
        /// <summary>
        /// The key holds at most 32 characters and the message at most 512, since each inline
        /// buffer also holds a terminating NUL.
        /// </summary>
        public int group;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string key;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 513)]
        public string message;
    }

    /// <summary>
    /// Attributes of an open connection (RfcGetAttributes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct RFC_ATTRIBUTES
    {
        /// <summary>
        /// Each string is an inline ANSI buffer of SizeConst characters with room for a NUL.
        /// Changing any size shifts every later field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)] public string dest;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)] public string own_host;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)] public string partner_host;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)] public string systnr;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string sysid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] public string client;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)] public string user;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)] public string language;
        /// <summary>
        /// Single-byte fields are marshalled as raw bytes, not characters.
        /// </summary>
        public byte trace;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)] public string ISO_language;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public string own_codepage;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public string partner_codepage;
        public byte rfc_role;
        public byte own_type;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public string own_rel;
        public byte partner_type;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public string partner_rel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public string kernel_rel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string CPIC_convid;
        public byte password_state;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public string own_codepage_pcs;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)] public string pcs;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public string real_partner_codepage;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)] public string progname;
        /// <summary>
        /// Keeps the tail of the record as 161 raw bytes, so the record stays at its full
        /// marshalled size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 161)] public byte[] reserved;
    }

    /// <summary>
    /// One scalar or structure parameter of a call; an entry with a null name ends the list.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RFC_PARAMETER
    {
        /// <summary>
        /// In ClassicCall, name points to a NUL-terminated ASCII name, and nlen counts its bytes
        /// without the NUL.
        /// </summary>
        public IntPtr name;
        public uint nlen;
        /// <summary>
        /// Holds an RFCTYPE value; ClassicCall passes structures here as CHAR.
        /// </summary>
        public uint type;
        /// <summary>
        /// Byte length of the buffer at addr. ReadParameters reads exactly this many bytes back.
        /// </summary>
        public uint leng;
        public IntPtr addr;
    }

    /// <summary>
    /// One table of a call, held in an internal table handle; an entry with a null name ends the
    /// list.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RFC_TABLE
    {
        public IntPtr name;
        public uint nlen;
        public uint type;
        public uint leng;
        /// <summary>
        /// Internal table handle created by ItCreate; leng is its row width in bytes.
        /// </summary>
        public IntPtr ithandle;
        /// <summary>
        /// ClassicCall never sets itmode or newitab, so they are passed as zero.
        /// </summary>
        public int itmode;
        public int newitab;
    }

    /// <summary>
    /// One field of a structure type installed with RfcInstallStructure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RFC_TYPE_ELEMENT
    {
        public IntPtr name;
        public uint type;
        public uint length;
        public uint decimals;
        public uint offset;
    }

    /// <summary>
    /// A byte string of variable length.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RFC_XSTRING
    {
        /// <summary>
        /// Points to length bytes; the length field alone gives the size.
        /// </summary>
        public IntPtr content;
        public uint length;
    }

    /// <summary>
    /// Callback signatures the classic library calls into.
    /// </summary>
    internal static class RFCAPI
    {
        /// <summary>
        /// Delegates passed to native code must stay referenced for as long as the library may call
        /// them, or the garbage collector can collect them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate RFC_RC RFC_ONCALL(uint handle);

        /// <summary>
        /// The transaction ID arrives as a NUL-terminated ANSI string and is marshalled into a new
        /// managed string on each call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate int RFC_ON_CHECK_TID([MarshalAs(UnmanagedType.LPStr)] string tid);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate int RFC_ON_COMMIT([MarshalAs(UnmanagedType.LPStr)] string tid);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate void RFC_ON_ROLLBACK([MarshalAs(UnmanagedType.LPStr)] string tid);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate void RFC_ON_CONFIRM_TID([MarshalAs(UnmanagedType.LPStr)] string tid);
    }
}
