/*
 * Searches tables on the source by a name pattern and a description pattern and streams the
 * matches back as JSON. The two patterns follow the base class's parsers, name first, and their
 * parser callbacks store them. WriteToOutputAsync validates both, opens a connection, runs
 * Table.Search and writes one string per table found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

public sealed class SearchTablesServer : SourceOperationServer
{
    private string? namePattern;

    private string? descriptionPattern;

    private readonly PayloadParserString namePatternParser;

    private readonly PayloadParserString descriptionPatternParser;

    public SearchTablesServer(
        ILog logger,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(logger, "search-tables", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        namePatternParser = new PayloadParserString(s => namePattern = s);
        descriptionPatternParser = new PayloadParserString(s => descriptionPattern = s);
    }

    public override IEnumerable<PayloadParser> GetPayloadParsers()
    {
        foreach (var p in base.GetPayloadParsers())
            yield return p;
        yield return namePatternParser;
        yield return descriptionPatternParser;
    }

    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        // Either pattern missing throws before the connection opens; empty strings are accepted.
        if (namePattern == null || descriptionPattern == null)
            throw new InvalidOperationException();

        using var r3Connection = NewR3Connection();
        // The final argument is a fixed 1000, so it does not come from the request.
        var tableList = Table.Search(r3Connection, namePattern, descriptionPattern, 1000);
        // Each table is serialized and written on its own, awaited in turn; an empty result writes
        // nothing.
        foreach (var s in tableList.Select(JsonWriter.ToJson))
        {
            await writer.WriteStringAsync(s, cancellationToken);
        }
    }
}
