using System;
using System.Net;
using Wellano.Web.Error;

namespace Wellano.Web.Authentication;

/// <summary>
/// The state of `User` after authentication.
/// </summary>
public enum AuthenticationState
{
    /// <summary>
    /// `User` is authenticated.
    /// </summary>
    Success,

    /// <summary>
    /// `User` has wrongly filled in username or password.
    /// </summary>
    InvalidCredentials,

    /// <summary>
    /// `User` has not provided login data.
    /// </summary>
    MissingAuth,

    /// <summary>
    /// Insufficient privileges to access this element.
    /// </summary>
    InsufficientPrivileges,

    /// <summary>
    /// User is not authenticated.
    /// </summary>
    Unauthenticated,

    /// <summary>
    /// The authenticator had nothing to do.
    /// </summary>
    Skipped,

    /// <summary>
    /// Authentication threw an error.
    /// </summary>
    Error
}

/// <summary>
/// The outcome of authentication or authorization, with the HTTP status to send, the schemes to
/// advertise and any extra response headers.
/// </summary>
public readonly struct AuthorizationResult
{
    /// <summary>
    /// Shared instance; its ResponseHeaders collection is shared by every caller that uses Success.
    /// </summary>
    public static AuthorizationResult Success { get; } = new(AuthenticationState.Success, Array.Empty<HttpAuthScheme>());
    /// <summary>
    /// Set only by the error constructor; GetStatusCode relies on it whenever State is Error.
    /// </summary>
    public readonly HttpException? exception;
    public readonly AuthenticationState State;
    public readonly HttpAuthScheme[] RequiredSchemes;
    public readonly NamedValueCollection ResponseHeaders;

    /// <summary>
    /// Starts with an empty header collection so ResponseHeaders is never null after this
    /// constructor.
    /// </summary>
    public AuthorizationResult(AuthenticationState state, HttpAuthScheme[] requiredSchemes)
    {
        this.exception = null;
        this.State = state;
        this.RequiredSchemes = requiredSchemes;
        this.ResponseHeaders = new NamedValueCollection();
    }

    public AuthorizationResult(AuthenticationState state, HttpAuthScheme[] requiredSchemes, NamedValueCollection headers)
    {
        this.exception = null;
        this.State = state;
        this.RequiredSchemes = requiredSchemes;
        this.ResponseHeaders = headers;
    }

    /// <summary>
    /// Always produces State Error with no required schemes; the status code comes from the
    /// exception.
    /// </summary>
    public AuthorizationResult(HttpException he, NamedValueCollection headers)
    {
        this.exception = he;
        this.State = AuthenticationState.Error;
        this.ResponseHeaders = headers;
        this.RequiredSchemes = [];
    }

    /// <summary>
    /// Maps the state to an HTTP status: missing, wrong or absent credentials give 401, too few
    /// rights gives 403. Skipped is not mapped and throws ArgumentOutOfRangeException, as does a
    /// default-constructed struct only if its state is not listed.
    /// </summary>
    public HttpStatusCode GetStatusCode() =>
        this.State switch
        {
            AuthenticationState.Success => HttpStatusCode.OK,
            AuthenticationState.InvalidCredentials => HttpStatusCode.Unauthorized,
            AuthenticationState.MissingAuth => HttpStatusCode.Unauthorized,
            AuthenticationState.InsufficientPrivileges => HttpStatusCode.Forbidden,
            AuthenticationState.Unauthenticated => HttpStatusCode.Unauthorized,

            // Error
            AuthenticationState.Error => this.exception!.StatusCode,

            _ => throw new ArgumentOutOfRangeException(nameof(this.State), this.State, null)
        };

    public bool IsSuccess() => this.State == AuthenticationState.Success;

    /// <summary>
    ///     Unauthorized scenario
    /// </summary>
    public static AuthorizationResult Unauthorized(HttpAuthScheme[] allowedSchemes) => new(AuthenticationState.Unauthenticated, allowedSchemes);

    /// <summary>
    ///     User has insufficient privileges to access given resource.
    /// </summary>
    public static AuthorizationResult InsufficientPrivileges() => new(AuthenticationState.InsufficientPrivileges, Array.Empty<HttpAuthScheme>());

    /// <summary>
    ///     User has not provided credentials.
    /// </summary>
    public static AuthorizationResult MissingCredentials(HttpAuthScheme[] allowedSchemes) => new(AuthenticationState.MissingAuth, allowedSchemes);

    /// <summary>
    ///     The credentials offered are invalid.
    /// </summary>
    public static AuthorizationResult InvalidCredentials(HttpAuthScheme[] schemes) => new(AuthenticationState.InvalidCredentials, schemes);

    /// <summary>
    ///     No authentication possible.
    /// </summary>
    public static AuthorizationResult None() => new(AuthenticationState.Skipped, []);

    /// <summary>
    ///     Unforeseen error happened when authenticating.
    /// </summary>
    public static AuthorizationResult Error(Exception e, NamedValueCollection headers) => new(e.IntoHttpException("Authentication failed due to unforeseen error."), headers);
}
