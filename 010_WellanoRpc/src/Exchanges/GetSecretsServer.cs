/*
 * Server side of "get-connection-secrets". Its one parser reads the requested item path, checks
 * the Retrieve privilege on both the server and that item, and only then stores the path. Once the
 * request is complete, WriteToOutputAsync loads that connection, reads its secrets and writes them
 * back as one JSON string. The parser must therefore run before the write, which depends on the
 * stored name.
 */
using Wellano.Connections;
using Wellano.Io;
using Wellano.Json;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class GetSecretsServer : IServerExchange
{
    private readonly IConnectionStores connectionStores;
    private readonly PayloadParser itemNameParser;
    /// <summary>
    /// Assigned only after the privilege check passes, so a failed check does not update it and no
    /// secrets are read for that path.
    /// </summary>
    private ValidPath? itemName;

    public GetSecretsServer(
        IConnectionStores connectionStores,
        AccessControl itemAccessControl,
        INamedStore<ValidPath, Permission> itemPermissionStore)
    {
        this.connectionStores = connectionStores;
        itemNameParser = new PayloadParserPathAsync<ValidPath>(async (path, cancellationToken) =>
        {
            await itemAccessControl.AssertServerAndItemPrivilegeAsync(RequiredPrivilege(), path,
                itemPermissionStore, cancellationToken);
            itemName = path;
        });
    }

    public string ExchangeName() => "get-connection-secrets";

    public Privilege RequiredPrivilege() => Privilege.Retrieve;

    private async Task<string> ReadSecretAsync(CancellationToken cancellationToken)
    {
        // Throws when no path has been stored, i.e. when the write is reached without the parser
        // having run.
        var connectionName = itemName
                             ?? throw new InvalidOperationException();
        var connection = await connectionStores.LoadAsync(connectionName, cancellationToken);
        var secrets = await connectionStores.ReadSecretsAsync(connectionName, connection, cancellationToken);
        return secrets.ToJson();
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return itemNameParser;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        var result = await ReadSecretAsync(cancellationToken);
        await writer.WriteStringAsync(result ?? string.Empty, cancellationToken);
    }
}
