/*
 * Declares the Secur32 SSPI entry points and the flag and representation values they take, so
 * managed code can run a Negotiate-style handshake. AcquireCredentialsHandle yields a credential
 * handle that every InitializeSecurityContext (client) or AcceptSecurityContext (server) call
 * takes by ref. The IntPtr overloads start a handshake with no context yet, and the ref SecHandle
 * overloads continue it with the handle from the previous round. Contexts, credentials and
 * package-allocated buffers are released with DeleteSecurityContext, FreeCredentialsHandle and
 * FreeContextBuffer.
 */
#pragma warning disable CS1591
namespace Wellano.Net.Spnego {
    using System;
    using System.Security;
    using System.Security.Permissions;
    using System.Runtime.InteropServices;
    using System.Runtime.ConstrainedExecution;

    /// <summary>
    /// Bits are OR-ed to form a request and come back as granted attributes, e.g.
    /// MutualAuthentication | Confidentiality = 0x12. AllocateMemory has the package allocate
    /// output buffers, which then belong to the caller until FreeContextBuffer.
    /// </summary>
    [Flags]
    internal enum ContextFlags : int {
        Delegate = 0x00000001,
        MutualAuthentication = 0x00000002,
        ReplayDetect = 0x00000004,
        SequenceDetect = 0x00000008,
        Confidentiality = 0x00000010,
        AllocateMemory = 0x00000100,
        Connection = 0x00000800,
        ExtendedError = 0x00008000
    }
    /// <summary>
    /// Both is 0x3, the OR of the inbound and outbound bits.
    /// </summary>
    [Flags]
    internal enum CredentialUse : uint {
        Inbound = 0x00000001,
        Outbound = 0x00000002,
        Both = Inbound | Outbound
    }
    /// <summary>
    /// Passed as targetDataRep to the Initialize and Accept calls to pick the byte order of token
    /// data.
    /// </summary>
    internal enum Endianess : int {
        Network = 0x00000000, /* big-endian */
        Native = 0x00000010  /* little-endian */
    }
    internal static class NativeMethods {

        private const string secur32 = "Secur32.dll";

        /// <summary>
        /// CharSet.Unicode marshals principal and package as UTF-16 and binds the wide entry point.
        /// The handle written to credentialHandle is later passed to the context calls and released
        /// by FreeCredentialsHandle.
        /// </summary>
        [DllImport(NativeMethods.secur32, CharSet = CharSet.Unicode)]
        public static extern SecurityStatus AcquireCredentialsHandle(
            [In] string principal,
            [In] string package,
            [In] CredentialUse credentialUse,
            [In] IntPtr logonId, // reserved
            [In] IntPtr authData, // reserved
            [In] IntPtr getKeyFunction, // reserved
            [In] IntPtr getKeyArgument, // reserved
            out SecHandle credentialHandle,
            out long expiry
            );

        /// <summary>
        /// The reliability contract lets this run inside a constrained execution region, such as a
        /// handle release path, with no state corruption promised on success.
        /// </summary>
        [
        DllImport(NativeMethods.secur32),
        ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        public static extern SecurityStatus FreeCredentialsHandle(
            ref SecHandle credentialHandle
            );

        /// <summary>
        /// Releases a context handle obtained through newContextHandle, with the same reliability
        /// contract as the credential release.
        /// </summary>
        [
        DllImport(NativeMethods.secur32),
        ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        public static extern SecurityStatus DeleteSecurityContext(
            ref SecHandle contextHandle
            );

        /// <summary>
        /// Frees memory the package allocated, such as output tokens requested with AllocateMemory
        /// or the array from EnumerateSecurityPackages.
        /// </summary>
        [DllImport(NativeMethods.secur32)]
        public static extern SecurityStatus FreeContextBuffer(
            IntPtr handle
            );

        /// <summary>
        /// pcPackages gives the entry count of the package-owned array written to ppPackageInfo,
        /// which goes back through FreeContextBuffer.
        /// </summary>
        [DllImport(NativeMethods.secur32)]
        public static extern SecurityStatus EnumerateSecurityPackages(
            out uint pcPackages,
            out IntPtr ppPackageInfo
            );

        /// <summary>
        /// Overload for attributes whose value arrives as a native pointer or pointer-sized value.
        /// </summary>
        [DllImport(NativeMethods.secur32)]
        public static extern SecurityStatus QueryContextAttributes(
            ref SecHandle phContext,
            uint ulAttribute,
            out IntPtr value
            );

        /// <summary>
        /// Overload for string attributes; the marshaller turns the returned Unicode pointer into a
        /// managed string.
        /// </summary>
        [DllImport(NativeMethods.secur32, CharSet = CharSet.Unicode)]
        public static extern SecurityStatus QueryContextAttributes(
            ref SecHandle phContext,
            uint ulAttribute,
            out string value
            );

        /// <summary>
        /// Server overload for a later round, taking the context handle from the previous call by
        /// ref.
        /// </summary>
        [DllImport(NativeMethods.secur32, CharSet = CharSet.Unicode)]
        public static extern SecurityStatus AcceptSecurityContext(
            ref SecHandle credentialsHandle,
            [In][Out][Optional] ref SecHandle contextHandle,
            [In][Optional] ref SecBufferDesc input,
            [In] ContextFlags contextRequest,
            [In] Endianess targetDataRep,
            [In][Out][Optional] ref SecHandle newContextHandle,
            [In][Out][Optional] ref SecBufferDesc output,
            out ContextFlags contextAttributes,
            [Optional] out long timestamp
            );

        /// <summary>
        /// First-round server overload: contextHandle is an IntPtr, so IntPtr.Zero passes no
        /// existing context.
        /// </summary>
        [DllImport(NativeMethods.secur32, CharSet = CharSet.Unicode)]
        public static extern SecurityStatus AcceptSecurityContext(
            ref SecHandle credentialsHandle,
            [In][Out][Optional] IntPtr contextHandle,
            [In][Optional] ref SecBufferDesc input,
            [In] ContextFlags contextRequest,
            [In] Endianess targetDataRep,
            [In][Out][Optional] ref SecHandle newContextHandle,
            [In][Out][Optional] ref SecBufferDesc output,
            out ContextFlags contextAttributes,
            [Optional] out long timestamp
            );

        /// <summary>
        /// Client overload for a later round, where input carries the token received from the
        /// server.
        /// </summary>
        [DllImport(NativeMethods.secur32, CharSet = CharSet.Unicode)]
        public static extern SecurityStatus InitializeSecurityContext(
            ref SecHandle credentialsHandle,
            [In][Optional] ref SecHandle contextHandle,
            [In][Optional] string targetName,
            [In] ContextFlags contextRequest,
            [In] uint reserved1,
            [In] Endianess targetDataRep,
            [In][Optional] ref SecBufferDesc input,
            [In] uint reserved2,
            [In][Out][Optional] ref SecHandle newContextHandle,
            [In][Out][Optional] ref SecBufferDesc output,
            out ContextFlags contextAttributes,
            [Optional] out long timestamp
            );

        /// <summary>
        /// First-round client overload: contextHandle and input are IntPtr, so IntPtr.Zero sends no
        /// context and no input token. A ContinueNeeded result means another round is required.
        /// </summary>
        [DllImport(NativeMethods.secur32, CharSet = CharSet.Unicode)]
        public static extern SecurityStatus InitializeSecurityContext(
            ref SecHandle credentialsHandle,
            [In][Optional] IntPtr contextHandle,
            [In][Optional] string targetName,
            [In] ContextFlags contextRequest,
            [In] uint reserved1,
            [In] Endianess targetDataRep,
            [In][Optional] IntPtr input,
            [In] uint reserved2,
            [In][Out][Optional] ref SecHandle newContextHandle,
            [In][Out][Optional] ref SecBufferDesc output,
            out ContextFlags contextAttributes,
            [Optional] out long timestamp
            );
    }
}
