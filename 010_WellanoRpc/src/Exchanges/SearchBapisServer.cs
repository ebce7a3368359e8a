/*
 * Searches BAPIs on the source by a name pattern and a group pattern and streams the matches back.
 * Both patterns arrive as string payloads after the base class's parsers, name first. Each match
 * from BapiLookup.Search is serialized on its own and written as a separate string, in the order
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

public sealed class SearchBapisServer : SourceOperationServer
{
    private string? namePattern;

    private string? groupPattern;

    private readonly PayloadParserString namePatternParser;

    private readonly PayloadParserString groupPatternParser;

    public SearchBapisServer(
        ILog logger,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(logger, "search-bapis", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        namePatternParser = new PayloadParserString(s => namePattern = s);
        groupPatternParser = new PayloadParserString(s => groupPattern = s);
    }

    public override IEnumerable<PayloadParser> GetPayloadParsers()
    {
        foreach (var p in base.GetPayloadParsers())
            yield return p;
        yield return namePatternParser;
        yield return groupPatternParser;
    }

    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        // Both patterns must have been received; an empty string passes, only a missing payload
        // throws, and it throws before a connection is opened.
        if (namePattern == null || groupPattern == null)
            throw new InvalidOperationException();

        using var r3Connection = NewR3Connection();
        var reportList = BapiLookup.Search(r3Connection, namePattern, groupPattern);
        // No match means nothing is written; three matches mean three writes, each awaited before
        // the next starts.
        foreach (var s in reportList.Select(JsonWriter.ToJson))
        {
            await writer.WriteStringAsync(s, cancellationToken);
        }
    }
}
