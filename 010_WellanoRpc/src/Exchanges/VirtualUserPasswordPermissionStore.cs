/*
 * Permission store that holds no data. Only GetAsync works: it fills the given Permission from the
 * requested path instead of reading anything, and every other member throws NotSupportedException.
 * It marks the item as restricted. When isNew is false, it grants READ and CONFIGURE to the user
 * whose name equals the path's item name. When isNew is true, it adds no entry.
 */
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Rpc.Exchanges
{
    /// <summary>
    /// Virtual store. A user can get their own privileges, if their path matches the server exchange control plan
    /// </summary>
    internal sealed class VirtualUserPasswordPermissionStore : INamedStore<ValidPath, Permission>
    {
        /// <summary>
        /// Fixed at construction; SetUserServer passes its own isNew flag.
        /// </summary>
        private readonly bool isNew;

        internal VirtualUserPasswordPermissionStore(bool isNew)
        {
            this.isNew = isNew;
        }

        public Task PutAllTextAsync(ValidPath path, FileMode fileMode, string text, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<string> GetAllTextAsync(ValidPath path, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<string?> TryGetAllTextAsync(ValidPath path, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ValidPath> ListNames()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ValidPath> ListNamesRecursive()
        {
            throw new NotSupportedException();
        }

        public Task PutAsync(ValidPath path, FileMode fileMode, Permission instance, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task GetAsync(ValidPath path, Permission instance, CancellationToken cancellationToken)
        {
            // Restricted with no entries means this store grants no item privileges to anyone,
            // which is the outcome when a new user is being created.
            instance.IsRestricted = true;
            if (this.isNew == false)
            {
                // the password can be changed if the name matches. In this case, the user needs CONFIGURE.
                instance.Users.Add(new PermissionEntry(path.ItemName, Privilege.READ | Privilege.CONFIGURE));
            }

            return Task.CompletedTask;
        }

        public Task DeleteAsync(ValidPath path, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
    }
}
