/*
 * Runs the server side of a byte-oriented authentication exchange over an AsyncChannel and answers
 * the client with a one-byte AuthenticationStatus after each step. The client's authentication
 * type arrives as a single byte. Anonymous logon only needs the type to be enabled. Custom logon
 * reads a length-prefixed user name and password, checks the stored user's lock flag and then
 * verifies the credentials. On a rejection the status byte is sent before the exception is thrown,
 * so the client learns the reason before the server side fails.
 */
using System.Globalization;
using System.Net.Security;
using System.Security.Authentication;
using Wellano.Common.Encoding;
using Wellano.Logging;
using Wellano.Net;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Error;
using Wellano.Persistence.Stores;

namespace Wellano.Rpc.Auth
{
    readonly internal struct ValbetiaAuthServerChannel
    {
        /// <summary>
        /// Sized to 255 bytes, the largest value a one-byte length prefix can give, so any received
        /// string fits. The struct is readonly, but the array is a reference, so every copy of the
        /// struct shares this one buffer.
        /// </summary>
        private readonly byte[] buffer;
        private readonly ILog logger;
        public AsyncChannel AsyncChannel { get; }

        internal ValbetiaAuthServerChannel(ILog logger, in AsyncChannel asyncChannel)
        {
            buffer = new byte[byte.MaxValue];
            this.logger = logger;
            AsyncChannel = asyncChannel;
        }

        private void Log(LogLevel level, FormattableString message)
        {
            #pragma warning disable CA1848 // Use the LoggerMessage delegates
            logger.Log(DateTime.Now, nameof(ValbetiaAuthServerChannel), level, message.ToString(CultureInfo.InvariantCulture));
            #pragma warning restore CA1848 // Use the LoggerMessage delegates
        }

        internal Task SendAsync(AuthenticationStatus status, CancellationToken cancellationToken)
            => AsyncChannel.SendAsync((byte)status, cancellationToken);

        /// <summary>
        /// Never completes normally: it sends AuthenticationTypeDisabled and then throws. Its
        /// result type matches ReceiveAsync's.
        /// </summary>
        internal async Task<AuthenticationType> TypeDisabledAsync(AuthenticationType type, CancellationToken cancellationToken)
        {
            await SendAsync(AuthenticationStatus.AuthenticationTypeDisabled, cancellationToken);
            throw new AuthenticationException(FormattableString.Invariant($"Authentication type {type} disabled in settings"));
        }

        internal async Task<AuthenticationType> ReceiveAsync(CancellationToken cancellationToken)
            => (AuthenticationType)await AsyncChannel.ReceiveAsync(cancellationToken);

        internal async Task AuthenticatePlainAnonymousAsync(bool isAuthenticationTypeEnabled, CancellationToken cancellationToken)
        {
            // The exception thrown by TypeDisabledAsync is what keeps the Ok status below from
            // being sent when the type is disabled.
            if (!isAuthenticationTypeEnabled)
                await TypeDisabledAsync(AuthenticationType.PlainAnonymous, cancellationToken);

            await SendAsync(AuthenticationStatus.Ok, cancellationToken);
            var secure = AsyncChannel.IsSecure ? "secure" : "insecure";
            Log(LogLevel.Verbose, $"Anonymous logon on {secure} channel");
        }

        /// <summary>
        /// Wire format is one length byte (0 to 255) followed by that many UTF-8 bytes. For
        /// example, "bob" arrives as 3, then 0x62 0x6F 0x62, and a length of 0 yields an empty
        /// string. The text is decoded before returning because the next call overwrites the shared
        /// buffer.
        /// </summary>
        private async Task<string> ReceiveStringAsync(CancellationToken cancellationToken)
        {
            byte length = await AsyncChannel.ReceiveAsync(cancellationToken);
            var segment = new ArraySegment<byte>(buffer, 0, length);
            await AsyncChannel.ReceiveAsync(segment, cancellationToken);
            return Utf8NoPreamble.Instance.GetString(buffer, 0, length);
        }

        /// <summary>
        /// Throws before reading anything, and without sending a status, when the channel is not
        /// secure. The user name is read before the password. On success the user name is returned.
        /// </summary>
        internal async Task<string> AuthenticateCustomAsync(ICustomAuthentication credentialStore, INamedStore<ValidPath, User> userGeneralStore, CancellationToken cancellationToken)
        {
            var secure = AsyncChannel.IsSecure;
            if (!secure)
                throw new InvalidOperationException("Channel is not secure");

            string userName = await ReceiveStringAsync(cancellationToken);
            string password = await ReceiveStringAsync(cancellationToken);

            var userToCheck = new User();
            bool userCheckResult = await userGeneralStore.TryGetAsync(ValidPath.FromRawName(userName), userToCheck, cancellationToken);

            // The lock flag comes from the object the store filled in. A locked account is
            // rejected with UserLocked before the password is ever checked.
            if (userToCheck.Locked)
            {
                await SendAsync(AuthenticationStatus.UserLocked, cancellationToken);
                throw new AccountLockedException(ref userName);
            }

            bool authResult = await credentialStore.TryAuthenticateCustomAsync(userName, password, cancellationToken);
            if (authResult)
            {
                Log(LogLevel.Verbose, $"User '{userName}' authenticated (Custom)");
                await SendAsync(AuthenticationStatus.Ok, cancellationToken);
            }
            else
            {
                await SendAsync(AuthenticationStatus.CredentialsInvalid, cancellationToken);
                throw new InvalidCredentialException($"Custom user '{userName}'");
            }

            return userName;
        }

        /// <summary>
        /// Only UnauthorizedAccessException is turned into an AccessDenied reply. Any other
        /// exception from the privilege check propagates without a status byte being sent.
        /// </summary>
        internal async Task AuthorizeAsync(IAccessControl accessControl, CancellationToken cancellationToken)
        {
            try
            {
                await accessControl.AssertServerPrivilegeAsync(Privilege.ConnectToServerRpc, cancellationToken);
                await SendAsync(AuthenticationStatus.Ok, cancellationToken);
            }
            catch (UnauthorizedAccessException)
            {
                await SendAsync(AuthenticationStatus.AccessDenied, cancellationToken);
                throw;
            }
        }
    }
}
