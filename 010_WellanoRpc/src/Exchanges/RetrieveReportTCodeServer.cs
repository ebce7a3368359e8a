/*
 * Server side of "retrieve-report-tcode": takes one string payload after the base class's parsers
 * and returns the report found for it as a single JSON string. Apart from the exchange name, its
 * code matches RetrieveReportServer, including the call to QuickGetReport.
 */
using System;
using System.Collections.Generic;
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

public sealed class RetrieveReportTCodeServer : SourceOperationServer
{
    private string? tcode;

    private readonly PayloadParserString reportNameParser;
    
    public RetrieveReportTCodeServer(
        ILog logger,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(logger, "retrieve-report-tcode", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        // Despite its name, reportNameParser stores its value into tcode.
        reportNameParser = new PayloadParserString(s => tcode = s);
    }

    public override IEnumerable<PayloadParser> GetPayloadParsers()
    {
        foreach (var p in base.GetPayloadParsers())
            yield return p;
        yield return reportNameParser;
    }

    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        using var r3Connection = NewR3Connection();
        // The received tcode goes to the same QuickGetReport used for report names; the connection
        // stays open across the await and is disposed when the method ends.
        var reportDefinition = await ReportDefinitionHelper.QuickGetReport(tcode, r3Connection, logger, cancellationToken);

        await writer.WriteStringAsync(JsonWriter.ToJson(reportDefinition), cancellationToken);
    }
}
