/*
 * Runs the server side of a connection handshake on a raw TCP stream. It reads one byte that picks
 * an authentication mode, runs that mode, authorizes the resulting identity and then hands a
 * channel to the app. RunAuthenticatedAsync builds a short-lived instance that holds the logger,
 * stream, settings, permission store, app and optional activity callback, then switches to one of
 * four Run methods. The Negotiate modes wrap the stream in NegotiateStream and require Kerberos,
 * while the TLS mode loads a configured certificate and wraps the stream in SslStream. The custom
 * modes check credentials over the encrypted channel and build per-user access control; the others
 * use anonymous access control.
 */
using System;
using System.Net.Sockets;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Persistence.Stores;
using System.Threading.Tasks;
using Wellano.Persistence;
using Wellano.Rpc;
using Wellano.Security;
using System.Threading;
using System.ComponentModel;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using Wellano.Net;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Auth
{
    /// <summary>
    /// Implementation of the ValbetiaAuth protocol
    /// that dispatches to server app when authenticated.
    /// </summary>
    public readonly struct ValbetiaAuthServerTcp<TApp> where TApp : IAuthorizedApp
    {
        /// <summary>
        /// When the key exchange algorithm reported by SslStream equals this value, the TLS debug
        /// log names it ECDHE; any other value logs the stream's ToString result instead.
        /// </summary>
        private const ExchangeAlgorithmType EcdheExchangeAlgorithm = (ExchangeAlgorithmType)44550;

        private readonly ILog logger;
        private readonly NetworkStream insecureStream;
        private readonly IStore<Permission> serverPermissionStore;
        private readonly TApp app;
        private readonly ConfigGeneralSettingsBase settings;
        /// <summary>
        /// Optional callback passed to every channel handed to the app and to the Negotiate status
        /// channel; it may be null.
        /// </summary>
        private readonly Action? reportActivity;

        /// <summary>
        /// Only RunAuthenticatedAsync creates instances, after the mode byte has been read, so each
        /// connection gets its own copy of this state.
        /// </summary>
        private ValbetiaAuthServerTcp(
            ILog logger,
            NetworkStream insecureStream,
            ConfigGeneralSettingsBase settings,
            IStore<Permission> serverPermissionStore,
            TApp app,
            Action? reportActivity)
        {
            this.logger = logger;
            this.insecureStream = insecureStream;
            this.app = app;
            this.settings = settings;
            this.serverPermissionStore = serverPermissionStore;
            this.reportActivity = reportActivity;
        }

        /// <summary>
        /// Runs the ValbetiaAuth protocol on the given stream.
        /// Authenticates the client and then dispatches to the server app.
        /// </summary>
        public static Task RunAuthenticatedAsync(
            ILog logger,
            NetworkStream insecureStream,
            ConfigGeneralSettingsBase settings,
            IStore<Permission> serverPermissionStore,
            ICustomAuthentication credentialStore,
            UserStore userGeneralStore,
            TApp app,
            CancellationToken cancellationToken)
        {
            // Forwards to the overload below with no activity callback.
            return RunAuthenticatedAsync(logger, insecureStream, settings, serverPermissionStore,
                credentialStore, userGeneralStore, app, reportActivity: null, cancellationToken);
        }

        /// <summary>
        /// Runs the ValbetiaAuth protocol on the given stream with activity reporting.
        /// Authenticates the client and then dispatches to the server app.
        /// </summary>
        public static async Task RunAuthenticatedAsync(
            ILog logger, NetworkStream insecureStream, ConfigGeneralSettingsBase settings,
            IStore<Permission> serverPermissionStore, ICustomAuthentication credentialStore,
            UserStore userGeneralStore, TApp app, Action? reportActivity, CancellationToken cancellationToken)
        {
            // The mode byte is read from the raw stream, before any security layer exists.
            var insecureChannel = insecureStream.AsChannel();
            try
            {
                // The byte is cast without a range check, so any value that matches none of the
                // four cases reaches the default branch and throws ProtocolViolationException.
                var authType = (AuthenticationType)await insecureChannel.ReadByteAsync(cancellationToken);

                var instance = new ValbetiaAuthServerTcp<TApp>(logger, insecureStream, settings, serverPermissionStore, app, reportActivity);

                switch (authType)
                {
                    case AuthenticationType.PlainAnonymous:
                        await instance.RunPlainAnonymousAsync(cancellationToken);
                        break;
                    case AuthenticationType.Negotiate:
                        await instance.RunNegotiateAsync(cancellationToken);
                        break;
                    case AuthenticationType.NegotiateCustom:
                        await instance.RunNegotiateCustomAsync(credentialStore, userGeneralStore, cancellationToken);
                        break;
                    case AuthenticationType.TlsCustom:
                        await instance.RunTlsCustomAsync(credentialStore, userGeneralStore, cancellationToken);
                        break;
                    default:
                        throw new ProtocolViolationException();
                }
            }
            finally
            {
                // Runs on success, failure and cancellation alike, so every connection logs the
                // same shutdown line.
                logger.WithSource(nameof(ValbetiaAuthServerTcp<TApp>)).Debug($"Server shut down.");
            }
        }

        /// <summary>
        /// Passes settings.UnencryptedAllowed to the plain anonymous handshake and then runs the
        /// app over the raw, unencrypted stream with anonymous access control.
        /// </summary>
        private async Task RunPlainAnonymousAsync(CancellationToken cancellationToken)
        {
            var channel = insecureStream.AsChannel();

            await channel.AuthenticatePlainAnonymousAsync(settings.UnencryptedAllowed, logger, cancellationToken);

            var accessControl = AccessControl.Anonymous(serverPermissionStore);

            await channel.AuthorizeAsync(accessControl, cancellationToken);

            await app.RunAuthorizedAsync(channel.WithActivityReporting(reportActivity), accessControl, cancellationToken);
        }

        private async Task<NegotiateStream> AuthenticateNegotiateAsync(CancellationToken cancellationToken)
        {
            // With leaveInnerStreamOpen set, disposing this wrapper on failure, or at the end of a
            // Run method, leaves insecureStream itself open.
            var negotiateStream = new NegotiateStream(insecureStream, leaveInnerStreamOpen: true);
            try
            {
                // The handshake call below takes no token, so cancellation is checked only once,
                // before it starts.
                cancellationToken.ThrowIfCancellationRequested();

                // Uses the process's default network credentials, requires encryption and signing,
                // and allows the client identity to be impersonated.
                await negotiateStream.AuthenticateAsServerAsync(
                    CredentialCache.DefaultNetworkCredentials,
                    ProtectionLevel.EncryptAndSign,
                    TokenImpersonationLevel.Impersonation);

                // The status channel wraps the NegotiateStream, so the status bytes sent after the
                // handshake travel over the protected stream.
                var channel = new ValbetiaAuthServerChannel(logger, new AsyncChannel(negotiateStream, reportActivity));

                // Failed checks are captured instead of thrown at once, so the client first
                // receives CredentialsInvalid and the same exception is then rethrown to the outer
                // catch.
                Exception? credentialsInvalidEx = null;
                try
                {
                    if (!negotiateStream.IsMutuallyAuthenticated)
                        throw new AuthenticationException("mutual authentication failed");

                    if (!negotiateStream.IsEncrypted)
                        throw new AuthenticationException("stream is not encrypted");

                    if (!negotiateStream.IsSigned)
                        throw new AuthenticationException("stream is not signed");

                    var remoteIdentity = negotiateStream.RemoteIdentity ??
                                         throw new AuthenticationException("remote identity is null");
                    var authType = remoteIdentity.AuthenticationType;
                    // The comparison is ordinal and case-sensitive, so an identity whose type is,
                    // for example, "NTLM" or "kerberos" is rejected.
                    if (!"Kerberos".Equals(authType, StringComparison.Ordinal))
                        throw new AuthenticationException($"Unexpected authentication type: {authType}");
                }
                catch (Exception ex)
                {
                    credentialsInvalidEx = ex;
                }

                if (credentialsInvalidEx is not null)
                {
                    await channel.SendAsync(AuthenticationStatus.CredentialsInvalid, cancellationToken);

                    // ReSharper disable once PossiblyMistakenUseOfThrowStatement
                    throw credentialsInvalidEx;
                }

                Log(LogLevel.Info, $"User '{negotiateStream.RemoteIdentity?.Name}' authenticated (Kerberos)");

                await channel.SendAsync(AuthenticationStatus.Ok, cancellationToken);

                // The caller owns the returned stream and disposes it with await using.
                return negotiateStream;
            }
            catch (Exception ex)
            {
                // Handles both handshake errors and rethrown check failures: it logs a warning,
                // disposes the wrapper (the inner stream stays open) and rethrows.
                Log(LogLevel.Warning, $"{ex}");
                negotiateStream.Dispose();
                throw;
            }
        }

        private async Task RunNegotiateAsync(CancellationToken cancellationToken)
        {
            // The NegotiateStream is disposed only after the app's RunAuthorizedAsync returns.
            await using var securityStream = await AuthenticateNegotiateAsync(cancellationToken);

            var channel = securityStream.AsChannel();
            // The client is authenticated with Kerberos, but its remote identity is not used here;
            // permissions come from anonymous access control.
            var accessControl = AccessControl.Anonymous(serverPermissionStore);

            await channel.AuthorizeAsync(accessControl, cancellationToken);

            await app.RunAuthorizedAsync(channel.WithActivityReporting(reportActivity), accessControl, cancellationToken);
        }

        private async Task RunNegotiateCustomAsync(
            ICustomAuthentication credentialStore,
            UserStore userGeneralStore,
            CancellationToken cancellationToken)
        {
            var insecureChannel = insecureStream.AsChannel();

            // When this mode is disallowed, the refusal is reported on the raw channel through
            // TypeDisabledAsync.
            if (!settings.KerberosCustomAllowed)
                await insecureChannel.TypeDisabledAsync(AuthenticationType.NegotiateCustom, cancellationToken);

            // A zero byte on the raw stream tells the client that the Negotiate handshake comes
            // next.
            await insecureChannel.WriteByteAsync(0, cancellationToken);

            await using var negotiateStream = await AuthenticateNegotiateAsync(cancellationToken);

            var secureChannel = negotiateStream.AsChannel();
            // Custom credentials are checked inside the encrypted channel. The returned user path
            // goes through ValidPath.FromRawName into access control that combines the user store
            // with the server permission store.
            var userPath = await secureChannel.AuthenticateCustomAsync(
                credentialStore, userGeneralStore, logger, cancellationToken);

            var accessControl = AccessControl.Custom(ValidPath.FromRawName(userPath), userGeneralStore, serverPermissionStore);
            await secureChannel.AuthorizeAsync(accessControl, cancellationToken);

            await app.RunAuthorizedAsync(secureChannel.WithActivityReporting(reportActivity), accessControl, cancellationToken);
        }

        /// <summary>
        /// Reports failures to the client as single bytes on the raw stream: 2 when no certificate
        /// is configured or loading fails, and 3 when the certificate lacks a private key.
        /// </summary>
        private async Task<X509Certificate2> LoadCertificateAsync(CancellationToken cancellationToken)
        {
            var insecureChannel = insecureStream.AsChannel();
            var certInfo = settings.CertificateInfo;
            if (certInfo is null)
            {
                // The status byte is written before throwing, so the client learns why TLS will
                // not start.
                await insecureChannel.WriteByteAsync(2, cancellationToken);
                throw new InvalidOperationException("No TLS certificate configured");
            }

            X509Certificate2? certificate = null;
            try
            {
                // A null result from RetrieveCertificate becomes an exception and is handled by
                // the catch below.
                certificate = certInfo.RetrieveCertificate() ?? throw new InvalidOperationException("Could not load TLS certificate");

                if (!certificate.HasPrivateKey)
                {
                    await insecureChannel.WriteByteAsync(3, cancellationToken);
                    throw new InvalidOperationException("TLS certificate has no private key");
                }
                Log(LogLevel.Debug, $"Using certificate with thumbprint {certificate.Thumbprint}");

                return certificate;
            }
            catch
            {
                // Disposes a partly loaded certificate, so the caller receives a certificate only
                // on success and then owns it.
                certificate?.Dispose();
                await insecureChannel.WriteByteAsync(2, cancellationToken);
                throw;
            }
        }

        private async Task<SslStream> AuthenticateTlsAsync(X509Certificate2 certificate, CancellationToken cancellationToken)
        {
            // As with NegotiateStream, the inner stream is left open when this wrapper is
            // disposed.
            var sslStream = new SslStream(insecureStream, leaveInnerStreamOpen: true);
            var encryption = "ECDHE";
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                // No client certificate is requested, because the client's identity comes later
                // from custom credentials. SslProtocols.None lets the operating system choose the
                // protocol version, and certificate revocation is checked.
                await sslStream.AuthenticateAsServerAsync(
                    certificate,
                    clientCertificateRequired: false,
                    enabledSslProtocols: SslProtocols.None,
                    checkCertificateRevocation: true);

                encryption = sslStream.KeyExchangeAlgorithm == EcdheExchangeAlgorithm ? encryption : sslStream.ToString();

                Log(LogLevel.Debug, $"{sslStream.SslProtocol} {encryption} {sslStream.CipherAlgorithm} {sslStream.HashAlgorithm}");
                return sslStream;
            }
            catch (Exception ex)
            {
                // A Win32Exception is wrapped in an AuthenticationException that hints at
                // certificate access or a missing private key, and it is logged as an error.
                if (ex is Win32Exception win32Exception)
                {
                    // https://support.microsoft.com/kb/926955
                    var newAuthEx = new AuthenticationException(
                        "An error occured during server side TLS authentication. The server might not have access to the certificate or the private key for the certificate is missing.",
                        win32Exception);

                    Log(LogLevel.Error, $"{newAuthEx}");

                    // ReSharper disable once PossiblyMistakenUseOfThrowStatement
                    throw newAuthEx;
                }

                // Other failures are logged as warnings, then the stream is disposed and the
                // original exception rethrown.
                Log(LogLevel.Warning, $"{ex}");
                await sslStream.DisposeAsync();
                throw;
            }
        }

        private async Task RunTlsCustomAsync(
            ICustomAuthentication credentialStore,
            UserStore userGeneralStore,
            CancellationToken cancellationToken)
        {
            var channel = insecureStream.AsChannel();

            // When this mode is disallowed, the refusal is reported on the raw channel through
            // TypeDisabledAsync.
            if (!settings.TlsCustomAllowed)
                await channel.TypeDisabledAsync(AuthenticationType.TlsCustom, cancellationToken);

            // The certificate stays alive until the method ends, after the app has finished with
            // the TLS session that uses it.
            using var certificate = await LoadCertificateAsync(cancellationToken);

            // The zero byte is sent only after the certificate has loaded, so the client starts
            // TLS only once the server can complete it.
            await channel.WriteByteAsync(0, cancellationToken);

            await using var sslStream = await AuthenticateTlsAsync(certificate, cancellationToken);

            var secureChannel = sslStream.AsChannel();

            var userPath = await secureChannel.AuthenticateCustomAsync(
                credentialStore, userGeneralStore, logger, cancellationToken);

            var accessControl = AccessControl.Custom(ValidPath.FromRawName(userPath), userGeneralStore, serverPermissionStore);

            await secureChannel.AuthorizeAsync(accessControl, cancellationToken);

            await app.RunAuthorizedAsync(secureChannel.WithActivityReporting(reportActivity), accessControl, cancellationToken);
        }

        /// <summary>
        /// Stamps messages with local time and formats them with the invariant culture, so numbers
        /// in log text do not depend on the server's culture.
        /// </summary>
        private void Log(LogLevel level, FormattableString message) =>
            logger.Log(DateTime.Now, nameof(ValbetiaAuthServerTcp<TApp>), level, FormattableString.Invariant(message));
    }
}
