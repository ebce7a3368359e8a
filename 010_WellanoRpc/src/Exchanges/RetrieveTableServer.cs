/*
 * Fetches a table's structure from the source and returns it as one JSON string. The table name
 * arrives after the base class's parsers. WriteToOutputAsync creates a Table, then calls
 * RetrieveAllFields with andDataRows set and RetrieveIndicesForFields, both on the same
 * connection, and writes the serialized result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections;
using Wellano.Extractors.Table;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class RetrieveTableServer : SourceOperationServer
{
    private string? tableName;

    private readonly PayloadParserString tableNameParser;

    public RetrieveTableServer(
        ILog logger,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(logger, "retrieve-table", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        tableNameParser = new PayloadParserString(s => tableName = s);
    }

    public override IEnumerable<PayloadParser> GetPayloadParsers()
    {
        foreach (var p in base.GetPayloadParsers())
        {
            yield return p;
        }

        yield return tableNameParser;
    }

    public override Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        // A missing name throws here, before any connection is opened.
        var table = Table.New(tableName ?? throw new InvalidOperationException(), []);
        using var r3Connection = NewR3Connection();
        table.RetrieveAllFields(r3Connection, andDataRows: true);
        table.RetrieveIndicesForFields(r3Connection);

        // The JSON is built synchronously before the write starts, so disposing the connection
        // when this non-async method returns leaves the pending write unaffected; its ValueTask is
        // converted to the returned Task.
        var waiter = writer.WriteStringAsync(JsonWriter.ToJson(table), cancellationToken);

        return waiter.AsTask();
    }
}
