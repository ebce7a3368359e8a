using System.Security.Principal;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// A <see cref="IAccessControlContext" /> that uses Active Directory to determine the user and groups.
/// </summary>
public sealed class ActiveDirectoryAccessControl : IAccessControlContext
{
    private readonly IEnumerable<string> groups;
    private readonly WindowsIdentity windowsIdentity;

    /// <summary>
    /// Initializes a new instance of the ActiveDirectoryAccessControl class.
    /// </summary>
    /// <param name="windowsIdentity"></param>
    public ActiveDirectoryAccessControl(WindowsIdentity windowsIdentity)
    {
        this.windowsIdentity = windowsIdentity;
        // Group SIDs are copied into a list once here, so later changes to the identity's groups
        // are not seen; a null group collection becomes empty.
        groups = windowsIdentity.Groups?
            .Select(reference => reference.Value)
            .ToList() ?? [];
    }

    /// <inheritdoc />
    public string UserName() => windowsIdentity.Name;

    /// <inheritdoc />
    public string UserId() => windowsIdentity.User.Value;

    /// <inheritdoc />
    public bool IsAnonymous() => false;

    /// <inheritdoc />
    public IIdentity GetIdentity() => windowsIdentity;

    /// <inheritdoc />
    public IEnumerable<PermissionEntry> GetUserEntries(Permission permission) => permission.ActiveDirectoryUsers;

    /// <inheritdoc />
    public IEnumerable<PermissionEntry> GetGroupEntries(Permission permission) => permission.ActiveDirectoryGroups;

    /// <inheritdoc />
    public Task<IEnumerable<string>> GetGroupsAsync(CancellationToken cancellationToken) =>
        Task.FromResult(groups);
}
