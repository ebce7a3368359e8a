/*
 * Checks a caller's privileges by combining permissions read from stores with an identity-specific
 * context that decides what a permission grants. Every check first reads the server-wide
 * permission. Item checks then read the item's own permission only when the server answer is
 * neither None nor Admin. An instance is built from an explicit context kind or from an incoming
 * identity, and the identity queries simply forward to that context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence.Core;
using Wellano.Persistence.Error;
using Wellano.Persistence.Extensions;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// Implements IAccessControlContext by forwarding each call to the wrapped context, so callers can
/// use one object for both privilege checks and identity queries.
/// </summary>
public sealed class AccessControl : IAccessControl, IAccessControlContext
{
	/// <summary>
	/// Decides what a Permission grants for one identity kind; set once at construction and not
	/// null-checked here.
	/// </summary>
	private readonly IAccessControlContext ctx;
	private readonly Stores.IStore<Permission> serverPermissionStore;

	private AccessControl(Stores.IStore<Permission> serverPermissionStore, IAccessControlContext ctx)
	{
		this.ctx = ctx;
		this.serverPermissionStore = serverPermissionStore ?? throw new ArgumentNullException(nameof(serverPermissionStore));
	}

	public static AccessControl Custom(Core.ValidPath userName, Stores.INamedStore<Core.ValidPath, User> userGeneralStore, Stores.IStore<Permission> serverPermissionStore) =>
		new(serverPermissionStore, new CustomAccessControl(userName, userGeneralStore));

	public static AccessControl ActiveDirectory(WindowsIdentity identity, Stores.IStore<Permission> serverPermissionStore) =>
		new(serverPermissionStore, new ActiveDirectoryAccessControl(identity));

	public static AccessControl Anonymous(Stores.IStore<Permission> serverPermissionStore) =>
		new(serverPermissionStore, new AnonymousAccessControl());

	public async Task<Privilege> HasServerPrivilegeAsync(Privilege privilege, CancellationToken cancellationToken)
	{
		// Starts as an empty Permission, which the store fills in place; the boolean result of
		// TryGetAsync is ignored.
		var serverPermission = new Permission();
		// If we cannot read for some reason, we default to no permissions
		await this.serverPermissionStore.TryGetAsync(serverPermission, cancellationToken);
		return await this.ctx.HasPrivilegeAsync(serverPermission, privilege, cancellationToken);
	}

	public async Task<Privilege> HasServerAndItemPrivilegeAsync<T>(Privilege privilege, T path, Stores.IReadOnlyNamedStore<T, Permission> store, CancellationToken cancellationToken) where T : ValidPathBase
	{
		// None and Admin from the server level are final, so no item lookup happens for them; any
		// other level falls through to the item check.
		var serverPrivilege = await this.HasServerPrivilegeAsync(privilege, cancellationToken);
		switch (serverPrivilege)
		{
			case Privilege.None:
				return Privilege.None;
			case Privilege.Admin:
				return Privilege.Admin;
		}

		// Stays empty when the item has no permission entry, so the context decides from an empty
		// permission.
		var itemPermission = new Permission();
		try
		{
			// Only a missing file, whether thrown directly or wrapped in a NotFoundException, is
			// swallowed; any other read error propagates to the caller.
			await store.GetAsync(path, itemPermission, cancellationToken);
		}
		catch (Exception ex) when (ex is FileNotFoundException || (ex is NotFoundException && ex.InnerException is FileNotFoundException))
		{
			// pass -- user does not have specific permissions, falling back to group permissions
		}

		// The result depends only on the item permission; the server-level value above served only
		// to short-circuit.
		return await this.ctx.HasPrivilegeAsync(itemPermission, privilege, cancellationToken);
	}

	public static AccessControl New(
		IIdentity identity,
		Stores.IStore<Permission> serverPermissionStore,
		Stores.UserStore userGeneralStore)
	{
		// Unauthenticated identities are rejected before any type dispatch.
		if (!identity.IsAuthenticated)
		{
			throw new ArgumentException("Remote identity is not authenticated.", nameof(identity));
		}

		// Windows identities are matched first; custom names go through ValidPath.FromRawName,
		// which can throw on names it cannot turn into a path.
		var ctx = identity switch
		{
			WindowsIdentity winId => new ActiveDirectoryAccessControl(winId) as IAccessControlContext,
			CustomIdentity customId => new CustomAccessControl(ValidPath.FromRawName(customId.Name), userGeneralStore),
			AnonymousIdentity => new AnonymousAccessControl(),
			_ => throw new ArgumentException("Unknown remote identity.", nameof(identity))
		};

		return new AccessControl(serverPermissionStore, ctx);
	}

	public string UserName() => this.ctx.UserName();

	public string UserId() => this.ctx.UserId();

	public bool IsAnonymous() => this.ctx.IsAnonymous();

	public IIdentity GetIdentity() => this.ctx.GetIdentity();

	public IEnumerable<PermissionEntry> GetUserEntries(Permission permission)
		=> this.ctx.GetUserEntries(permission);

	public Task<IEnumerable<string>> GetGroupsAsync(CancellationToken cancellationToken)
		=> this.ctx.GetGroupsAsync(cancellationToken);

	public IEnumerable<PermissionEntry> GetGroupEntries(Permission permission)
		=> this.ctx.GetGroupEntries(permission);
}
