/*
 * Fluent base for test builders that collect two deferred setup callbacks, one for an entity's
 * general settings and one for its Permission, which derived builders pass on to what they build.
 * Each setter stores a delegate and returns the derived builder, so calls chain. A later
 * permission call replaces the earlier loader instead of combining with it.
 */
using Wellano.Persistence.AccessControl;

namespace Tests.Core.Builder;

public abstract class AuthorizedEntityBuilder<T, TItem> where T : AuthorizedEntityBuilder<T, TItem>
{
    protected Action<TItem>? generalLoader;
    protected Action<Permission>? permissionLoader;
    public T WithGeneral(Action<TItem> load)
    {
        generalLoader = load;
        // The cast succeeds because each derived class names itself as T, as ConnectionBuilder
        // does.
        return (T)this;
    }

    public virtual T WithPermissions(Action<Permission> load)
    {
        permissionLoader = load;
        return (T)this;
    }

    public virtual T RestrictedNoUsers()
    {
        permissionLoader = static p => p.IsRestricted = true;
        return (T)this;
    }

    public virtual T RestrictedFullUserSet()
    {
        // Adds five restricted users whose names match their rights, from none up to admin with
        // ChangePermission added, so a test can check each level against one entity.
        permissionLoader = static p =>
        {
            p.IsRestricted = true;
            p.Users.Add(new PermissionEntry("none", Privilege.None));
            p.Users.Add(new PermissionEntry("read", Privilege.Execute));
            p.Users.Add(new PermissionEntry("write", Privilege.Create | Privilege.Execute));
            p.Users.Add(new PermissionEntry("create", Privilege.Create | Privilege.Delete | Privilege.Execute));
            p.Users.Add(new PermissionEntry("admin",
                Privilege.Create | Privilege.Delete | Privilege.Execute | Privilege.ChangePermission));
        };
        return (T)this;
    }

    public virtual T RestrictedFullNoAccessUserSet()
    {
        permissionLoader = static p =>
        {
            p.IsRestricted = true;
            p.Users.Add(new PermissionEntry("none", Privilege.None));
            p.Users.Add(new PermissionEntry("read", Privilege.None));
            p.Users.Add(new PermissionEntry("write", Privilege.None));
            p.Users.Add(new PermissionEntry("create", Privilege.None));
            p.Users.Add(new PermissionEntry("admin", Privilege.None));
        };
        return (T)this;
    }
}
