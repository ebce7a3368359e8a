/*
 * Server side of a read-privileged exchange that writes, as path units, the names from a path
 * mapping that access control allows for reading. The request carries one path unit, which
 * baseDirParser stores into the baseDir field. The constructor is private, so instances come only
 * from RequiresServerAccess.
 */
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Rpc.Payload;
using Wellano.Server.Common;
using Wellano.Logging;

namespace Wellano.Rpc.Exchanges;

public sealed class GetUserNamesServer : IServerExchange
{
    readonly string exchangeName;
    readonly PayloadParser baseDirParser;
    /// <summary>
    /// Not readonly because the parser callback assigns it when the request's path unit is parsed.
    /// </summary>
    ValidPath baseDir;
    readonly AccessControl accessControl;
    readonly LogWithSource log;
    readonly PathMapping<ValidPath> pathMapping;

    GetUserNamesServer(
        string exchangeName,
        AccessControl ac,
        PathMapping<ValidPath> pathMapping,
        ILog logger)
    {
        this.exchangeName = exchangeName;
        this.pathMapping = pathMapping;
        // The lambda captures this instance, so each server object needs its own parser and cannot
        // share one.
        this.baseDirParser = new PayloadParserPath<ValidPath>(n => baseDir = n);
        this.accessControl = ac;

        var log = logger;
        var source = nameof(GetUserNamesServer);
        this.log = log.WithSource(source);
    }

    public string ExchangeName()
    {
        return exchangeName;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        log.Debug("Get user names request received.");
        var privilege = await Task.FromResult(RequiredPrivilege());

        // The result is both enumerated and asked for its Count, so ListNames must return a
        // collection rather than a one-shot sequence.
        var records = accessControl.ListNames(privilege, pathMapping);

        log.Debug("Send response stream start");

        foreach (var name in records)
        {
            await writer.WritePathAsync(name, cancellationToken);
        }

        // Count here is the number of names, each written as one path unit.
        log.Debug("Data sent in " + records.Count + " chunks");
    }

    /// <summary>
    /// Only way to build the exchange; its parameter order differs from the private constructor's,
    /// with the logger first.
    /// </summary>
    public static GetUserNamesServer RequiresServerAccess(
        ILog logger,
        string exchangeName,
        AccessControl ac,
        PathMapping<ValidPath> pathMapping)
    {
        return new GetUserNamesServer(exchangeName, ac, pathMapping, logger);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return baseDirParser;
    }

    public Privilege RequiredPrivilege() => Privilege.Read;
}
