/*
 * Server half of the move-subdirectory exchange. Its two parsers record the item and target paths,
 * and WriteToOutputAsync moves the subdirectory in the extraction mapping and then in the log
 * mapping. The class performs no item-level permission check. It only reports RequiredPrivilege,
 * which defaults to READ, WRITE and CONFIGURE.
 */
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;
using Wellano.SyntacticSugar;

namespace Wellano.Rpc.Exchanges
{
    public class MoveSubdirectoryServer : IServerExchange
    {
        private readonly string exchangeName;
        private readonly DirectoryPathMapping extractionMapping;
        private readonly IDirectoryPathMapping logMapping;
        private readonly PayloadParser itemNameParser;
        private ValidPath? itemName;
        private readonly PayloadParser targetParser;
        private ValidPath? targetName;
        private readonly Privilege privilege;

        public MoveSubdirectoryServer(string exchangeName, DirectoryPathMapping extractionDirMapping,
            IDirectoryPathMapping logDirMapping, Privilege privilege = Privilege.READ | Privilege.WRITE | Privilege.CONFIGURE)
        {
            this.privilege = privilege;
            this.exchangeName = exchangeName;
            this.extractionMapping = extractionDirMapping;
            this.logMapping = logDirMapping;

            this.targetParser = new PayloadParserPath<ValidPath>(n => this.targetName = n);
            this.itemNameParser = new PayloadParserPath<ValidPath>(path => itemName = path);
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public Privilege RequiredPrivilege()
        {
            return this.privilege;
        }

        public IEnumerable<PayloadParser> GetPayloadParsers()
        {
            // This order must match the client, which writes the source before the target.
            yield return itemNameParser;
            yield return targetParser;
        }

        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            // Both checks run before any move, so a missing path leaves both mappings unchanged.
            ObjectExtensions.ThrowIfNull(this.itemName, nameof(itemName));
            ObjectExtensions.ThrowIfNull(this.targetName, nameof(targetName));

            this.extractionMapping.MoveSubdirectory(this.itemName, this.targetName);

            try
            {
                // A DirectoryNotFoundException from the log mapping is swallowed, so a missing log
                // directory does not fail the call once the extraction move has succeeded.
                this.logMapping.MoveSubdirectory(this.itemName, this.targetName);
            }
            catch (DirectoryNotFoundException)
            {
            }

            return Task.CompletedTask;
        }
    }
}
