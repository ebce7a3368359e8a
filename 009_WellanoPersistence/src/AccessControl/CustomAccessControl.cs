using System.Security.Principal;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// A <see cref="IAccessControlContext" /> that uses a storage layer to determine the user and groups.
/// </summary>
public sealed class CustomAccessControl : IAccessControlContext
{
    private readonly INamedStore<ValidPath, User> userGeneralStore;
    private readonly ValidPath user;

    /// <summary>
    /// Initializes a new instance of the CustomAccessControl class.
    /// </summary>
    /// <param name="userName"></param>
    /// <param name="userGeneralStore"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public CustomAccessControl(ValidPath userName, INamedStore<ValidPath, User> userGeneralStore)
    {
        // The user name is used as both name and id, so grants in Permission.Users must be keyed
        // by this item name.
        user = userName;
        // Only the store is null-checked; the user path is stored as given.
        this.userGeneralStore = userGeneralStore ?? throw new ArgumentNullException(nameof(userGeneralStore));
    }

    /// <inheritdoc />
    public string UserName() => user.ItemName;

    /// <inheritdoc />
    public string UserId() => user.ItemName;

    /// <inheritdoc />
    public bool IsAnonymous() => false;

    /// <inheritdoc />
    public IIdentity? GetIdentity() => null;

    /// <inheritdoc />
    public IEnumerable<PermissionEntry> GetUserEntries(Permission permission) => permission.Users;

    /// <inheritdoc />
    public IEnumerable<PermissionEntry> GetGroupEntries(Permission permission) => permission.Groups;

    /// <inheritdoc />
    public async Task<IEnumerable<string>> GetGroupsAsync(CancellationToken cancellationToken)
    {
        // A fresh User is the fallback: if TryGetAsync finds nothing, the groups are whatever a
        // new User starts with.
        var user = new User();
        // The boolean result is ignored; a missing user simply yields the default groups.
        await userGeneralStore.TryGetAsync(this.user, user, cancellationToken);
        return user.Groups;
    }
}
