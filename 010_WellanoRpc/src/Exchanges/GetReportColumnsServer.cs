/*
 * Server half of "get-report-columns", built on SourceOperationServer: it reads the base class's
 * payloads and then a report definition JSON. It opens a connection, deserializes the definition,
 * detects its columns and writes them back as one JSON string. The connection is disposed whether
 * or not detection succeeds.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ERPConnect;
using Wellano.Connections;
using Wellano.Extractors.Report;
using Wellano.Io;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class GetReportColumnsServer : SourceOperationServer
{
    private string reportDefinitionJson;
    private readonly PayloadParserString reportDefinitionParser;

    public GetReportColumnsServer(ILog logger, IConnectionStores connectionStores,
        AccessControl sourceAccessControl, INamedStore<ValidPath, Permission> sourcePermissionStore) : base(logger,
        "get-report-columns", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        reportDefinitionParser = new PayloadParserString(s => reportDefinitionJson = s);
    }

    public override IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // Base parsers go first, so their payloads must precede the definition on the wire.
        foreach (var threadedPayloadParser in base.GetPayloadParsers())
            yield return threadedPayloadParser;

        yield return reportDefinitionParser;
    }

    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        // Created outside the try: if this call throws, there is no connection to dispose.
        IR3Connection r3Connection = NewR3Connection();

        try
        {
            var reportDefinition = JsonReader.FromJson<ReportExtractionDefinition>(reportDefinitionJson);
            // Detection gets CancellationToken.None, so only the later write observes the caller's
            // token.
            var columns =
                await reportDefinition.QuickDetectColumns(r3Connection, logger, CancellationToken.None);

            await writer.WriteStringAsync(JsonWriter.ToJson(columns), cancellationToken);
        }
        finally
        {
            r3Connection.Dispose();
        }
    }
}
