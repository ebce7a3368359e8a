/*
 * Server side of "search-reports": looks up reports whose names match the received pattern and
 * writes each result as a separate JSON string. The pattern parser follows the base class's
 * parsers. WriteToOutputAsync checks the pattern, opens a connection, awaits the lookup and
 * streams the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections;
using Wellano.Extractors.Report;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class SearchReportsServer : SourceOperationServer
{
    private string? namePattern;

    private readonly PayloadParserString namePatternParser;

    public SearchReportsServer(
        ILog logger,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(logger, "search-reports", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        namePatternParser = new PayloadParserString(s => namePattern = s);
    }

    public override IEnumerable<PayloadParser> GetPayloadParsers()
    {
        foreach (var p in base.GetPayloadParsers())
            yield return p;
        yield return namePatternParser;
    }

    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        // Rejects a request that never carried the pattern; an empty pattern still reaches the
        // lookup.
        if (namePattern == null)
            throw new InvalidOperationException();

        using var r3Connection = NewR3Connection();
        var reportList = await ReportDefinitionHelper.LookupByReportName(namePattern, r3Connection, logger, cancellationToken);
        // One write per report, in lookup order; an empty list writes nothing and the method
        // returns normally.
        foreach (var s in reportList.Select(JsonWriter.ToJson))
        {
            await writer.WriteStringAsync(s, cancellationToken);
        }
    }
}
