/*
 * Server half of listing directory names. The factory takes the subdirectory sequence from the
 * path mapping at construction, and WriteToOutputAsync writes each entry as one path. It requires
 * only READ and parses no input.
 */
using System.Collections.Generic;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Rpc.Exchanges
{
    public sealed class GetAllDirNamesServer : IServerExchange
    {
        private readonly string exchangeName;
        private readonly IEnumerable<ValidPath> subDirectories;

        private GetAllDirNamesServer(string exchangeName, IEnumerable<ValidPath> subDirs)
        {
            this.exchangeName = exchangeName;
            // Stored as an IEnumerable. Whether this is a snapshot or is enumerated again at write
            // time depends on what GetAllSubDirs returns.
            this.subDirectories = subDirs;
        }

        public static GetAllDirNamesServer RequiresServerAccess(ILog logger,
            string exchangeName, DirectoryPathMapping pathMapping)
        {
            return new GetAllDirNamesServer(exchangeName, pathMapping.GetAllSubDirs());
        }

        public Privilege RequiredPrivilege()
        {
            return Privilege.READ;
        }

        public string ExchangeName()
        {
            return exchangeName;
        }

        public IEnumerable<Rpc.Payload.PayloadParser> GetPayloadParsers()
        {
            yield break;
        }

        public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            foreach (ValidPath dir in this.subDirectories)
            {
                // Each path is awaited before the next one is written, so they go out in
                // enumeration order.
                await writer.WritePathAsync(dir, cancellationToken);
            }
        }
    }
}
