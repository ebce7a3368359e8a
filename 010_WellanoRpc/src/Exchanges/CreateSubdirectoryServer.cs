/*
 * Server half of the create-subdirectory exchange. Its single parser stores the received path in
 * itemName, and WriteToOutputAsync then checks privileges for that path and creates the
 * subdirectory in both the main and the log directory mapping. The two factories differ only in
 * the authorization object they pass. One checks server and item permissions through the access
 * control and permission store, and the other uses a server-only authorization. Parsing must
 * happen before WriteToOutputAsync, because only the parser sets itemName.
 */
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges
{
    public class CreateSubdirectoryServer : IServerExchange
    {
        private readonly string exchangeName;
        private readonly Privilege privilege;
        private readonly DirectoryPathMapping pathMapping;
        private readonly IDirectoryPathMapping logPathMapping;
        private readonly IRpcServerAuthorization<ValidPath> authorization;
        private readonly PayloadParser itemNameParser;
        /// <summary>
        /// Stays null until the path parser has run; a second parsed path would overwrite the
        /// first.
        /// </summary>
        private ValidPath? itemName;

        private CreateSubdirectoryServer(string exchangeName, DirectoryPathMapping pathMapping,
            IDirectoryPathMapping logPathMapping,
            Privilege requiredServerPrivilege, IRpcServerAuthorization<ValidPath> authorization)
        {
            this.privilege = requiredServerPrivilege;
            this.exchangeName = exchangeName;
            this.pathMapping = pathMapping;
            this.logPathMapping = logPathMapping;
            this.authorization = authorization;
            // The parser only records the path. Authorization waits until WriteToOutputAsync,
            // whereas the delete exchange checks inside its parser.
            this.itemNameParser = new PayloadParserPath<ValidPath>(path => this.itemName = path);
        }

        public static CreateSubdirectoryServer RequiresServerAndItemAccess(string exchangeName,
            DirectoryPathMapping pathMapping, IDirectoryPathMapping logPathMapping,
            Privilege requiredServerPrivilege, AccessControl contentAccessControl,
            INamedStore<ValidPath, Permission> permissionStore)
        {
            var authorization = new AuthenticatedNameServer<ValidPath>(contentAccessControl, permissionStore);
            return new CreateSubdirectoryServer(exchangeName, pathMapping, logPathMapping,
                requiredServerPrivilege, authorization);
        }

        public static CreateSubdirectoryServer RequiresServerAccess(string exchangeName,
            DirectoryPathMapping pathMapping, IDirectoryPathMapping logPathMapping,
            Privilege requiredServerPrivilege)
        {
            var authorization = new UnauthenticatedServer<ValidPath>();
            return new CreateSubdirectoryServer(exchangeName, pathMapping, logPathMapping,
                requiredServerPrivilege, authorization);
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public Privilege RequiredPrivilege()
        {
            return this.privilege;
        }

        public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            // Stops the output step when no path has been parsed.
            if (this.itemName is null)
            {
                throw new InvalidOperationException("Cannot create a directory without a name.");
            }

            // Runs before any directory is created, so a failed check leaves both mappings
            // untouched.
            await authorization.AssertPrivilegesAsync(privilege, itemName, cancellationToken);

            this.pathMapping.CreateSubdirectory(this.itemName);
            // The log mapping is typed as the interface, but it must be a DirectoryPathMapping
            // here. When it is not, the main subdirectory already exists at the moment the cast
            // exception is thrown.
            if (logPathMapping is DirectoryPathMapping logDirMapping)
            {
                logDirMapping.CreateSubdirectory(this.itemName);
            }
            else
            {
                throw new InvalidCastException("log path mapping is not DirectoryPathMapping");
            }
        }

        public IEnumerable<PayloadParser> GetPayloadParsers()
        {
            yield return itemNameParser;
        }
    }
}
