/*
 * Server exchange that writes an uploaded body into the file mapped from an item path. The first
 * parser reads the path, in one constructor after an access check, and the second streams the
 * payload into a file opened with the configured FileMode. The reply is empty. The caller must
 * pull the parsers in order, because the second is built only after the first has set itemName.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;
using Wellano.Rpc.Server;
using System.Collections.Generic;

namespace Wellano.Rpc.Exchanges;

public sealed class SetContentServer : IServerExchange
{
    private readonly string exchangeName;
    private readonly Privilege privilege;
    private readonly PayloadParser itemNameParser;
    private ValidPath? itemName;
    private readonly PathMapping<ValidPath> pathMapping;
    private readonly FileMode fileMode;
    private readonly LogWithSource log;

    public SetContentServer(
        string exchangeName,
        PathMapping<ValidPath> pathMapping,
        FileMode fileMode,
        Privilege requiredContentPrivilege,
        AccessControl contentAccessControl,
        IReadOnlyNamedStore<ValidPath, Permission> contentPermissionStore,
        ILog log)
    {
        this.log = log.WithSource(exchangeName);
        // Used by the access-checked constructor: itemName is set only after
        // AssertServerAndItemPrivilegeAsync completes for that path.
        itemNameParser = new PayloadParserPathAsync<ValidPath>(
            async (path, cancellationToken) =>
            {
                // The lambda reads the privilege field at parse time, after the constructor has
                // assigned it below, so the assignment order here does not matter.
                await contentAccessControl.AssertServerAndItemPrivilegeAsync(privilege, path, contentPermissionStore,
                    cancellationToken);
                itemName = path;
            });
        this.exchangeName = exchangeName;
        this.pathMapping = pathMapping;
        this.fileMode = fileMode;
        privilege = requiredContentPrivilege;
    }

    public SetContentServer(
        string exchangeName,
        PathMapping<ValidPath> pathMapping,
        FileMode fileMode,
        Privilege requiredContentPrivilege,
        ILog log)
    {
        this.log = log.WithSource(exchangeName);
        // This constructor does no per-item check; only RequiredPrivilege applies.
        itemNameParser = new PayloadParserPath<ValidPath>(path => { itemName = path; });
        this.exchangeName = exchangeName;
        this.pathMapping = pathMapping;
        this.fileMode = fileMode;
        privilege = requiredContentPrivilege;
    }

    public Privilege RequiredPrivilege() => privilege;

    public string ExchangeName() => exchangeName;

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return itemNameParser;

        // The code after the first yield runs only when the caller asks for the next parser. It
        // throws InvalidOperationException if the path parser has not set itemName by then.
        var contentPath = pathMapping.ToPath(itemName ?? throw new System.InvalidOperationException());
        log.Inform($"Creating/Updating item in '{itemName.ToStringPath()}'.");

        // The factory defers opening the file until the stream parser needs it, so nothing is
        // created when the upload never reaches this point.
        yield return new PayloadParserStream(() => BinaryStore.OpenWrite(contentPath, fileMode));
    }

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite => Task.CompletedTask;
}
