using System.Security.Principal;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// A <see cref="IAccessControlContext" /> that is anonymous.
/// </summary>
public sealed class AnonymousAccessControl : IAccessControlContext
{
    /// <inheritdoc />
    public string UserName() => string.Empty;

    /// <inheritdoc />
    public string UserId() => string.Empty;

    /// <inheritdoc />
    public bool IsAnonymous() => true;

    /// <inheritdoc />
    public IIdentity? GetIdentity() => null;

    /// <inheritdoc />
    public IEnumerable<PermissionEntry> GetUserEntries(Permission permission) => throw new InvalidOperationException();

    /// <inheritdoc />
    public IEnumerable<PermissionEntry> GetGroupEntries(Permission permission) => throw new InvalidOperationException();

    /// <inheritdoc />
    public Task<IEnumerable<string>> GetGroupsAsync(CancellationToken cancellationToken) =>
        throw new InvalidOperationException();
}
