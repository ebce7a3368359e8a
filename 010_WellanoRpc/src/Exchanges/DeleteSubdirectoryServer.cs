/*
 * Server half of the delete-subdirectory exchange. Its one parser checks the required privilege
 * for the received path and only then stores it. WriteToOutputAsync then deletes that subdirectory
 * from the main mapping, and also from the log mapping when that mapping is a
 * DirectoryPathMapping. The factories choose between item-and-server authorization backed by a
 * permission store and a server-only authorization.
 */
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges
{
    public class DeleteSubdirectoryServer : IServerExchange
    {
        private readonly string exchangeName;
        private readonly Privilege privilege;
        private readonly DirectoryPathMapping pathMapping;
        private readonly IDirectoryPathMapping logMapping;
        private readonly PayloadParser itemNameParser;
        private ValidPath? itemName;

        private DeleteSubdirectoryServer(string exchangeName, DirectoryPathMapping pathMapping, IDirectoryPathMapping logMapping,
            Privilege privilege, IRpcServerAuthorization<ValidPath> auth)
        {
            this.privilege = privilege;
            // Authorization happens while parsing. A path the caller may not access throws before
            // itemName is set, and the delete step later fails with InvalidOperationException.
            this.itemNameParser = new PayloadParserPathAsync<ValidPath>(async (path, cancellationToken) =>
            {
                // RequiredPrivilege returns the privilege passed to the constructor; the lambda
                // reads it only when the parser runs.
                await auth.AssertPrivilegesAsync(this.RequiredPrivilege(), path, cancellationToken);
                this.itemName = path;
            });

            this.exchangeName = exchangeName;
            this.pathMapping = pathMapping;
            this.logMapping = logMapping;
        }

        public static DeleteSubdirectoryServer RequiresServerAndItemAccess(string exchangeName, DirectoryPathMapping pathMapping,
            IDirectoryPathMapping logMapping, Privilege privilege, AccessControl itemAccessControl, INamedStore<ValidPath, Permission> itemPermissionStore)
        {
            var authorization = new AuthenticatedNameServer<ValidPath>(itemAccessControl, itemPermissionStore);
            return new DeleteSubdirectoryServer(exchangeName, pathMapping, logMapping, privilege, authorization);
        }

        public static DeleteSubdirectoryServer RequiresServerAccess(string exchangeName, DirectoryPathMapping pathMapping,
            IDirectoryPathMapping logMapping, Privilege privilege)
        {
            var authorization = new UnauthenticatedServer<ValidPath>();
            return new DeleteSubdirectoryServer(exchangeName, pathMapping, logMapping, privilege, authorization); 
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public Privilege RequiredPrivilege()
        {
            return this.privilege;
        }

        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            // itemName is still null here if no path was parsed or if the privilege check in the
            // parser threw.
            ValidPath dir = this.itemName ?? throw new InvalidOperationException("Specify a name for the directory, which should be deleted.");
            this.pathMapping.DeleteSubdirectory(dir);
            // A log mapping of any other IDirectoryPathMapping type is skipped without error, so
            // only the main directory is removed.
            if (this.logMapping is DirectoryPathMapping logDirMapping)
            {
                logDirMapping.DeleteSubdirectory(dir);
            }

            // Both deletions are synchronous calls, so an already completed task is returned.
            return Task.CompletedTask;
        }

        public IEnumerable<PayloadParser> GetPayloadParsers()
        {
            yield return this.itemNameParser;
        }
    }
}
