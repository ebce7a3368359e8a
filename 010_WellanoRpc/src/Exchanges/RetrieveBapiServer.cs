/*
 * Looks up a BAPI by name on the caller's source and returns its definition as one JSON string.
 * The name arrives as a payload after the base class's parsers, and the parser callback stores it.
 * WriteToOutputAsync builds a BapiDefinition, fills it through Retrieve on a new connection and
 * serializes it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Extractors.Bapi;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc;
using Wellano.Rpc.Payload;
using Wellano.Connections;

namespace Wellano.Rpc.Exchanges;

public sealed class RetrieveBapiServer : SourceOperationServer
{
    private string? bapiName;

    private readonly PayloadParserString bapiNameParser;
    
    public RetrieveBapiServer(
        ILog logger,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(
            logger,
            "retrieve-bapi",
            connectionStores,
            sourceAccessControl,
            sourcePermissionStore)
    {
        bapiNameParser = new PayloadParserString(s => bapiName = s);
    }

    public override IEnumerable<PayloadParser> GetPayloadParsers()
    {
        foreach (var p in base.GetPayloadParsers())
            yield return p;
        yield return bapiNameParser;
    }

    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        // A missing name throws here, before any connection is opened.
        var bapi = new BapiDefinition(bapiName ?? throw new InvalidOperationException(), string.Empty);
        using var r3Connection = NewR3Connection();
        bapi.Retrieve(r3Connection);

        // The connection is still open during serialization and is disposed only when the method
        // returns.
        await writer.WriteStringAsync(JsonWriter.ToJson(bapi), cancellationToken);
    }
}
