/*
 * Serves a clone exchange for any path type T: the first parsed path is the source and the second
 * is the target, matching the order that GetPayloadParsers yields. The source is checked for Read,
 * the value of RequiredPrivilege, while it is parsed. The target is stored unchecked and is
 * checked for Write only in WriteToOutputAsync, just before the cloneItem delegate copies source
 * to target. Nothing is written back to the client.
 */
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Clones one stored item under a new name. Read rights are checked on the source and Modify rights on the target.
/// </summary>
public sealed class CloneServer<T> : IServerExchange where T : ValidPathBase, new()
{
    public readonly string exchangeName;
    private readonly Action<T, T> cloneItem;
    private T? newItemName;
    private T? oldItemName;
    private readonly PayloadParserPath<T> newItemNameParser;
    private readonly PayloadParser oldItemNameParser;
    private readonly IRpcServerAuthorization<T> authorization;


    private CloneServer(string exchangeName, Action<T, T> cloneItem, IRpcServerAuthorization<T> authorizationListNames)
    {
        this.exchangeName = exchangeName;
        this.cloneItem = cloneItem;
        // The target name is checked for Modify rights before the clone runs.
        newItemNameParser = new PayloadParserPath<T>(name => newItemName = name);
        authorization = authorizationListNames;
        // Read is checked before the source is stored, so if the check throws, oldItemName stays
        // null.
        oldItemNameParser = new PayloadParserPathAsync<T>(async (name, cancellationToken) =>
        {
            await authorization.AssertPrivilegesAsync(RequiredPrivilege(), name, cancellationToken);
            oldItemName = name;
        });
    }

    public static CloneServer<T> RequiresServerAccess(string exchangeName, Action<T, T> cloneItem)
    {
        return
            new CloneServer<T>(exchangeName, cloneItem, new UnauthenticatedServer<T>());
    }


    /// <summary>
    /// Rights for each name are looked up in permissionStore through accessControl.
    /// </summary>
    public static CloneServer<T> RequiresServerAndItemAccess(string exchangeName, Action<T, T> cloneItem,
        AccessControl accessControl, IReadOnlyNamedStore<T, Permission> permissionStore)
    {
        var authListInstruments = new AuthenticatedNameServer<T>(accessControl, permissionStore);

        return
            new CloneServer<T>(exchangeName, cloneItem, authListInstruments);
    }

    public string ExchangeName() => exchangeName;
    public Privilege RequiredPrivilege() => Privilege.Read;

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return oldItemNameParser;
        yield return newItemNameParser;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
    {
        var source = oldItemName ?? throw new InvalidOperationException();
        var target = newItemName ?? throw new InvalidOperationException();
        // The target is checked here, once both names are known; cloneItem runs synchronously, and
        // any exception it throws reaches the caller.
        await authorization.AssertPrivilegesAsync(Privilege.Write, target, cancellationToken);
        cloneItem(source, target);
    }
}
