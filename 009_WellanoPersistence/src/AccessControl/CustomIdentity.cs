using System.Runtime.CompilerServices;
using System.Security.Principal;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// A custom identity.
/// </summary>
public sealed class CustomIdentity : IIdentity
{
    /// <summary>
    /// Gets the transport security.
    /// </summary>
    public string TransportSecurity { get; }

    /// <inheritdoc />
    public string AuthenticationType =>
        FormattableString.Invariant($"Custom over {TransportSecurity}");

    /// <inheritdoc />
    public bool IsAuthenticated { get; }

    /// <inheritdoc />
    public string Name { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomIdentity" /> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="transportSecurity">The transport security.</param>
    public CustomIdentity(string name, string transportSecurity)
    {
        // No validation: empty or null names and transport labels are kept as given.
        Name = name;
        TransportSecurity = transportSecurity;
        // Every instance reports itself authenticated, whatever the name or transport.
        IsAuthenticated = true;
    }
}
