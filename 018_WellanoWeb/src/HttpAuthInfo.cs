namespace Wellano.Web;

/// <summary>
/// Provides information about http authentication.
/// </summary>
public readonly struct HttpAuthInfo
{
    /// <summary>
    /// Initializes a new instance of the <see cref="HttpAuthInfo"/> structure for a specific scheme.
    /// </summary>
    /// <param name="scheme">The authentication scheme.</param>
    /// <param name="user">The user name, if any.</param>
    /// <param name="secret">The secret, if any.</param>
    public HttpAuthInfo(HttpAuthScheme scheme, string user, string secret)
    {
        // No argument is checked, so a null user or secret is stored as given. The shorter
        // constructors pass string.Empty, but default(HttpAuthInfo) leaves User and Secret null.
        Scheme = scheme;
        User = user;
        Secret = secret;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpAuthInfo"/> structure for a specific scheme.
    /// </summary>
    /// <param name="scheme">The authentication scheme.</param>
    /// <param name="secret">The secret, if any.</param>
    public HttpAuthInfo(HttpAuthScheme scheme, string secret)
        : this(scheme, string.Empty, secret)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpAuthInfo"/> structure for a specific scheme.
    /// </summary>
    /// <param name="scheme">The authentication scheme.</param>
    public HttpAuthInfo(HttpAuthScheme scheme)
        : this(scheme, string.Empty)
    {
    }

    /// <summary>
    /// Gets the authentication scheme.
    /// </summary>
    public HttpAuthScheme Scheme { get; }
    /// <summary>
    /// Gets the user.
    /// </summary>
    public string User { get; }
    /// <summary>
    /// Gets the secret.
    /// </summary>
    public string Secret { get; }

    /// <summary>
    /// Deconstructs the instance into its components.
    /// </summary>
    /// <param name="scheme">Receives the scheme.</param>
    /// <param name="user">Receives the user.</param>
    /// <param name="secret">Receives the secret.</param>
    public void Deconstruct(out HttpAuthScheme scheme, out string user, out string secret)
    {
        // Supports "var (scheme, user, secret) = info". The parts come back exactly as stored, so
        // user and secret may be null.
        scheme = Scheme; user = User; secret = Secret;
    }
}
