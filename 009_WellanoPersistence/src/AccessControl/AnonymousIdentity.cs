using System.Security.Principal;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// An anonymous identity.
/// </summary>
public sealed class AnonymousIdentity : IIdentity
{
    /// <summary>
    /// The default identity.
    /// </summary>
    public static string Id { get; } = "Anonymous";

    /// <inheritdoc />
    public string AuthenticationType => Id;

    /// <inheritdoc />
    public bool IsAuthenticated => true;

    /// <inheritdoc />
    public string Name => Id;
}
