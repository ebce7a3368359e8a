/*
 * Server side of "retrieve-report": resolves a report by the received name on the requested source
 * and returns its definition as one JSON string. The name parser follows the base class's parsers,
 * and its callback fills reportName before WriteToOutputAsync runs.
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

public sealed class RetrieveReportServer : SourceOperationServer
{
    private string? reportName;

    private readonly PayloadParserString reportNameParser;
    
    public RetrieveReportServer(
        ILog logger,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(logger, "retrieve-report", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        reportNameParser = new PayloadParserString(s => reportName = s);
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
        // The received name goes straight to QuickGetReport; the connection stays open across this
        // await and the following write, and is disposed when the method ends.
        var reportDefinition = await ReportDefinitionHelper.QuickGetReport(reportName, r3Connection, logger, cancellationToken);

        await writer.WriteStringAsync(JsonWriter.ToJson(reportDefinition), cancellationToken);
    }
}
