/*
 * Base for server exchanges that act on a stored source connection. Its shared parser reads the
 * source path and checks the Retrieve privilege for both server and item. It then loads the
 * connection definition and its password into Source and SourcePassword. Derived classes implement
 * WriteToOutputAsync and call NewR3Connection there to connect with those values. Derived classes
 * may add parsers by overriding GetPayloadParsers; NewR3Connection throws unless the base parser
 * has already filled both properties.
 */
using Wellano.Connections;
using Wellano.Connections.Source;
using Wellano.Extractors.Common;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Error;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public abstract class SourceOperationServer : IServerExchange
{
    protected readonly ILog logger;

    private readonly string exchangeName;
    private readonly IConnectionStores connectionStores;
    private readonly PayloadParser itemNameParser;

    /// <summary>
    /// Filled by a cast of the loaded definition, so a stored connection of another type makes
    /// parsing fail with an InvalidCastException.
    /// </summary>
    protected R3ConnectionDefinition? Source { get; private set; }
    protected string? SourcePassword { get; private set; }
    public abstract Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : IWrite;

    protected SourceOperationServer(
        ILog logger,
        string exchangeName,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
    {
        this.logger = logger;
        this.exchangeName = exchangeName;
        this.connectionStores = connectionStores;
        itemNameParser = new PayloadParserPathAsync<ValidPath>(async (path, cancellationToken) =>
        {
            await ProcessNameAsync(path, sourceAccessControl, sourcePermissionStore, cancellationToken);
        });
    }

    public string ExchangeName()
    {
        return exchangeName;
    }

    public Privilege RequiredPrivilege()
    {
        return Privilege.Retrieve;
    }

    public virtual IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return itemNameParser;
    }
    
    /// <summary>
    /// The privilege check runs first, so neither the definition nor its secrets are loaded for a
    /// caller without Retrieve rights on the path.
    /// </summary>
    private async Task ProcessNameAsync(
        ValidPath path,
        AccessControl itemAccessControl,
        INamedStore<ValidPath, Permission> itemPermissionStore,
        CancellationToken cancellationToken)
    {
        await itemAccessControl.AssertServerAndItemPrivilegeAsync(RequiredPrivilege(), path!,
            itemPermissionStore, cancellationToken);
        Source = (R3ConnectionDefinition) await connectionStores.LoadAsync(path!, cancellationToken);
        var secrets = await connectionStores.ReadSecretsAsync(path!, Source, cancellationToken);
        SourcePassword = secrets.Password;
    }

    protected ERPConnect.IR3Connection NewR3Connection()
    {
        if ((Source == null) || (SourcePassword == null))
        {
            throw new InvalidOperationException();
        }

        return R3ConnectorServerWindows.Connect(logger, Source, SourcePassword,
            null);
    }
}
