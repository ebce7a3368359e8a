/*
 * Serves every stored item of type T: for each name it writes the path and then the file's content
 * as chunked units, which is the pairing that GetAllContentClient reads back. The name sequence is
 * built at construction but enumerated only when WriteToOutputAsync runs. With item access, names
 * from GetAllNamesRecursive are filtered to those the caller may Read; with server access only,
 * every name from GetAllNames is sent.
 */
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;

namespace Wellano.Rpc.Exchanges;

public sealed class GetAllContentServer<T> : IServerExchange
    where T : ValidPathBase, new()
{
    private readonly string exchangeName;
    private readonly IAsyncEnumerable<T> names;
    private readonly PathMapping<T> pathMapping;

    private GetAllContentServer(string exchangeName, IAsyncEnumerable<T> names, PathMapping<T> pathMapping)
    {
        this.pathMapping = pathMapping;
        this.exchangeName = exchangeName;
        this.names = names;
    }

    public static GetAllContentServer<T> RequiresServerAndItemAccess(ILog logger, string exchangeName,
        PathMapping<T> pathMapping, AccessControl accessControl, INamedStore<T, Permission> itemPermissionStore)
    {
        var names = accessControl.NameIfAllowedAsync
            (Privilege.Read, pathMapping.GetAllNamesRecursive(logger), itemPermissionStore);
        return new GetAllContentServer<T>(exchangeName, names, pathMapping);
    }

    public static GetAllContentServer<T> RequiresServerAccess(ILog logger, string exchangeName,
        PathMapping<T> pathMapping)
    {
        // Wraps the synchronous name list as an IAsyncEnumerable so that both factories fill the
        // same field type; the awaited completed task only gives the async iterator an await.
        async IAsyncEnumerable<T> GetNamesAsync()
        {
            foreach (var name in pathMapping.GetAllNames(logger))
            {
                yield return name;
            }

            await Task.CompletedTask;
        } 
        
        
        return new GetAllContentServer<T>(exchangeName, GetNamesAsync(), pathMapping);
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
    {
        await foreach (var name in names.WithCancellation(cancellationToken))
        {
            await writer.WritePathAsync(name, cancellationToken);
            // Reading chunks from the path uses CancellationToken.None, while AsChunksAsync
            // receives the caller's token.
            var content = pathMapping.ToPath(name).GetChunksFromPathAsync(cancellationToken: CancellationToken.None).AsChunksAsync(cancellationToken);
            await writer.WriteUnitChunkedAsync(content, cancellationToken);
        }
    }

    public IEnumerable<Payload.PayloadParser> GetPayloadParsers()
    {
        yield break;
    }

    public string ExchangeName() => exchangeName;
    public Privilege RequiredPrivilege() => Privilege.Read;
}
