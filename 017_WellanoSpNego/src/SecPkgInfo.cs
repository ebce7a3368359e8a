using System.Runtime.InteropServices;

namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// The SecPkgInfo structure lists the security support providers (SSPs)
    /// and security packages available in the current operating system.
    /// </para>
    /// </summary>
    internal struct SecPkgInfo
    {
        /// <summary>
        /// <para>
        /// Flag that describe the characteristics of the package.
        /// The possible flags are SECPKG_FLAG_INTEGRITY, SECPKG_FLAG_PRIVACY, and SECPKG_FLAG_TOKEN_ONLY.
        /// </para>
        /// </summary>
        public uint fCapabilities;

        /// <summary>
        /// <para>
        /// Version of the package being queried. Currently, this must always
        /// be set to 1.
        /// </para>
        /// </summary>
        public ushort wVersion;

        /// <summary>
        /// <para>
        /// RPC ID for the package, as defined in Rpcdce.h. Security packages can
        /// reserve ID ranges by requesting a public RPC ID number from the DCE RPC
        /// Registry Authority at rpc@opengroup.org.
        /// </para>
        /// </summary>
        public ushort wRPCID;

        /// <summary>
        /// <para>Maximum size, in bytes, of the token for the package.</para>
        /// </summary>
        public uint cbMaxToken;

        /// <summary>
        /// <para>Pointer to a null-terminated character string that contains the package name.</para>
        /// </summary>
        public string? Name;

        /// <summary>
        /// <para>Pointer to a null-terminated character string that contains a comment about the package.</para>
        /// </summary>
        public string? Comment;

        /// <summary>
        /// Both package names are matched by ordinal string comparison against the names returned
        /// by EnumerateSecurityPackages, so the spelling and case must match the names the system
        /// reports.
        /// </summary>
        internal const string negotiatePackageName = "Negotiate";
        internal const string kerberosPackageName = "Kerberos";

        /// <summary>
        /// Computed once from the managed layout, this is the stride used to walk the native
        /// package array; the two string fields each count as one pointer here.
        /// </summary>
        internal static readonly int Size = Marshal.SizeOf<SecPkgInfo>();
    }
}
