/*
 * Refreshes an extraction definition's metadata against a live connection and sends the updated
 * definition back as JSON. Two string payloads follow the base class's parsers: an extraction type
 * name and a JSON definition, and the parser callbacks store them in fields. WriteToOutputAsync
 * opens a connection, picks the definition class from the type, then deserializes, refreshes and
 * serializes the definition. Any failure, including a bad type, is written as exception text in
 * place of the JSON, so the caller gets one string either way.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Extractors.Bapi;
using Wellano.Extractors.Common;
using Wellano.Extractors.Table;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc;
using Wellano.Rpc.Exchanges;
using Wellano.Rpc.Payload;
using Wellano.Connections;

namespace Wellano.Rpc.Exchanges;

public sealed class RefreshExtractionMetadataServer : SourceOperationServer
{
    private readonly PayloadParserString extractionTypeParser;
    /// <summary>
    /// Stays empty until its parser runs, so a request without this payload fails in
    /// GetExtractionType instead of passing a null along.
    /// </summary>
    private string extractionTypeString = string.Empty;

    private readonly PayloadParserString extractionDefinitionParser;
    private string extractionDefinitionString = string.Empty;

    public RefreshExtractionMetadataServer(
        ILog logger,
        IConnectionStores connectionStores,
        AccessControl sourceAccessControl,
        INamedStore<ValidPath, Permission> sourcePermissionStore)
        : base(logger, "refresh-extraction-metadata", connectionStores, sourceAccessControl, sourcePermissionStore)
    {
        extractionTypeParser = new PayloadParserString(s => extractionTypeString = s);
        extractionDefinitionParser = new PayloadParserString(json => extractionDefinitionString = json);
    }

    public override IEnumerable<PayloadParser> GetPayloadParsers()
    {
        foreach (var p in base.GetPayloadParsers())
        {
            yield return p;
        }

        // Yielded after the base parsers, so the type string comes before the definition JSON in
        // the payload.
        yield return extractionTypeParser;
        yield return extractionDefinitionParser;
    }

    private ExtractionType GetExtractionType()
    {
        if (string.IsNullOrWhiteSpace(extractionTypeString))
            throw new ArgumentException("extractionTypeString must  be provided.");
        
        // Case-insensitive, so "table" and "TABLE" both give ExtractionType.Table; an unknown name
        // throws ArgumentException, which WriteToOutputAsync catches.
        var result = (ExtractionType)Enum.Parse(typeof(ExtractionType), extractionTypeString, true);
        return result;
    }

    public override async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
    {
        try
        {
            // The connection is opened before the type is checked, so an invalid type still opens
            // one; it is disposed when the try block exits.
            using var r3Connection = NewR3Connection();

            IRfcExtractionDefinition result;
            switch (GetExtractionType())
            {
                case ExtractionType.Table:
                    var tableDefinition = JsonReader.FromJson<TableExtractionDefinition>(extractionDefinitionString);
                    tableDefinition.RefreshMetadata(r3Connection);
                    result = tableDefinition;
                    break;

                case ExtractionType.Bapi:
                    var bapiDefinition = JsonReader.FromJson<BapiDefinition>(extractionDefinitionString);
                    bapiDefinition.RefreshMetadata(r3Connection);
                    result = bapiDefinition;
                    break;

                // Any parsed value other than Table and Bapi ends up here, including a numeric
                // string that is not a defined member.
                default:
                    throw new ArgumentException($"The extraction type '{extractionTypeString}' is not valid for refresh.");
            }

            await writer.WriteStringAsync(JsonWriter.ToJson(result), cancellationToken);
        }
        catch (Exception error)
        {
            // Writes the full exception text, stack trace included, in the slot where the JSON
            // would otherwise go.
            await writer.WriteStringAsync(error.ToString(), cancellationToken);
        }
    }
}
