/*
 * Mirrors one native security package record; Size is the stride for walking the native array, and
 * cbMaxToken sizes output buffers.
 */
using System.Runtime.InteropServices;

namespace Wellano.Net.Spnego {
	struct SecPkgInfo {
		public uint fCapabilities;
		public ushort wVersion;
		public ushort wRPCID;
		public uint cbMaxToken;
		public string Name;
		public string Comment;
		internal const string negotiatePackageName = "Negotiate";
		internal const string kerberosPackageName = "Kerberos";
		internal static readonly int Size = Marshal.SizeOf<SecPkgInfo>();
	}
}
