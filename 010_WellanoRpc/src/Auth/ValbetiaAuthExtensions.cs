/*
 * Runs the one-byte status handshake that opens every connection, on both the server and the
 * client side. On the server, AuthenticateAsync reads an authentication-type byte, dispatches to
 * the anonymous or TLS custom path, and writes a final access status through AuthorizeAsync. The
 * client Connect methods write the matching type byte and read back the status bytes in the same
 * order, raising a distinct exception for each status. ReceiveStringAsync and
 * AuthenticateCustomClientAsync carry user name and password as one-byte length-prefixed UTF-8
 * strings, and the TLS and Negotiate paths first wrap the NetworkStream in an encrypted stream.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Wellano.Common;
using Wellano.Common.Security;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Error;
using Wellano.Persistence.Stores;

namespace Wellano.Rpc.Auth;

public static class ValbetiaAuthExtensions
{
    /// <summary>
    /// Authenticate is the first communication mean.
    /// 
    /// The first request from the client must be an authentication request e.g Anonymous, Custom
    /// </summary>
    /// <param name="credentialStore">with access to user store for password and username</param>
    public static async Task<AccessControl> AuthenticateAsync<TIo>(this TIo io, ILog logger, ICustomAuthentication credentialStore, IStore<Permission> serverPermissionStore, INamedStore<ValidPath, User> userGeneralStore, CancellationToken cancellationToken)
        where TIo : IChannel
    {
        var serverPermission = new Permission();
        // The permission lookup starts before the type byte is read so the two waits overlap; it
        // is awaited before serverPermission is read by either case.
        var getPermission = serverPermissionStore.TryGetAsync(serverPermission, cancellationToken);
        var type = (AuthenticationType)await io.ReadByteAsync(cancellationToken);
        await getPermission;
        AccessControl accessControl;
        switch (type)
        {
            case AuthenticationType.PlainAnonymous:
                // Anonymous logon is enabled only when the server permission is not restricted.
                // The called method writes Ok, or writes AuthenticationTypeDisabled and throws.
                await io.AuthenticatePlainAnonymousAsync(!serverPermission.IsRestricted, logger, cancellationToken);
                accessControl = AccessControl.Anonymous(serverPermissionStore);
                break;

            case AuthenticationType.TlsCustom:
                // TypeDisabledAsync always throws, so the Ok at the next step is only written when
                // the server is restricted. The client reads that byte in ConnectTlsCustomAsync
                // before starting its handshake.
                if (!serverPermission.IsRestricted)
                {
                    await io.TypeDisabledAsync(type, cancellationToken);
                }
                await io.WriteByteAsync((byte)AuthenticationStatus.Ok, cancellationToken);
                // AuthenticateCustomAsync requires an already secure channel and throws
                // InvalidOperationException otherwise.
                var user = await io.AuthenticateCustomAsync(credentialStore, userGeneralStore, logger, cancellationToken);
                accessControl = AccessControl.Custom(ValidPath.FromRawName(user), userGeneralStore, serverPermissionStore);
                break;

            default:
                // Any other type byte ends the exchange without writing a status byte.
                throw new ProtocolViolationException();
        }
        // Once authentication succeeds, one more status byte reports whether the identity holds
        // the server Access privilege. The client reads it with ReadAuthorizedAsync.
        await io.AuthorizeAsync(accessControl, cancellationToken);
        return accessControl;
    }

    internal static async Task AuthorizeAsync<TIo>(this TIo io, AccessControl accessControl, CancellationToken cancellationToken)
        where TIo : IRead, IWrite
    {
        // Exactly one status byte is written either way. On denial the client gets AccessDenied
        // before the exception propagates to the caller.
        try
        {
            await accessControl.AssertServerPrivilegeAsync(Privilege.Access, cancellationToken);
            await io.WriteByteAsync((byte)AuthenticationStatus.Ok, cancellationToken);
        }
        catch (UnauthorizedAccessException)
        {
            await io.WriteByteAsync((byte)AuthenticationStatus.AccessDenied, cancellationToken);
            throw;
        }
    }

    internal static async Task<string> AuthenticateCustomAsync<TIo>(this TIo io, ICustomAuthentication credentialStore, INamedStore<ValidPath, User> userGeneralStore, ILog log, CancellationToken cancellationToken)
        where TIo : IRead, IWrite, ISecureConnection
    {
        if (!io.IsSecure())
        {
            throw new InvalidOperationException("Channel is not secure");
        }
        // User name and password arrive as two consecutive length-prefixed strings, in the order
        // AuthenticateCustomClientAsync writes them.
        var user = await io.ReceiveStringAsync(cancellationToken);
        var pass = await io.ReceiveStringAsync(cancellationToken);
        var userGeneral = new User();
        var foundUserGeneral = await userGeneralStore.TryGetAsync(ValidPath.FromRawName(user), userGeneral, cancellationToken);
        // The lock flag is checked before the password, so a locked account gets UserLocked
        // whatever password was sent. The return value of the lookup is not consulted here.
        if (userGeneral.Locked)
        {
            await io.WriteByteAsync((byte)AuthenticationStatus.UserLocked, cancellationToken);
            throw new AccountLockedException(ref user);
        }
        else if (await credentialStore.TryAuthenticateCustomAsync(user, pass, cancellationToken))
        {
            log
                .WithSource(nameof(ResultCodes.CustomAuthentication))
                .Inform($"User '{user}' authenticated (Custom)");
            await io.WriteByteAsync((byte)AuthenticationStatus.Ok, cancellationToken);
        }
        else
        {
            await io.WriteByteAsync((byte)AuthenticationStatus.CredentialsInvalid, cancellationToken);
            throw new System.Security.Authentication.InvalidCredentialException($"Custom user '{user}'");
        }
        return user;
    }

    internal static async Task AuthenticatePlainAnonymousAsync<TIo>(this TIo io, bool isAuthenticationTypeEnabled, ILog log, CancellationToken cancellationToken)
     where TIo : IWrite, ISecureConnection
    {
        // A disabled type writes AuthenticationTypeDisabled and throws, so the Ok below is never
        // sent for it.
        if (!isAuthenticationTypeEnabled)
        {
            await io.TypeDisabledAsync(AuthenticationType.PlainAnonymous, cancellationToken);
        }

        await io.WriteByteAsync((byte)AuthenticationStatus.Ok, cancellationToken);
        // Anonymous logon is accepted on plain and secure channels alike; security affects only
        // the log text.
        var encryption = io.IsSecure() ? "secure" : "insecure";
        log
            .WithSource(nameof(ResultCodes.PlainAnonymousAuthentication))
            .Inform($"Anonymous logon on {encryption} channel");
    }

    internal static async Task TypeDisabledAsync<TIo>(this TIo io, AuthenticationType type, CancellationToken cancellationToken) 
        where TIo : IWrite
    {
        // The status byte goes out before the throw, so the client can report
        // AuthenticationDisabledException instead of seeing a closed connection.
        await io.WriteByteAsync((byte)AuthenticationStatus.AuthenticationTypeDisabled, cancellationToken);
        throw new System.Security.Authentication.AuthenticationException($"Authentication type {type} disabled in settings");
    }


    public static async Task<string> ReceiveStringAsync<TIo>(this TIo io, CancellationToken cancellationToken)
        where TIo : IRead
    {
        // Both the one-byte length and the payload are read into this buffer. Since the prefix is
        // a single byte, the payload is at most 255 bytes and always fits in 256.
        using var lengthRaw = RentedBuffer<byte>.Rent(256);
        var toRead = 1;
        // A zero-byte read here means the peer closed before sending the length.
        var n = await io.ReadAsync(lengthRaw.AsMemory(0, toRead), cancellationToken);
        if (n == 0)
        {
            throw new IOException("Connection was closed.");
        }
        var length = lengthRaw.Span[0]; // one-byte length prefix, at most 255 bytes
        // The payload overwrites the length byte, starting at index 0. For example, the bytes 03
        // 'a' 'b' 'c' give length 3 and then fill indexes 0 to 2 with "abc". A length of 0 skips
        // the loop and yields an empty string.
        var offset = 0;
        // The loop handles short reads: each pass asks only for the remaining bytes and advances
        // offset by what arrived.
        while (offset < length)
        {
            toRead = length - offset;
            var n2 = await io.ReadAsync(lengthRaw.AsMemory(offset, toRead), cancellationToken);
            if (n2 == 0)
            {
                throw new IOException("Connection was closed.");
            }
            offset += n2;
        }
        var toReturn = Common.Encoding.Utf8NoPreamble.Instance.GetString(lengthRaw.AsSpan(0, length));
        return toReturn;
    }

    internal static async Task ReadAuthTypeEnabledAsync<TIo>(this TIo io, CancellationToken cancellationToken)
        where TIo : IRead
    {
        // Mirrors the server's type-enabled reply: Ok continues, AuthenticationTypeDisabled
        // becomes AuthenticationDisabledException, and any other byte is a protocol violation.
        var res = (AuthenticationStatus)await io.ReadByteAsync(cancellationToken);
        switch (res)
        {
            case AuthenticationStatus.Ok:
                break;
            case AuthenticationStatus.AuthenticationTypeDisabled:
                throw new AuthenticationDisabledException();
            default:
                throw new ProtocolViolationException();
        }
    }

    private static async Task ReadAuthorizedAsync<TIo>(this TIo io, CancellationToken cancellationToken)
        where TIo : IRead
    {
        // Mirrors AuthorizeAsync on the server: Ok or AccessDenied, and any other byte is a
        // protocol violation.
        var res = (AuthenticationStatus)await io.ReadByteAsync(cancellationToken);
        switch (res)
        {
            case AuthenticationStatus.Ok:
                break;
            case AuthenticationStatus.AccessDenied:
                throw new UnauthorizedAccessException();
            default:
                throw new ProtocolViolationException();
        }
    }

    public static async Task<NetworkStream> ConnectUnencryptedAsync(this NetworkStream stream, CancellationToken cancellationToken)
    {
        var channel = stream.AsChannel();
        // Follows the server's PlainAnonymous path in order: type byte out, enabled status in,
        // then authorization status in.
        await channel.WriteByteAsync((byte)AuthenticationType.PlainAnonymous, cancellationToken);
        await channel.ReadAuthTypeEnabledAsync(cancellationToken);
        await channel.ReadAuthorizedAsync(cancellationToken);
        return stream;
    }

    public static async Task<SslStream> ConnectTlsCustomAsync(this NetworkStream stream, string targetHost, string user, string password, TlsState networkingConfig, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(targetHost))
        {
            throw new ArgumentNullOrEmptyException(nameof(targetHost));
        }

        if (string.IsNullOrEmpty(user))
        {
            throw new ArgumentNullOrEmptyException(nameof(user));
        }

        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentNullOrEmptyException(nameof(password));
        }

        var channel = stream.AsChannel();
        await channel.WriteByteAsync((byte)AuthenticationType.TlsCustom, cancellationToken);

        // This status is read over the unencrypted stream, before the handshake. The default case
        // comes before Ok in source order, but C# switch sections are matched by value, so Ok
        // still breaks out.
        var res = (AuthenticationStatus)await channel.ReadByteAsync(cancellationToken);
        switch (res)
        {
            case AuthenticationStatus.AuthenticationTypeDisabled:
                throw new AuthenticationDisabledException();
            case AuthenticationStatus.TlsNoCertificate:
                throw new InvalidOperationException("No TLS certificate configured");
            case AuthenticationStatus.TlsNoPrivateKey:
                throw new InvalidOperationException("TLS certificate has no private key");
            default:
                throw new ProtocolViolationException();
            case AuthenticationStatus.Ok:
                break;
        }

        // The inner NetworkStream is left open (true), so disposing the SslStream on failure does
        // not close the caller's stream.
        var sslStream = SecureNetworkingFactory.NewSslStream(networkingConfig, stream, true, null!, EncryptionPolicy.RequireEncryption);

        try
        {
            // The handshake call below takes no token, so cancellation is checked only once,
            // before it starts.
            cancellationToken.ThrowIfCancellationRequested();
            // SslProtocols.None lets the operating system choose the protocol version; the final
            // true enables certificate revocation checking.
            await sslStream.AuthenticateAsClientAsync(targetHost, null, System.Security.Authentication.SslProtocols.None, true);
        }
        catch (Exception e)
        {
            await sslStream.DisposeAsync();
            // networkingConfig may throw its own exception wrapping e; if it does not, the
            // original exception is rethrown.
            networkingConfig.ThrowOnValidationFailureWithInner(e);
            throw;
        }
        channel = sslStream.AsChannel();
        // Credentials are sent only over the TLS stream, never in the clear.
        await channel.AuthenticateCustomClientAsync(user, password, cancellationToken);

        return sslStream;
    }

    public static async Task AuthenticateCustomClientAsync<TIo>(this TIo io, string user, string pass, CancellationToken cancellationToken)
        where TIo : IChannel
    {
        // The buffer size assumes one prefix byte per string. For user "ab" and password "xyz",
        // toSend is 1 + 2 + 1 + 3 = 7.
        var toSend = 1 + Common.Encoding.Utf8NoPreamble.Instance.GetByteCount(user) + 1 + Common.Encoding.Utf8NoPreamble.Instance.GetByteCount(pass);
        using var raw = RentedBuffer<byte>.Rent(toSend);
        var writeOffset = 0;
        // Each write returns the number of bytes it used, so the password prefix starts right
        // after the user's last byte.
        writeOffset += raw.AsSpan().WriteStringAsUtf8WithPrefix(user);
        writeOffset += raw[writeOffset..].WriteStringAsUtf8WithPrefix(pass);

        await io.WriteBytesAsync(raw.AsMemory(0, writeOffset), cancellationToken);
        var res = await io.ReadByteAsync(cancellationToken);
        // Mirrors the replies written by AuthenticateCustomAsync: Ok, UserLocked or
        // CredentialsInvalid.
        switch ((AuthenticationStatus)res)
        {
            case AuthenticationStatus.Ok:
                break;
            case AuthenticationStatus.UserLocked:
                throw new AccountLockedException();
            case AuthenticationStatus.CredentialsInvalid:
                throw new System.Security.Authentication.InvalidCredentialException();
            default:
                throw new ProtocolViolationException();
        }
    }

    public static async Task<NegotiateStream> ConnectClientNegotiateAsync(this NetworkStream self, string targetPrincipalName, NetworkCredential networkCredential, CancellationToken cancellationToken)
    {
        var channel = self.AsChannel();
        await channel.WriteByteAsync((byte)AuthenticationType.Negotiate, cancellationToken);
        // The enabled status is read in the clear; the authorization status that follows is read
        // through the negotiated stream.
        await channel.ReadAuthTypeEnabledAsync(cancellationToken);
        var negotiateStream = await self.AuthenticateClientNegotiateAsync(targetPrincipalName, networkCredential, cancellationToken);
        channel = negotiateStream.AsChannel();
        await channel.ReadAuthorizedAsync(cancellationToken);
        return negotiateStream;
    }

    public static Task<NegotiateStream> ConnectClientNegotiateAsync(this NetworkStream self, string targetPrincipalName, string user, string password, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(targetPrincipalName))
        {
            throw new ArgumentNullException(nameof(targetPrincipalName));
        }

        if (string.IsNullOrEmpty(user))
        {
            throw new ArgumentNullException(nameof(user));
        }

        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentNullException(nameof(password));
        }

        cancellationToken.ThrowIfCancellationRequested();
        // A name such as "DOMAIN\name" is split at the first backslash into domain and user name.
        var indexOfSep = user.IndexOf('\\');
        NetworkCredential n;
        if (0 <= indexOfSep)
        {
            n = new NetworkCredential(user[(indexOfSep + 1)..], password, user[..indexOfSep]);
        }
        else
        {
            // A name containing '@' is passed whole as the user name. A bare name gets the local
            // machine's domain name as its domain.
            n = user.Contains('@') ? new NetworkCredential(user, password) : new NetworkCredential(user, password, IPGlobalProperties.GetIPGlobalProperties().DomainName);
        }

        return self.ConnectClientNegotiateAsync(targetPrincipalName, n, cancellationToken);
    }

    private static async Task<NegotiateStream> AuthenticateClientNegotiateAsync(this NetworkStream stream, string targetPrincipalName, NetworkCredential networkCredential, CancellationToken cancellationToken)
    {
        // leaveInnerStreamOpen keeps the NetworkStream alive when the outer catch disposes the
        // NegotiateStream, so the caller still owns it.
        var negotiateStream = new NegotiateStream(stream, leaveInnerStreamOpen: true);
        try
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                await negotiateStream.AuthenticateAsClientAsync(
                    networkCredential,
                    targetPrincipalName,
                    ProtectionLevel.EncryptAndSign, System.Security.Principal.TokenImpersonationLevel.Impersonation);
            }
            catch (System.Security.Authentication.AuthenticationException exception)
                when (exception.InnerException is System.ComponentModel.Win32Exception win32Exception)
            {
                var code = (uint)win32Exception.NativeErrorCode;

                switch (code)
                {
                    case 0x8009030C: // Logon denied
                        throw new System.Security.Authentication.InvalidCredentialException("Credentials not valid", exception);
                    case 0x80004005: // Unspecified error
                    case 0x80090322: // Target principal name is incorrect according to server
                        throw new TargetPrincipalException(targetPrincipalName, exception);
                    default:
                        // A bare throw rethrows the original AuthenticationException with its
                        // stack intact.
                        throw;
                }
            }

            var channel = negotiateStream.AsChannel();
            // The server's credential status is read over the negotiated stream before the
            // security properties below are checked.
            await channel.ReadAuthenticatedAsync(cancellationToken);
            if (!negotiateStream.IsMutuallyAuthenticated)
            {
                throw new System.Security.Authentication.AuthenticationException("mutual authentication failed");
            }
            if (!negotiateStream.IsEncrypted)
            {
                throw new System.Security.Authentication.AuthenticationException("stream is not encrypted");
            }
            if (!negotiateStream.IsSigned)
            {
                throw new System.Security.Authentication.AuthenticationException("stream is not signed");
            }
            var remoteIdentifier = negotiateStream.RemoteIdentity;
            if (remoteIdentifier is null)
            {
                throw new System.Security.Authentication.AuthenticationException("remote identity is null");
            }
            var authenticationType = remoteIdentifier.AuthenticationType;
            // The remote identity must have authenticated through Kerberos; any other type
            // reported by Negotiate is rejected.
            if (!"Kerberos".Equals(authenticationType, StringComparison.Ordinal))
            {
                throw new System.Security.Authentication.AuthenticationException($"Unexpected authentication type: {authenticationType}");
            }
            var serverPrincipalName = remoteIdentifier.Name;
            // The comparison is ordinal, so the server name must match targetPrincipalName
            // exactly, including case.
            if (!targetPrincipalName.Equals(serverPrincipalName, StringComparison.Ordinal))
            {
                throw new System.Security.Authentication.AuthenticationException($"Target principal name verification failed. Expected '{targetPrincipalName}', got '{serverPrincipalName}'");
            }

            return negotiateStream;
        }
        catch
        {
            // Any failure after the NegotiateStream is created, including the checks above,
            // disposes it before rethrowing.
            await negotiateStream.DisposeAsync();
            throw;
        }
    }

    private static async Task ReadAuthenticatedAsync<TIo>(this TIo io, CancellationToken cancellationToken)
        where TIo : IRead
    {
        var res = (AuthenticationStatus)await io.ReadByteAsync(cancellationToken);
        switch (res)
        {
            case AuthenticationStatus.Ok:
                break;
            // Status meanings match AuthenticateCustomClientAsync: Ok, UserLocked or
            // CredentialsInvalid.
            case AuthenticationStatus.UserLocked:
                throw new AccountLockedException();
            case AuthenticationStatus.CredentialsInvalid:
                throw new System.Security.Authentication.InvalidCredentialException();
            default:
                throw new ProtocolViolationException();
        }
    }

    public static async Task<NegotiateStream> ConnectClientNegotiateCustomAsync(this NetworkStream self, string targetPrincipalName, string user, string password, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(targetPrincipalName))
        {
            throw new ArgumentNullOrEmptyException(nameof(targetPrincipalName));
        }
        if (string.IsNullOrEmpty(user))
        {
            throw new ArgumentNullOrEmptyException(nameof(user));
        }
        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentNullOrEmptyException(nameof(password));
        }

        var channel = self.AsChannel();
        await channel.WriteByteAsync((byte)AuthenticationType.NegotiateCustom, cancellationToken);
        await channel.ReadAuthTypeEnabledAsync(cancellationToken);
        // The Kerberos layer uses the current process's default credentials. The user and password
        // given here are sent separately, as custom credentials inside the encrypted stream.
        var networkCredential = CredentialCache.DefaultNetworkCredentials;
        var negotiateStream = await self.AuthenticateClientNegotiateAsync(targetPrincipalName, networkCredential, cancellationToken);

        channel = negotiateStream.AsChannel();
        await channel.AuthenticateCustomClientAsync(user, password, cancellationToken);

        return negotiateStream;
    }
}
