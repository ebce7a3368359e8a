/*
 * Server half of the move-extraction exchange. Two parsers record the source and target paths in
 * the order the client sends them. WriteToOutputAsync then checks privileges, moves the entity in
 * the main mapping and afterwards tries the log mapping. The checks ask for READ and WRITE on the
 * source item and for READ and CONFIGURE on the server. A missing log directory is logged and
 * skipped, and the main move stays in place.
 */
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges
{
    public class MoveExtractionServer : IServerExchange
    {
        private readonly string exchangeName;
        private readonly PayloadParserPath<ValidPath> sourceItemParser;
        private readonly PayloadParserPath<ValidPath> targetItemParser;
        private ValidPath? source;
        private ValidPath? target;
        private readonly DirectoryPathMapping pathMapping;
        private readonly IDirectoryPathMapping logPathMapping;
        private readonly AccessControl accessControl;
        private readonly ILog logger;
        private readonly IReadOnlyNamedStore<ValidPath, Permission> permissionStore;

        public MoveExtractionServer(ILog logger, string exchangeName,
            DirectoryPathMapping pathMapping, IDirectoryPathMapping logPathMapping,
            AccessControl accessControl, INamedStore<ValidPath, Permission> itemPermissionStore)
        {
            this.exchangeName = exchangeName;
            this.sourceItemParser = new PayloadParserPath<ValidPath>(n => this.source = n);
            this.targetItemParser = new PayloadParserPath<ValidPath>(n => this.target = n);
            this.pathMapping = pathMapping;
            this.logPathMapping = logPathMapping;
            this.accessControl = accessControl;
            this.permissionStore = itemPermissionStore;
            this.logger = logger;
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public Privilege RequiredPrivilege()
        {
            // The reported requirement combines all three privileges, while WriteToOutputAsync
            // below checks item and server privileges separately.
            return Privilege.READ | Privilege.WRITE | Privilege.CONFIGURE;
        }

        public IEnumerable<PayloadParser> GetPayloadParsers()
        {
            yield return sourceItemParser;
            yield return targetItemParser;
        }

        public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            // The parsers are the only place these paths are set, so these guards stop the move
            // when either path was not received.
            if (this.source is null)
            {
                throw new InvalidOperationException("A source is required.");
            }

            if (this.target is null)
            {
                throw new InvalidOperationException("A target is required.");
            }

            // unlike moving directories, which is CONFIGURE only, moving extraction items
            // is also deleting.
            if (Privilege.None == await this.accessControl.HasServerAndItemPrivilegeAsync(
                Privilege.READ | Privilege.WRITE
                , source, permissionStore, cancellationToken))
            {
                // Thrown when the check returns Privilege.None for the source item; the target
                // item's permissions are not consulted.
                throw new UnauthorizedAccessException("Missing privileges on the source item.");
            }

            // Server-level check for READ and CONFIGURE, run only after the item check has passed.
            if (Privilege.None == await this.accessControl.HasServerPrivilegeAsync(Privilege.READ | Privilege.CONFIGURE, CancellationToken.None))
            {
                throw new UnauthorizedAccessException("Missing server privileges.");
            }

            // The main move runs first; if it throws, the log mapping is never touched.
            pathMapping.MoveEntity(this.source, this.target);
            try
            {
                // Only DirectoryNotFoundException is caught. Any other failure from the log move
                // propagates after the main move has already completed.
                this.logPathMapping.MoveEntity(this.source, this.target);
            }
            catch (DirectoryNotFoundException)
            {
                this.logger.Log(nameof(MoveExtractionServer), LogLevel.INFORM, "Skipping the log directory because it does not exist.");
            }
        }
    }
}
