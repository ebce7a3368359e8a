using System.Runtime.CompilerServices;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// Extension methods for <see cref="IAccessControl" /> and <see cref="IAccessControlContext" />.
/// </summary>
public static class AccessControlExtensions
{
    /// <summary>
    /// Asserts that the current user has a given server privilege.
    /// </summary>
    /// <param name="self"></param>
    /// <param name="privilege"></param>
    /// <param name="cancellationToken"></param>
    /// <exception cref="UnauthorizedAccessException"></exception>
    public static async Task AssertServerPrivilegeAsync(this IAccessControl self, Privilege privilege,
        CancellationToken cancellationToken)
    {
        // Only Privilege.None counts as a refusal; any other returned level, including one lower
        // than requested, lets the call through.
        if (await self.HasServerPrivilegeAsync(privilege, cancellationToken) is Privilege.None)
            throw new UnauthorizedAccessException();
    }
    
    /// <summary>
    /// Asserts that the current user has a given server/item privilege.
    /// </summary>
    /// <param name="self"></param>
    /// <param name="privilege"></param>
    /// <param name="path"></param>
    /// <param name="store"></param>
    /// <param name="cancellationToken"></param>
    /// <typeparam name="TPath"></typeparam>
    /// <exception cref="UnauthorizedAccessException"></exception>
    public static async Task AssertServerAndItemPrivilegeAsync<TPath>(this IAccessControl self, Privilege privilege, TPath path,
        IReadOnlyNamedStore<TPath, Permission> store,
        CancellationToken cancellationToken) where TPath : ValidPathBase
    {
        // Same rule as the server check: only Privilege.None throws, so the result's value beyond
        // that is not compared with the request.
        if (await self.HasServerAndItemPrivilegeAsync(privilege, path, store, cancellationToken) is Privilege.None)
            throw new UnauthorizedAccessException();
    }

    /// <summary>
    /// Returns only the names that the current user has the specified privilege on.
    /// </summary>
    /// <param name="self"></param>
    /// <param name="privilege"></param>
    /// <param name="names"></param>
    /// <param name="itemPermissionStore"></param>
    /// <param name="cancellationToken"></param>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TSelf"></typeparam>
    public static async IAsyncEnumerable<T> NameIfAllowedAsync<TSelf, T>(this TSelf self,
        Privilege privilege, IEnumerable<T> names, IReadOnlyNamedStore<T, Permission> itemPermissionStore,
        [EnumeratorCancellation] CancellationToken cancellationToken)
        where TSelf : IAccessControl where T : ValidPathBase
    {
        // The server gate always asks for Read, whatever privilege the caller passed; the
        // requested privilege is only applied per item below.
        switch (await self.HasServerPrivilegeAsync(Privilege.Read, cancellationToken))
        {
            // No server read access: the sequence ends empty without touching the permission
            // store.
            case Privilege.None:
                yield break;
            // Server admins see every name unfiltered, and no item permissions are read.
            case Privilege.Admin:
                foreach (var name in names) yield return name;
                yield break;
        }

        foreach (var name in names)
        {
            // A missing permission record yields a default, which is unrestricted unless the
            // store's default says otherwise, and so passes below.
            var itemPermissions =
                await itemPermissionStore.ReadOrDefaultAsync(name, cancellationToken: cancellationToken);

            // Items are checked one by one in input order, so each yielded name costs one store
            // read and possibly one group lookup.
            if (await self.HasPrivilegeAsync(itemPermissions, privilege, cancellationToken: cancellationToken) ==
                Privilege.None) continue;

            yield return name;
        }
    }

    /// <summary>
    /// Checks if the specified privilege is included in the privilege granted to the current user.
    /// Unrestricted permissions are always allowed.
    /// The user must have either an explicit user or group grant for the requested privilege.
    /// </summary>
    /// <param name="ac">The access control context.</param>
    /// <param name="permission">The permission to check against.</param>
    /// <param name="privilege">The required privilege level.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The privilege of the user on the given permission.</returns>
    public static async Task<Privilege> HasPrivilegeAsync(this IAccessControlContext ac, Permission permission,
        Privilege privilege, CancellationToken cancellationToken)
    {
        // Unrestricted items grant Admin to everyone, anonymous callers included; this check must
        // stay before the anonymous check.
        if (!permission.IsRestricted) return Privilege.Admin;
        // Anonymous contexts throw from GetUserEntries and GetGroupsAsync, so this return must
        // come before either is called.
        if (ac.IsAnonymous()) return Privilege.None;

        // Ids compare case-insensitively; only the first matching user entry is considered, so a
        // duplicate with a higher privilege further down is ignored.
        var userEntry = ac.GetUserEntries(permission).FirstOrDefault(e =>
            ac.UserId().Equals(e.Id, StringComparison.OrdinalIgnoreCase));
        // A user entry that lacks the requested privilege does not refuse outright; groups are
        // still tried.
        if (userEntry is not null && userEntry.HasPrivilege(privilege))
            return userEntry.Privilege;

        // The first group, in group order, whose entry covers the request wins, and its full
        // privilege is returned, not the requested one.
        foreach (var groupId in await ac.GetGroupsAsync(cancellationToken))
        {
            var groupEntry = ac.GetGroupEntries(permission).FirstOrDefault(e =>
                groupId.Equals(e.Id, StringComparison.OrdinalIgnoreCase));
            if (groupEntry is not null && groupEntry.HasPrivilege(privilege))
                return groupEntry.Privilege;
        }

        return Privilege.None;
    }
}
