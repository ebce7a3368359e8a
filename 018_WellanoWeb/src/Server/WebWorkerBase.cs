/*
 * Runs one HTTP request at a time through an endpoint built by the subclass. AuthenticateAsync
 * builds that endpoint and checks access, using the endpoint's auth mode and the server
 * authentication setting to choose between anonymous access, Basic credentials checked against the
 * user and credential stores, and Kerberos via Negotiate. ProcessAsync then runs the stored
 * endpoint, and WriteAsync sends its payload. CleanUpAsync disposes the response and the endpoint.
 * The fields currentRequest, response and buffer carry state between these calls, so they have to
 * be called in that order for each request.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Error;
using Wellano.Persistence.Stores;
using Wellano.Runtime;
using Wellano.Runtime.Core;
using Wellano.Runtime.TeltaRa;
using Wellano.Server.Common;
using Wellano.SpNego;
using Wellano.SyntacticSugar;
using Wellano.Web.Authentication;
using Wellano.Web.Error;
using Wellano.Web.ResponseTypes;

namespace Wellano.Web.Server;

/// <summary>
/// Subclasses supply only BuildEndpoint. CleanUpAsync resets the per-request fields, but it does
/// not reset negotiateAuthenticator or negotiateInfo, so those stay on the instance across
/// requests.
/// </summary>
public abstract class WebWorkerBase<TSettings> : IServerApplication
	where TSettings : WebGeneralSettings, new()
{
	protected readonly AuthenticatedEnvironment env;
	private IEndpoint? currentRequest;
	private NegotiateAuthenticator? negotiateAuthenticator;
	protected TeltaRa Runtime { get; }
	protected IServerEnvironment<TSettings> ServerEnvironment { get; }
	private NegotiateInfo? negotiateInfo;
	private MemoryStream? buffer;
	private IWritePayload? response;
	private readonly LogWithSource log;


	protected WebWorkerBase(TeltaRa rt, RuntimeEnvironment rtEnv, FeatureFlags flags, Common.VersionHistory.VersionNumber version, IServerEnvironment<TSettings> srvEnv, string logSource)
	{
		// env receives the authenticated user through SetUserContext in AuthenticateAsync.
		env = new AuthenticatedEnvironment(rtEnv, srvEnv.Log(), version, flags);
		ServerEnvironment = srvEnv;
		Runtime = rt;
		log = ServerEnvironment.Log().WithSource(ref logSource);
	}

	public async Task<AuthorizationResult> AuthenticateAsync(HttpRequestInfo requestInfo, CancellationToken cancellationToken)
	{
		// A new settings instance is filled from the server's general store on every call.
		var settings = new TSettings();
		await ServerEnvironment.General.GetAsync(settings, cancellationToken);
		// These are the schemes offered in challenge results: none for None, Basic for Custom and
		// Negotiate for Kerberos. Any other setting throws before an endpoint is built.
		var allowed = settings.ServerAuthentication switch
		{
			ServerAuthentication.None     => Array.Empty<HttpAuthScheme>(),
			ServerAuthentication.Custom   => [HttpAuthScheme.Basic],
			ServerAuthentication.Kerberos => [HttpAuthScheme.Negotiate],
			_                             => throw new ArgumentOutOfRangeException(),
		};
		(response as IDisposable)?.Dispose();
		// The previous response is disposed just above. The new endpoint is then stored in
		// currentRequest, and ProcessAsync and CleanUpAsync both depend on it.
		currentRequest = BuildEndpoint(requestInfo, log);
		var metadata = currentRequest.GetMetadata();
		try
		{
			// None succeeds with no server check and no user context. ServerNone and ServerItem go
			// straight to server authentication, and EndpointItem lets the endpoint try first.
			switch (metadata.AuthMode)
			{
				case AuthMode.None:
					return AuthorizationResult.Success;
				case AuthMode.ServerNone:
				case AuthMode.ServerItem:
					break;
				case AuthMode.EndpointItem:
				{
					var endpointResult = await currentRequest.AuthenticateAsync(cancellationToken);
					if (endpointResult.State == AuthenticationState.Unauthenticated)
					{
						// this does mean we could potentially log the wrong user, because we cannot tell from the incoming request
						// whether the user is allowed to provide credentials
						return AuthorizationResult.InvalidCredentials([HttpAuthScheme.Basic]);
					}

					// Skipped falls through to server authentication. Any other state, success
					// included, is returned unchanged.
					if (endpointResult.State != AuthenticationState.Skipped)
					{
						return endpointResult;
					}

					break;
				}
				default:
					throw new ArgumentOutOfRangeException();
			}

			var (result, access) = await AuthenticateInternalAsync(requestInfo, settings, allowed, requestInfo.AuthInfo, cancellationToken);
			if (result.State != AuthenticationState.Success)
			{
				return result;
			}
			// A null access control means the request was accepted anonymously, so no user context
			// is set and the endpoint is not asked to authorize.
			if (access is not {} authUser)
			{
				return AuthorizationResult.Success;
			}
			env.SetUserContext(authUser);
			// Only ServerItem and EndpointItem ask the endpoint to authorize the user; for
			// ServerNone, passing authentication is enough.
			return (metadata.AuthMode is AuthMode.ServerItem or AuthMode.EndpointItem)
				       ? await currentRequest.AuthorizeAsync(authUser, cancellationToken)
				       : AuthorizationResult.Success;
		}
		catch (InvalidCredentialException ex)
		{
			// InvalidCredentialException derives from AuthenticationException, so its catch has to
			// come before the broader one. A wrong password gives InvalidCredentials, while other
			// authentication failures give MissingCredentials. A BadRequest HttpException is not
			// caught here.
			log.Err($"Authentication failed.", ex);
			return AuthorizationResult.InvalidCredentials(allowed);
		}
		catch (UnauthorizedAccessException ex)
		{
			log.Err($"Authorization failed.", ex);
			return AuthorizationResult.InsufficientPrivileges();
		}
		catch (AuthenticationException ex)
		{
			log.Err($"Authentication failed.", ex);
			return AuthorizationResult.MissingCredentials(allowed);
		}
	}

	private async Task<(AuthorizationResult, AccessControl?)> AuthenticateInternalAsync(HttpRequestInfo req, TSettings settings, HttpAuthScheme[] allowed, HttpAuthInfo authInfo, CancellationToken cancellationToken)
	{
		log.Inform($"Attempting to load server permissions.");
		// If no permissions are stored, the defaults of a new Permission stay in effect, and its
		// IsRestricted value decides the Custom case below.
		var perm = new Permission();
		if (!await ServerEnvironment.Permissions.TryGetAsync(perm, cancellationToken))
		{
			log.Debug($"No server level permissions configured. Using default.");
		}
		if (settings.ServerAuthentication == ServerAuthentication.None)
		{
			log.Inform($"Server does not require authentication. Setting anonymous user context.");
			return (AuthorizationResult.Success, null);
		}
		// In Custom mode, unrestricted permissions allow anonymous access. Kerberos mode always
		// goes on to require credentials.
		if (settings.ServerAuthentication is not ServerAuthentication.Kerberos && !perm.IsRestricted)
		{
			log.Inform($"Server does not require authentication. Setting anonymous user context.");
			return (AuthorizationResult.Success, null);
		}

		// Authentication on a connection without TLS fails with BadRequest before the
		// authorization header is even looked at.
		if (!req.IsSecureConnection)
		{
			log.Inform($"The operation requires authentication but the connection is not secure. Please enable TLS to proceed.");
			throw HttpException.BadRequest();
		}

		if (authInfo.Scheme == HttpAuthScheme.None)
		{
			log.Inform($"Missing authorization header in request.");
			return (AuthorizationResult.MissingCredentials(allowed), null);
		}

		log.Inform($"Attempting {authInfo.Scheme} authentication.");
		switch (settings.ServerAuthentication)
		{
			case ServerAuthentication.Custom:
				switch (authInfo.Scheme)
				{
					case HttpAuthScheme.Basic:
					{
						// A wrong password throws InvalidCredentialException here, outside the
						// inner try. It reaches the catch in AuthenticateAsync, which produces the
						// same InvalidCredentials result.
						var customUser = await AuthenticateCustomUserAsync(ServerEnvironment.Users().General(), ServerEnvironment.Credentials, ServerEnvironment.Log(), authInfo, cancellationToken);
						try
						{
							return AuthorizeCustomUser(customUser, perm, ServerEnvironment.Log())
								       ? (AuthorizationResult.Success, AccessControl.Custom(customUser.Identifier, ServerEnvironment.Users().General(), ServerEnvironment.Permissions))
								       : (AuthorizationResult.InsufficientPrivileges(), null);
						}
						catch (InvalidCredentialException)
						{
							return (AuthorizationResult.InvalidCredentials(allowed), null);
						}
					}
					// Custom mode accepts only Basic, so any other scheme is treated as invalid
					// credentials.
					default:
						return (AuthorizationResult.InvalidCredentials(allowed), null);
				}
			case ServerAuthentication.Kerberos:
				switch (authInfo.Scheme)
				{
					case HttpAuthScheme.Negotiate:
					{
						// An empty token is rejected outright. Invalid base64 makes
						// FromBase64String throw FormatException, which nothing in this class
						// catches.
						if (authInfo.Secret.Length == 0) throw HttpException.BadRequest("Gssapi token length was 0.");
						var gssapi = Convert.FromBase64String(authInfo.Secret);
						// The authenticator is created on the first Negotiate request and then
						// reused by later calls on this instance.
						negotiateAuthenticator ??= new NegotiateAuthenticator();
						negotiateAuthenticator.AuthenticateAsServer(gssapi);
						if (negotiateAuthenticator.Authenticated)
						{
							// Success has to come with both an identity and an SPN; a missing one
							// throws InvalidDataException instead of granting access.
							negotiateInfo = new NegotiateInfo(negotiateAuthenticator.Identity ?? throw new InvalidDataException("No identity despite successful authentication."),
								negotiateAuthenticator.Spn ?? throw new InvalidDataException("No SPN despite successful authentication."),
								negotiateAuthenticator.Expiry);
							log.Inform($"Negotiate authentication succeeded");
							log.Inform($"User: {negotiateAuthenticator.Identity.Name}");
							log.Debug($"SPN: {negotiateAuthenticator.Spn}");
							log.Debug($"Expiry: {negotiateAuthenticator.Expiry.ToString(System.Globalization.CultureInfo.InvariantCulture)}");
							log.Debug($"Impersonation Level: {negotiateAuthenticator.Identity.ImpersonationLevel}");
							return (AuthorizationResult.Success, AccessControl.ActiveDirectory(negotiateAuthenticator.Identity, ServerEnvironment.Permissions));
						}

						log.Warn($"Failed Kerberos authentication attempt.");
						break;
					}
					default:
						return (AuthorizationResult.InvalidCredentials(allowed), null);
				}

				// A failed Negotiate handshake returns InsufficientPrivileges, not
				// InvalidCredentials.
				return (AuthorizationResult.InsufficientPrivileges(), null);
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	private static async Task<Resource<ValidPath, User>> AuthenticateCustomUserAsync(INamedStore<ValidPath, User> userStore, ICustomAuthentication credentialStore, ILog logger, HttpAuthInfo authInfo, CancellationToken cancellationToken)
	{
		if (authInfo.Scheme != HttpAuthScheme.Basic) throw new AuthenticationException("Basic authentication required");
		var validatedUser = ValidPath.FromRawName(authInfo.User);
		var user          = new User();
		// The result of TryGetAsync is not checked, so the credential check runs whether or not a
		// stored user record was found.
		await userStore.TryGetAsync(validatedUser, user, cancellationToken);
		// The lock is checked before the password is verified.
		if (user.Locked) throw new AccountLockedException(authInfo.User);
		var log = logger.WithSource("BasicAuthentication");
		log.Inform($"Attempting authentication for user '{validatedUser.ItemName}'.");
		var result = await credentialStore.TryAuthenticateCustomAsync(validatedUser.ItemName, authInfo.Secret, cancellationToken);
		if (result)
		{
			log.Inform($"User '{validatedUser.ItemName}' authenticated successfully");
			return validatedUser.WithContent(user);
		}

		log.Warn($"Failed authentication attempt for user '{validatedUser.ItemName}'");
		throw new InvalidCredentialException();
	}

	private static bool AuthorizeCustomUser(Resource<ValidPath, User> user, Permission permission, ILog log)
	{
		// The lock is checked again here, before any permission entry is looked up.
		if (user.Content.Locked) return false;
		var userId = user.Identifier.ItemName;
		// A user without a permission entry is not authorized. Single throws unless exactly one
		// entry matches the user name, ignoring case, so duplicates fail here with an exception.
		if (!permission.Users.Any(pe => pe.Id.Equals(userId, StringComparison.OrdinalIgnoreCase)))
		{
			log.WithSource("Authorization").Inform($"Failed authorization for user: '{userId}'. No permission entry found.");
			return false;
		}
		var e      = permission.Users.Single(pe => pe.Id.Equals(userId, StringComparison.OrdinalIgnoreCase));
		// Any privilege other than None is enough to authorize the user.
		if (e.Privilege == Privilege.None)
		{
			log.WithSource("Authorization").Inform($"Failed authorization for user: '{userId}'. Expected at least '{Privilege.Read}', found '{Privilege.None}'");
			return false;
		}

		return true;
	}

	public async Task<ResponseInfo> ProcessAsync(IServerApplication.ReadBodyAsync readBodyAsync, HttpRequestInfo requestInfo, CancellationToken cancellationToken)
	{
		cancellationToken.ThrowIfCancellationRequested();
		// currentRequest is set by AuthenticateAsync. Calling this method first, or after
		// CleanUpAsync, makes the null-forgiving dereference throw.
		response = await currentRequest!.ProcessAsync(readBodyAsync, cancellationToken);
		// A successful stream body with no length and no transfer encoding is written into a
		// memory buffer, so its length is known before the headers go out. For example, a
		// 1500-byte payload leaves Position at 1500, and ContentLength becomes 1500.
		if (response.ResponseInfo.Status.IsSuccess() && response?.ResponseInfo is { ContentLength: 0L, TransferEncoding: TransferEncoding.None, BodyType: BodyType.Stream })
		{
			// One buffer is reused across requests and emptied before each use.
			buffer ??= new MemoryStream();
			buffer.Position = 0L;
			buffer.SetLength(0L);
			await response.WritePayloadAsync(buffer, log, cancellationToken);
			response.ResponseInfo.ContentLength = buffer.Position;
		}

		return response?.ResponseInfo ?? throw new InvalidOperationException();
	}

	public async Task WriteAsync(HttpRequestInfo requestInfo, Stream responseStream, CancellationToken cancellationToken)
	{
		// A nonzero position means ProcessAsync buffered the payload. It is copied from the start
		// in 8192-byte chunks and then emptied, and otherwise the payload is streamed directly.
		if (buffer?.Position > 0L)
		{
			buffer.Position = 0L;
			await buffer.CopyToAsync(responseStream, 8192, cancellationToken);
			buffer.Position = 0L;
			buffer.SetLength(0L);
		}
		else
		{
			if (response is {} rsp)
			{
				await rsp.WritePayloadAsync(responseStream, log, cancellationToken);
			}
		}
	}

	public async Task CleanUpAsync()
	{
		// An exception while disposing the response is ignored, so the endpoint cleanup below
		// still runs.
		ExceptionHandling.InvokeIgnoreExceptions(() =>
		{
			(response as IDisposable)?.Dispose();
		});
		response = null;
		// The buffer is only emptied, not released, so the next request can reuse it.
		buffer?.SetLength(0L);
		if (currentRequest is not null)
		{
			await currentRequest.CleanUpAsync();
			// Asynchronous disposal is preferred, and synchronous Dispose is used only when
			// IAsyncDisposable is not implemented.
			if (currentRequest is IAsyncDisposable disposable)
			{
				await disposable.DisposeAsync();
			} else if (currentRequest is IDisposable disposable2)
			{
				disposable2.Dispose();
			}

			currentRequest = null;
		}
	}

	protected abstract IEndpoint BuildEndpoint(HttpRequestInfo req, LogWithSource log);
}
