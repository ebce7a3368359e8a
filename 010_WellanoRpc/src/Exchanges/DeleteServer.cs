/*
 * Serves a delete exchange for path type T: the single parser checks the configured privilege on
 * the incoming path and stores it, and WriteToOutputAsync then calls the deleteItem delegate and
 * logs the deleted path. The privilege defaults to Delete, but both factories let callers choose
 * another, and RequiredPrivilege reports that same value. If no path has been parsed before
 * output, the call throws.
 */
using System.Runtime.CompilerServices;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

using System;
using System.Threading;
using System.Threading.Tasks;

public sealed class DeleteServer<T> : IServerExchange where T : ValidPathBase, new()
{
    private readonly string exchangeName;
    private readonly Privilege privilege;
    private readonly Action<T> deleteItem;
    private readonly PayloadParser itemNameParser;
    private readonly LogWithSource log;
    private T? itemName;


    private DeleteServer(string exchangeName,
        Action<T> deleteItem, Privilege requiredServerPrivilege,
        IRpcServerAuthorization<T> auth, ILog log)
    {
        // Log entries carry the exchange name as their source.
        this.log = log.WithSource(exchangeName);
        this.privilege = requiredServerPrivilege;
        this.exchangeName = exchangeName;
        this.deleteItem = deleteItem;

        // The check runs before the name is stored, so if it throws, itemName stays null and
        // nothing is deleted.
        itemNameParser = new PayloadParserPathAsync<T>(async (path, cancellationToken) =>
        {
            await auth.AssertPrivilegesAsync(privilege, path, cancellationToken);
            itemName = path;
        });
    }


    public static DeleteServer<T> RequiresServerAndItemAccess(string exchangeName, Action<T> deleteItem,
        AccessControl contentAccessControl, INamedStore<T, Permission> contentPermissionStore, ILog l,
        Privilege requiredPrivilege = Privilege.Delete
    )
    {
        var auth = new AuthenticatedNameServer<T>(contentAccessControl, contentPermissionStore);
        return
            new DeleteServer<T>(exchangeName, deleteItem, requiredPrivilege, auth, l);
    }

    public static DeleteServer<T> RequiresServerAccess(string exchangeName, Action<T> deleteItem, ILog l,
        Privilege requiredPrivilege = Privilege.Delete)
    {
        return new DeleteServer<T>(exchangeName, deleteItem, requiredPrivilege, new UnauthenticatedServer<T>(), l);
    }

    public Privilege RequiredPrivilege() => privilege;

    public string ExchangeName() => exchangeName;

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
    {
        if (itemName is null)
            throw new InvalidOperationException("Name of item to delete was null.");
        // Deletion runs synchronously and the log entry follows it, so a deleteItem that throws
        // leaves no log entry; no reply is written in any case.
        deleteItem(itemName);
        var message = FormattableStringFactory.Create("Deleted item '{0}'.", itemName.ToStringPath());
        log.Inform(ref message);
        return Task.CompletedTask;
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return itemNameParser;
    }
}
