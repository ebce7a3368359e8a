/*
 * Declares the Secur32.dll imports that the authenticator and the two safe-handle classes call.
 * AcquireCredentialsHandle yields the credential handle held by SafeFreeCredentials.
 * InitializeSecurityContext (client) or AcceptSecurityContext (server) is then called once per
 * token exchange, and each call writes the context into SafeDeleteContext's handle. Once the
 * server gets Ok, QueryContextAttributes reads the token handle and the target name. Every import
 * returns a SecurityStatus instead of throwing, and callers turn any unwanted status into a
 * Win32Exception.
 */
using System.Runtime.InteropServices;

namespace Wellano.SpNego
{
    /// <summary>
    /// <para>Provides access to native methods from Secur32.dll</para>
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Every import names this library, and each one also limits the DLL search to System32.
        /// </summary>
        private const string secur32 = "Secur32.dll";

        /// <summary>
        /// The authenticator passes a null principal and zero pointers for the logon id, auth data
        /// and key callback, so the credentials of the current logon are used; it ignores the
        /// expiry value.
        /// </summary>
        [DllImport(secur32, CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus AcquireCredentialsHandle(
            [In] string principal,
            [In] string package,
            [In] CredentialUse credentialUse,
            [In] nint logonId,
            [In] nint authData,
            [In] nint getKeyFunction,
            [In] nint getKeyArgument,
            out SecHandle credentialHandle,
            out long expiry
        );

        /// <summary>
        /// Called only from SafeFreeCredentials.ReleaseHandle, which then invalidates the handle
        /// whatever status comes back.
        /// </summary>
        [DllImport(secur32)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus FreeCredentialsHandle(
            ref SecHandle credentialHandle
        );

        /// <summary>
        /// Called only from SafeDeleteContext.ReleaseHandle, which invalidates the handle
        /// afterwards in the same way.
        /// </summary>
        [DllImport(secur32)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus DeleteSecurityContext(
            ref SecHandle contextHandle
        );

        /// <summary>
        /// Frees the package array from EnumerateSecurityPackages inside a finally block, so it
        /// still runs when the status check throws.
        /// </summary>
        [DllImport(secur32)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus FreeContextBuffer(
            nint handle
        );

        /// <summary>
        /// Returns a count and a pointer to a contiguous array, and the caller walks that array in
        /// steps of SecPkgInfo.Size bytes.
        /// </summary>
        [DllImport(secur32)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus EnumerateSecurityPackages(
            out uint pcPackages,
            out nint ppPackageInfo
        );

        /// <summary>
        /// Used with attribute 18, and the returned handle is wrapped in a WindowsIdentity.
        /// </summary>
        [DllImport(secur32)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus QueryContextAttributes(
            ref SecHandle phContext,
            uint ulAttribute,
            out nint value
        );

        /// <summary>
        /// Used with attribute 27, and the result is read back as a UTF-16 string.
        /// </summary>
        [DllImport(secur32, CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus QueryContextAttributes(
            ref SecHandle phContext,
            uint ulAttribute,
            out string value
        );

        /// <summary>
        /// Used for server continuation calls, where the same context handle is passed both as the
        /// existing context and as the output.
        /// </summary>
        [DllImport(secur32, CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus AcceptSecurityContext(
            ref SecHandle credentialsHandle,
            [In, Out][Optional] ref SecHandle contextHandle,
            [In][Optional] ref SecBufferDesc input,
            [In] ContextFlags contextRequest,
            [In] Endianess targetDataRep,
            [In, Out][Optional] ref SecHandle newContextHandle,
            [In, Out][Optional] ref SecBufferDesc output,
            out ContextFlags contextAttributes,
            [Optional] out long timestamp
        );

        /// <summary>
        /// Used for the first server call, where passing IntPtr.Zero means there is no context yet.
        /// The timestamp becomes Expiry through DateTime.FromFileTime.
        /// </summary>
        [DllImport(secur32, CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus AcceptSecurityContext(
            ref SecHandle credentialsHandle,
            [In, Out][Optional] nint contextHandle,
            [In][Optional] ref SecBufferDesc input,
            [In] ContextFlags contextRequest,
            [In] Endianess targetDataRep,
            [In, Out][Optional] ref SecHandle newContextHandle,
            [In, Out][Optional] ref SecBufferDesc output,
            out ContextFlags contextAttributes,
            [Optional] out long timestamp
        );

        /// <summary>
        /// Used for client continuation calls, which pass the existing context and the server's
        /// reply token. Both reserved arguments are passed as 0.
        /// </summary>
        [DllImport(secur32, CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus InitializeSecurityContext(
            ref SecHandle credentialsHandle,
            [In][Optional] ref SecHandle contextHandle,
            [In][Optional] string targetName,
            [In] ContextFlags contextRequest,
            [In] uint reserved1,
            [In] Endianess targetDataRep,
            [In][Optional] ref SecBufferDesc input,
            [In] uint reserved2,
            [In, Out][Optional] ref SecHandle newContextHandle,
            [In, Out][Optional] ref SecBufferDesc output,
            out ContextFlags contextAttributes,
            [Optional] out long timestamp
        );

        /// <summary>
        /// Used for the first client call, which passes both the context and the input as
        /// IntPtr.Zero, so the empty starting blob is never sent.
        /// </summary>
        [DllImport(secur32, CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern SecurityStatus InitializeSecurityContext(
            ref SecHandle credentialsHandle,
            [In][Optional] nint contextHandle,
            [In][Optional] string targetName,
            [In] ContextFlags contextRequest,
            [In] uint reserved1,
            [In] Endianess targetDataRep,
            [In][Optional] nint input,
            [In] uint reserved2,
            [In, Out][Optional] ref SecHandle newContextHandle,
            [In, Out][Optional] ref SecBufferDesc output,
            out ContextFlags contextAttributes,
            [Optional] out long timestamp
        );
    }
}
