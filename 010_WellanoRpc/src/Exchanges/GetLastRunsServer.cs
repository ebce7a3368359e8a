/*
 * Serves a read-privileged exchange with no request payload that streams, for each extraction log
 * directory the caller may read, its name followed by its newest JSON log. Names come from the
 * directory mapping's recursive listing, filtered through access control against the extraction
 * permission store. They are consumed one at a time through an explicitly managed async
 * enumerator. Each name is followed either by the newest timestamped file's name and its chunked
 * contents, or by two empty units, so the reader sees the same three-part shape for every entry.
 */
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;
using Wellano.Server.Common;
using Wellano.Logging;

namespace Wellano.Rpc.Exchanges;

public sealed class GetLastRunsServer(
    ILog logger,
    IDirectoryPathMapping extractionLogDirsPathMapping,
    AccessControl accessControl,
    INamedStore<ValidPath, Permission> extractionPermissionStore
) : IServerExchange
{
    readonly ILog logger = logger;
    readonly IDirectoryPathMapping extractionLogDirsPathMapping = extractionLogDirsPathMapping;
    readonly AccessControl accessControl = accessControl;
    readonly INamedStore<ValidPath, Permission> extractionPermissionStore = extractionPermissionStore;

    public string ExchangeName()
    {
        return String.Intern("get-last-runs");
    }

    public Privilege RequiredPrivilege() => Privilege.Read;

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield break;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        var names = accessControl.NameIfAllowedAsync(
            Privilege.Read,
            extractionLogDirsPathMapping.GetAllNamesRecursive(logger),
            extractionPermissionStore,
            cancellationToken);

        var iter = names.GetAsyncEnumerator();

        try
        {
            while (await iter.MoveNextAsync())
            {
                var extractionLogPath = iter.Current;

                await writer.WritePathAsync(extractionLogPath, cancellationToken);

                // Maps the name back to its directory, where TimestampFilePathMapping looks among
                // the ".json" files for the newest by timestamp name.
                var extractionLogFile = extractionLogDirsPathMapping.ToPath(extractionLogPath);
                var timestampPathMapping = new TimestampFilePathMapping(
                    extractionLogFile,
                    ".json");
                var newestLogFile = timestampPathMapping.GetNewestName(in logger);

                if (newestLogFile is not null)
                {
                    await writer.WritePathAsync(newestLogFile, cancellationToken);
                    // The file's chunks are streamed straight into one chunked unit rather than
                    // loaded whole.
                    await writer.WriteUnitChunkedAsync(
                        timestampPathMapping.ToPath(newestLogFile).GetChunksFromPathAsync(cancellationToken).AsChunksAsync(cancellationToken),
                        cancellationToken);
                }
                else
                {
                    // Two empty units take the place of the log name and its contents, so the
                    // client stays in step when a directory has no log yet.
                    await writer.WriteEmptyAsync(cancellationToken);
                    await writer.WriteEmptyAsync(cancellationToken);
                }
            }
        }
        finally
        {
            // Disposing in finally releases the name listing even when a write throws or the token
            // cancels midway.
            if (iter is not null)
            {
                await iter.DisposeAsync();
            }
        }
    }
}
