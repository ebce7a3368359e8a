/*
 * Tests user credentials and access control over stores. Adding a user saves a salted PBKDF2 hash
 * that matches only the exact password, and the name anonymous is refused. AccessControl grants
 * privileges from the user and group entries of a restricted server permission. A default
 * permission lets even an anonymous caller reach Admin.
 */
using Tests.Core;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Authentication;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence.Tests;

public class AccessTests
{
    [Fact]
    public async Task AddedUserPasswordIsAcceptedAndAWrongOneRefused()
    {
        using var dir = new TempDir();
        var users = new UserPathMappings(dir.Path);
        var store = new NamedJsonStore<ValidPath, UserCredentials>(new NullLogger(), users.Credentials);
        var bob = ValidPath.FromRawName("bob");
        // The user's directory is created before AddUserAsync stores the credentials.
        users.Config.CreateSubdirectory(bob);
        await store.AddUserAsync(bob, "secret", default);

        var c = new UserCredentials();
        await store.GetAsync(bob, c, default);
        // The hash is recomputed from the stored salt, iteration count and algorithm with a
        // 32-byte length, so the test checks the stored value without fixing those settings
        // itself.
        byte[] Hash(string pw) => Pbkdf2Hash.Compute(pw, c.Salt, 32, c.Iterations, c.Algorithm);
        Assert.Equal(c.Password, Hash("secret"));
        // Changing the case of one letter gives a different hash.
        Assert.NotEqual(c.Password, Hash("Secret"));
        await Assert.ThrowsAsync<ArgumentException>(() => store.AddUserAsync(ValidPath.FromRawName("anonymous"), "x", default));
    }

    [Fact]
    public async Task AccessControlGrantsAndDeniesByPrivilege()
    {
        var bob = ValidPath.FromRawName("bob");
        // bob is configured as a member of the writers group.
        var userStore = new ConfigurableTestStore<User>([(bob, u => u.Groups = ["writers"])]);
        var server = new ConfigurableSingleStore<Permission>(p =>
        {
            p.IsRestricted = true;
            p.Users = [new PermissionEntry("bob", Privilege.Read)];
            p.Groups = [new PermissionEntry("writers", Privilege.Write)];
        });

        var ac = AccessControl.AccessControl.Custom(bob, userStore, server);
        // bob holds Read directly and Write through the writers group, and each query returns the
        // privilege when it is granted.
        Assert.Equal(Privilege.Read, await ac.HasServerPrivilegeAsync(Privilege.Read, default));
        Assert.Equal(Privilege.Write, await ac.HasServerPrivilegeAsync(Privilege.Write, default));
        // Create is held by neither entry, so the assert throws UnauthorizedAccessException.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => ac.AssertServerPrivilegeAsync(Privilege.Create, default));
        // An anonymous caller matches no entry on a restricted server and gets None.
        Assert.Equal(Privilege.None, await AccessControl.AccessControl.Anonymous(server).HasServerPrivilegeAsync(Privilege.Read, default));

        // Replacing the permission with a default, unrestricted one lets the anonymous caller
        // reach Admin.
        await server.PutAsync(FileMode.Create, new Permission(), default);
        Assert.Equal(Privilege.Admin, await AccessControl.AccessControl.Anonymous(server).HasServerPrivilegeAsync(Privilege.Admin, default));
    }
}
