/*
 * Answers IAccessControlContext with fixed values for tests: the caller is always anonymous, with
 * an empty name and id, no identity, no groups and no permission entries, so no real access store
 * is consulted.
 */
using Wellano.Persistence.AccessControl;
using System.Security.Principal;

namespace Tests.Core
{
    public class AccessControlStub : IAccessControlContext
    {
        public AccessControlStub() { }
        public string UserName()
        {
            return string.Empty;
        }

        public string UserId()
        {
            return string.Empty;
        }

        public bool IsAnonymous()
        {
            return true;
        }

        public IIdentity GetIdentity()
        {
            // Callers get null here, not an empty identity, so they must check before using it.
            return null;
        }

        public IEnumerable<PermissionEntry> GetUserEntries(Permission permission)
        {
            return Enumerable.Empty<PermissionEntry>();
        }

        public Task<IEnumerable<string>> GetGroupsAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(Enumerable.Empty<string>());
        }

        public IEnumerable<PermissionEntry> GetGroupEntries(Permission permission)
        {
            return Enumerable.Empty<PermissionEntry>();
        }
    }
}
