/*
 * Server side of "search-reports-tcode": finds reports for a received tcode and writes each one as
 * its own JSON string. It mirrors SearchReportsServer, differing only in the exchange name and in
 * calling LookupByTransactionCode where that class calls LookupByReportName.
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

public sealed class SearchReportsTCodeServer : SourceOperationServer
{
    private string? tcode;

    private readonly PayloadParserString tcodeParser;
    
    public SearchReportsTCodeServer(
        ILog logger,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(logger, "search-reports-tcode", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        tcodeParser = new PayloadParserString(s => tcode = s);
    }

    public override IEnumerable<PayloadParser> GetPayloadParsers()
    {
        foreach (var p in base.GetPayloadParsers())
            yield return p;
        yield return tcodeParser;
    }

    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        // A request without the tcode payload fails here, before a connection is opened; an empty
        // string is let through.
        if (tcode == null)
            throw new InvalidOperationException();

        using var r3Connection = NewR3Connection();
        var reportList = await ReportDefinitionHelper.LookupByTransactionCode(tcode, r3Connection, logger, cancellationToken);
        // Results are serialized one by one and written in the order the lookup returned them;
        // with no results there are no writes.
        foreach (var s in reportList.Select(JsonWriter.ToJson))
        {
            await writer.WriteStringAsync(s, cancellationToken);
        }
    }
}
