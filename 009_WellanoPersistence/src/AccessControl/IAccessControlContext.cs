using System.Security.Principal;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// An interface for the access control context.
/// </summary>
public interface IAccessControlContext
{
    /// <summary>
    /// Returns the user name.
    /// </summary>
    string UserName();

    /// <summary>
    /// Returns the user ID (aka SID).
    /// </summary>
    string UserId();

    /// <summary>
    /// Whether the context is anonymous.
    /// </summary>
    bool IsAnonymous();
    
    /// <summary>
    /// Returns identity.
    /// </summary>
    IIdentity? GetIdentity();

    /// <summary>
    /// Returns the user entries of this access control context.
    /// </summary>
    /// <param name="permission"></param>
    IEnumerable<PermissionEntry> GetUserEntries(Permission permission);
    
    /// <summary>
    /// Returns the groups of the current user.
    /// </summary>
    /// <param name="cancellationToken"></param>
    Task<IEnumerable<string>> GetGroupsAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Returns the group entries of this access control context.
    /// </summary>
    /// <param name="permission"></param>
    IEnumerable<PermissionEntry> GetGroupEntries(Permission permission);
}
