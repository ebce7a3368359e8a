using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;

namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// Provides an implementation of the client and server sides of the RFC 4559 SPNEGO protocol,
    /// which is used to provide authentication over HTTP using the Microsoft WWW-Authenticate offering.
    /// </para>
    /// <para>
    /// It can be used to provide a Kerberos-with-HTTP-Negotiation fallback to NTLM authentication.
    /// </para>
    /// </summary>
    [SupportedOSPlatform("windows")]
    public sealed class NegotiateAuthenticator : IDisposable
    {
        /// <summary>
        /// Set by the first Authenticate call and never reset, so one instance serves only one side
        /// of a handshake.
        /// </summary>
        private CredentialUse direction;
        private string package;
        private int maxTokenSize;

        /// <summary>
        /// Attribute id passed to QueryContextAttributes to obtain the caller's access token;
        /// matches ContextAttribute.AccessToken.
        /// </summary>
        private const int accessTokenContextAttribute = 18;
        /// <summary>
        /// Attribute id used to read the service name the client asked for.
        /// </summary>
        private const int clientSpecifiedTargetContextAttribute = 27;

        /// <summary>
        /// Requests mutual authentication and connection-style context on both the client and the
        /// server side.
        /// </summary>
        private const ContextFlags contextFlags =
            ContextFlags.MutualAuthentication |
            ContextFlags.Connection;

        private SafeFreeCredentials? credentials;
        private SafeDeleteContext context = new SafeDeleteContext();

        /// <summary>
        /// <para>
        /// [R/O] status, True when the authentication process completed successfully.
        /// </para>
        /// </summary>
        /// <value>True when authentication is complete, otherwise False.</value>
        public bool Authenticated
        {
            // False until the server side has completed and built an identity; the client side
            // never sets Identity.
            get { return Identity?.IsAuthenticated == true; }
        }

        /// <summary>
        /// <para>
        /// [R/O] status, True when further authentication steps are require.
        /// </para>
        /// </summary>
        /// <value>True when further steps are required, otherwise False.</value>
        public bool Continue
        {
            get; private set;
        }
        
        /// <summary>
        /// Filled by AcceptSecurityContext as a Windows file time, then turned into Expiry once the
        /// handshake completes.
        /// </summary>
        private long expiryTimestamp;

        /// <summary>
        /// <para>
        /// [R/O] contains the Identity returned by the authenticator. This Identity can be
        /// iimpersonated to perform actions within the local system as if it were the
        /// client account.
        /// </para>
        /// </summary>
        public WindowsIdentity Identity
        {
            get; private set;
        }

        /// <summary>
        /// <para>
        /// Host-based service name registered within the AD Service Principals.
        /// </para>
        /// </summary>
        public string? Spn
        {
            get; private set;
        }

        /// <summary>
        /// <para>The expiry time after which the authenticated identity expires.</para>
        /// </summary>
        public DateTime Expiry
        {
            get; private set;
        }

        /// <summary>
        /// <para>
        /// [R/O] indicates if the authenticator is expired.
        /// </para>
        /// </summary>
        /// <value>True if the authenticator is expired, otherwise False</value>
        public bool IsExpired
        {
            // Compares against local time because Expiry is built by DateTime.FromFileTime, which
            // returns local time; before a successful server handshake Expiry is default, so this
            // reads true.
            get { return DateTime.Now > Expiry; }
        }

        /// <summary>
        /// <para>
        /// authenticate as a client.
        /// </para>
        /// </summary>
        /// <param name="spn">
        /// SPN to authenticate against (or with) remote.
        /// </param>
        public byte[] AuthenticateAsClient(string spn)
        {
            return AuthenticateAsClient(spn, new byte[0]);
        }

        /// <summary>
        /// <para>
        /// authenticate as a client, passing the token the remote answered with.
        /// </para>
        /// </summary>
        /// <param name="spn">
        /// SPN to authenticate against (or with) remote.
        /// </param>
        /// <param name="blob">
        /// token received from remote, or an empty array on the first call.
        /// </param>
        public byte[] AuthenticateAsClient(string spn, byte[] blob)
        {
            // One instance cannot switch roles, because its credentials and context were acquired
            // for the first direction.
            if (direction == CredentialUse.Inbound)
            {
                throw new NotSupportedException("This instance is already authenticating as server");
            }

            // Direction and package must be set before RefreshCredentials, which acquires
            // credentials with them.
            direction = CredentialUse.Outbound;
            package = SecPkgInfo.kerberosPackageName;

            RefreshCredentials();

            // The first client call passes an empty input token; a continuation passes the
            // server's reply.
            var status = InitializeSecurityContext(
                spn,
                blob ?? new byte[0],
                out byte[] outBlob
            );

            // True means the returned token must be sent to the peer and the handshake is not yet
            // finished.
            Continue = (status == SecurityStatus.ContinueNeeded);

            switch (status)
            {
                case SecurityStatus.Ok:
                case SecurityStatus.ContinueNeeded:
                    return outBlob;
            }

            // On failure the context is dropped and replaced, so a later attempt starts a new
            // handshake instead of continuing a broken one.
            context.Dispose();
            context = new SafeDeleteContext();

            // The unchecked cast keeps the SSPI status bits, so the exception carries the original
            // code.
            throw new Win32Exception(unchecked((int)status));
        }

        /// <summary>
        /// <para>
        /// authenticate as a server to authenticate use of the server's
        /// SPN.
        /// </para>
        /// </summary>
        /// <param name="blob">Security BLOB token from SPNEGO perspective.</param>
        /// <returns>The response token to send back to the client.</returns>
        public byte[] AuthenticateAsServer(byte[] blob)
        {
            if (direction == CredentialUse.Outbound)
            {
                throw new NotSupportedException("This instance is already authenticating as client");
            }

            direction = CredentialUse.Inbound;
            package = SecPkgInfo.negotiatePackageName;

            RefreshCredentials();

            var status = AcceptSecurityContext(blob, out byte[] outBlob);

            Continue = (status == SecurityStatus.ContinueNeeded);

            switch (status)
            {
                case SecurityStatus.Ok:
                case SecurityStatus.ContinueNeeded:
                    // Identity, service name and expiry can only be queried once the context is
                    // complete, not while ContinueNeeded.
                    if (status == SecurityStatus.Ok)
                    {
                        Identity = GetUserIdentity();
                        Spn = GetSpecifiedServicePrincipleName();

                        // Values at or beyond the largest time DateTime can hold would make
                        // FromFileTime throw, so they map to DateTime.MaxValue.
                        if (expiryTimestamp >= maxFileTime)
                        {
                            Expiry = DateTime.MaxValue;
                        }
                        else
                        {
                            Expiry = DateTime.FromFileTime(expiryTimestamp);
                        }
                    }

                    return outBlob;
            }

            context.Dispose();
            context = new SafeDeleteContext();

            throw new Win32Exception(unchecked((int)status));
        }

        /// <summary>
        /// Credentials are acquired once and reused on later steps of the same handshake; a new
        /// handle is only taken if none exists or it was released.
        /// </summary>
        private void RefreshCredentials()
        {
            if (credentials == null || credentials.IsInvalid)
            {
                credentials = SafeFreeCredentials.AcquireCredentialsHandle(package, direction);
            }
        }

        /// <summary>
        /// Asks the system once for the package's maximum token size and caches it; later calls
        /// return early.
        /// </summary>
        private void DetermineMaxTokenSize()
        {
            if (maxTokenSize > 0)
            {
                return;
            }

            if(package == null)
            {
                throw new InvalidOperationException(
                    "Cannot determine token size limit without a package name."
                );
            }

            foreach (var info in EnumerateSecurityPackages())
            {
                if (package.Equals(info.Name))
                {
                    // checked turns a size larger than int.MaxValue into an overflow exception
                    // instead of a negative buffer size.
                    maxTokenSize = checked((int)info.cbMaxToken);
                    break;
                }
            }

            // Zero after the loop means no installed package had this name.
            if (maxTokenSize == 0)
            {
                throw new Win32Exception(unchecked((int)SecurityStatus.PackageNotFound));
            }
        }

        private WindowsIdentity GetUserIdentity()
        {
            var res = NativeMethods.QueryContextAttributes(
                ref context.secHandle,
                accessTokenContextAttribute,
                out nint tokenHandle
            );

            CheckForWin32Error(res);

            // WindowsIdentity receives the token handle obtained from the completed context.
            return new WindowsIdentity(tokenHandle);
        }

        private string GetSpecifiedServicePrincipleName()
        {
            var res = NativeMethods.QueryContextAttributes(
                ref context.secHandle,
                clientSpecifiedTargetContextAttribute,
                out string spn
            );

            CheckForWin32Error(res);

            return spn;
        }

        /// <summary>
        /// <para>
        /// Get the list of native security packages.
        /// </para>
        /// </summary>
        private static IList<SecPkgInfo> EnumerateSecurityPackages()
        {
            // Packages are copied into managed structs before the native array is freed in the
            // finally block.
            var array = new List<SecPkgInfo>();
            var res = NativeMethods.EnumerateSecurityPackages(
                out uint packages,
                out nint ppInfo
            );

            var ptr = ppInfo;

            try
            {
                // The native array is freed even when the status check throws.
                CheckForWin32Error(res);

                // Walks the native array by SecPkgInfo.Size per entry, once for each package the
                // call reported.
                for (var i = 0; i < packages; i++)
                {
                    array.Add(
                        Marshal.PtrToStructure<SecPkgInfo>(ptr)
                    );

                    ptr += SecPkgInfo.Size;
                }
            }
            finally
            {
                NativeMethods.FreeContextBuffer(ppInfo);
            }

            return array;
        }

        private SecurityStatus InitializeSecurityContext(string spn, byte[] request, out byte[] outBlob)
        {
            // A context released by an earlier failure or dispose is replaced so the first-call
            // path runs again.
            if (context.IsClosed)
            {
                context = new SafeDeleteContext();
            }

            DetermineMaxTokenSize();

            var buffer = new SecBufferDesc(maxTokenSize);

            using (buffer)
            {
                var input = new SecBufferDesc(request);

                using (input)
                {
                    SecurityStatus status;

                    // An empty handle means the first step, so no prior context and no input token
                    // are passed to the native call.
                    if (context.secHandle.IsZero)
                    {
                        status = NativeMethods.InitializeSecurityContext(
                            ref credentials!.secHandle,
                            IntPtr.Zero,
                            spn,
                            contextFlags,
                            0,
                            Endianess.Native,
                            IntPtr.Zero,
                            0,
                            ref context.secHandle,
                            ref buffer,
                            out var outflags,
                            out var expiry
                        );
                    }
                    else
                    {
                        status = NativeMethods.InitializeSecurityContext(
                            ref credentials!.secHandle,
                            ref context.secHandle,
                            spn,
                            contextFlags,
                            0,
                            Endianess.Native,
                            ref input,
                            0,
                            ref context.secHandle,
                            ref buffer,
                            out var outFlags,
                            out var expiry
                        );
                    }

                    // Copied while the output buffer is still pinned; the result is null when the
                    // package produced no token.
                    outBlob = buffer.Copy();
                    return status;
                }
            }
        }

        private SecurityStatus AcceptSecurityContext(byte[] request, out byte[] response)
        {
            if (context.IsClosed)
            {
                context = new SafeDeleteContext();
            }

            SecurityStatus status;

            DetermineMaxTokenSize();

            var buffer = new SecBufferDesc(maxTokenSize);
            // The client's token is pinned for the length of the call; on the first step there is
            // no prior context but the token is still passed.
            var input = new SecBufferDesc(request);

            // Both buffers stay pinned until after Copy, then both pins are released.
            using(buffer)
            using(input)
            {
                if (context.secHandle.IsZero)
                {
                    status = NativeMethods.AcceptSecurityContext(
                        ref credentials!.secHandle,
                        IntPtr.Zero,
                        ref input,
                        contextFlags,
                        Endianess.Native,
                        ref context.secHandle,
                        ref buffer,
                        out var outflags,
                        out expiryTimestamp
                    );
                }
                else
                {
                    status = NativeMethods.AcceptSecurityContext(
                        ref credentials!.secHandle,
                        ref context.secHandle,
                        ref input,
                        contextFlags,
                        Endianess.Native,
                        ref context.secHandle,
                        ref buffer,
                        out var outflags,
                        out expiryTimestamp
                    );
                }

                response = buffer.Copy();
                return status;
            }
        }

        /// <summary>
        /// Any status other than Ok, including ContinueNeeded, is turned into an exception, so use
        /// this only for calls that must finish in one step.
        /// </summary>
        private static void CheckForWin32Error(SecurityStatus status)
        {
            if (status != SecurityStatus.Ok)
            {
                throw new Win32Exception(unchecked((int)status));
            }
        }

        private bool disposed;

        /// <summary>
        /// The largest file time DateTime can represent, used as the upper bound when converting
        /// the expiry timestamp.
        /// </summary>
        private static readonly long maxFileTime = DateTime.MaxValue.ToFileTime();

        /// <summary>
        /// <para>Releases all unmanaged resources.</para>
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing; the handles and identity are released only once.
            if (disposed)
            {
                return;
            }

            context?.Dispose();
            credentials?.Dispose();
            Identity?.Dispose();

            disposed = true;
        }
    }
}
