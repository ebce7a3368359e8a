/*
 * Runs SAP table extractions through the injected SAP API service and sends the data to an Azure
 * blob container. Both the SAP connection and the Azure connection are registered the same way:
 * list existing connections, delete one with the same name and type, then create it again. For
 * each table, the columns are filtered against live SAP metadata, a config is built by
 * SapExtractionHelper, and RunExtraction creates the extraction and then runs it with its where
 * clause passed separately. After extraction, usage data from the SAP service is forwarded through
 * AgentConnectionClient.
 */
using Microsoft.Extensions.Logging;
using OnpremDataExtractor.Dto;
using OnpremDataExtractor.SAP;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor;

public class SapExtractionService : ExtractionService
{
    /// <summary>
    /// Used only to tag the usage payload sent after extraction.
    /// </summary>
    private readonly ExtractorId _extractorId;
    private readonly ISapXuApiService _sapApiService;


    public SapExtractionService(ExtractorId extractorId, ISapXuApiService sapApiService)
    {
        _extractorId = extractorId;
        _sapApiService = sapApiService;
    }


    /// <summary>
    /// Sends only the connection name derived from Connection, not the connection payload.
    /// </summary>
    public async Task<bool> TestConnectionAsync()
    {
        var config = SapExtractionHelper.CreateSapConnectionConfig(Connection);
        return await _sapApiService.TestSapConnection(config.ConnectionName);
    }

    public override async Task<bool> RegisterOrUpdateConnectionAsync()
    {
        try
        {
            var connectionConfig = SapExtractionHelper.CreateSapConnectionConfig(Connection);

            // The configured name is lowercased but the listed name is compared as returned, so
            // only a listed name stored in lower case matches. The "SapRfc" type check leaves an
            // Azure connection with the same name alone.
            var connExists =
                (await _sapApiService.ListConnections()).connections.Find(x =>
                    x.name.Equals(connectionConfig.ConnectionName.ToLower()) && x.type.Equals("SapRfc"));
            if (connExists != null)
            {
                // An update is a delete followed by a create; if the delete fails, the method
                // returns false before the shared function map is touched.
                if (!await _sapApiService.DeleteConnection(connectionConfig.ConnectionName))
                {
                    Logger.LogError("Unable to delete connection " + connectionConfig.ConnectionName + " to update");
                    return false;
                }
            }

            // The function module goes into the shared global map before creation is attempted, so
            // the entry stays even if CreateSapConnection returns false.
            Globals.SapConnFunctionMap[connectionConfig.ConnectionName] = connectionConfig.FunctionModule;
            return await _sapApiService.CreateSapConnection(connectionConfig.ConnectionPayload,
                connectionConfig.ConnectionName);
        }
        catch (Exception e)
        {
            // Any exception, including one from listing connections, is logged here and reported
            // as false instead of being rethrown.
            Logger.LogError("Error registering SAP connection: " + e.Message);
            return false;
        }
    }

    public override async Task<ConnectionTablesDto> GetTableMetadataAsync()
    {
        var config = SapExtractionHelper.CreateSapConnectionConfig(Connection);

        // No longer using limit = 0 for speed because it is not very stable, returns 200 and 0 rows.
        // Also the extraction drawer does not show any range info for tables, so this should be fine
        var response = await _sapApiService.GetAllTableMetadata(config.ConnectionName, "");
        // A null response or null table list gives an empty result with count 0 instead of an
        // error.
        if (response?.Tables != null)
        {
            Logger.LogInformation($"Found {response.Tables.Count} tables in the SAP instance.");
            return new ConnectionTablesDto(response.Tables.Select(t => new ConnectionTableDto(t.Name)),
                response.Tables.Count);
        }

        Logger.LogWarning("Cannot find any table entries from the SAP instance.");
        return new ConnectionTablesDto(Enumerable.Empty<ConnectionTableDto>(), 0);
    }

    /// <summary>
    ///     Registers the Azure blob connection that receives the extracted data
    /// </summary>
    /// <param name="extraction"></param>
    /// <param name="azureBlobUri"></param>
    /// <exception cref="InvalidOperationException"></exception>
    protected override async Task PrepareExtractionAsync(ExtractionJobDto extraction, Uri azureBlobUri)
    {
        var azureConnectionConfig = SapExtractionHelper.CreateSapAzureConnectionConfig(azureBlobUri);
        if (azureConnectionConfig == null)
            throw new InvalidOperationException($"Unable to create azure connection configuration (Connection: {Connection.Id})");

        // The container name is also used as the connection name, and GetDestinationName rebuilds
        // the same config from the same URI, so each table extraction targets this registered
        // connection.
        var connectionResult = await RegisterOrUpdateAzureConnection(azureConnectionConfig, azureConnectionConfig.Container);
        if (!connectionResult)
            throw new InvalidOperationException($"Unable to create azure connection in XtractCore (Connection: {Connection.Id})");
    }

    protected override async Task AfterExtractionTaskAsync(CancellationToken cancellationToken)
    {
        // UsageUpload logs failures and returns without throwing, so a usage problem does not fail
        // the extraction.
        await UsageUpload(_extractorId, cancellationToken);
    }

    protected override async Task<TableExtractionResult> ExtractSingleTableAsync(
        ExtractionJobDto extraction,
        ExtractionTable table,
        DateTime extractionTimestamp,
        Uri azureBlobUri,
        DateTime startTime,
        DateTime endTime)
    {
        // now run the xtractcore extractions, 1 per table       
        Logger.LogInformation("Start processing table " + table.SourceName);

        // Filter out columns that don't actually exist in the SAP DB
        var sapFilteredColumns = await ValidateSAPColumns(GetSourceName(), table);

        // The filtered column set is passed in place of table.Fields. The source name is the
        // connection id, and the destination is the Azure container name.
        var extractionConfig =
            SapExtractionHelper.GetSapExtraction(table, GetSourceName(),
                GetDestinationName(azureBlobUri), extractionTimestamp, startTime, endTime, sapFilteredColumns);

        // RunExtraction returns null on success and an error text otherwise.
        var errorMessage = await RunExtraction(extractionConfig);
        if (errorMessage != null)
        {
            Logger.LogError("Failed to extract table " + table.SourceName + ": " + errorMessage);
            return TableExtractionResult.Failure(errorMessage);
        }

        Logger.LogInformation("Successfully extracted table " + table.SourceName);
        return TableExtractionResult.Success();
    }

    private string GetSourceName()
    {
        // This id string is the connection name used for the column metadata lookup.
        return Connection.Id.ToString();
    }

    private string GetDestinationName(Uri azureBlobUri)
    {
        var azureConnectionConfig = SapExtractionHelper.CreateSapAzureConnectionConfig(azureBlobUri);
        return azureConnectionConfig.Container;
    }

    public async Task<bool> RegisterOrUpdateAzureConnection(SapAzureConnectionConfig config, string connectionName)
    {
        // Same delete-then-create update as the SAP connection, but matched on the "AzureBlob"
        // type.
        var connExists = (await _sapApiService.ListConnections()).connections.Find(x =>
            x.name.Equals(connectionName.ToLower()) && x.type.Equals("AzureBlob"));
        if (connExists != null)
        {
            if (!await _sapApiService.DeleteConnection(connectionName))
            {
                Logger.LogError("Unable to delete connection " + connectionName + " to update");
                return false;
            }
        }

        var azureConnOk = await _sapApiService.CreateAzureConnection(config, connectionName);
        if (!azureConnOk)
            Logger.LogError("Not able to establish connection with Azure blob store");

        return azureConnOk;
    }


    // Some tables exists in multiple SAP versions, and it's safer to only request columns that actually exist.
    // The reference for this is https://sapnote.com/pages/tables, table AFRU
    // This method will request all available columns for the selected table in the SAP version, compare to the Xu.Core version, and only keep the overlapping columns.
    public async Task<ISet<ExtractionField>> ValidateSAPColumns(string connectionName, ExtractionTable table)
    {
        // With no fields selected, null is returned unchanged and no metadata call is made.
        if (table.Fields == null) return table.Fields;

        // Example: the table asks for {A, B, C} and SAP reports {A, C, D}, so {A, C} is returned.
        // If the lookup returns nothing, the original set is kept unfiltered.
        var response = await _sapApiService.GetTableFieldsMetadata(connectionName, table.SourceName);
        if (response != null && response.Fields != null)
        {
            var fields = response.Fields.Select(x => x.Name).ToHashSet();
            return table.Fields.Where(f => fields.Contains(f.Name)).ToHashSet();
        }

        return table.Fields;
    }

    public async Task<string> RunExtraction(SapXuExtractionConfig extractionConfig)
    {
        Logger.LogInformation("Start processing table " + extractionConfig.Payload.Table);

        // Pop the where clause and run it with the run function to keep the chunk limit in mind
        var whereClause = "";
        // The payload is changed in place, so the stored extraction has no where clause and the
        // filter is applied only through the run override below.
        if (!string.IsNullOrEmpty(extractionConfig.Payload.Where))
        {
            whereClause = extractionConfig.Payload.Where;
            extractionConfig.Payload.Where = "";
        }

        // If we don't specify the columns, just get all of them
        if (extractionConfig.Payload.Columns == null || extractionConfig.Payload.Columns.Count == 0)
        {
            // Payload.Source serves as the connection name here. A failed lookup leaves Columns
            // null, and the extraction is still created.
            var fieldInfo =
                await _sapApiService.GetTableFieldsMetadata(extractionConfig.Payload.Source,
                    extractionConfig.Payload.Table);
            if (fieldInfo != null && fieldInfo.Fields != null)
                extractionConfig.Payload.Columns = fieldInfo.Fields.Select(f => f.Name).ToList();
            else
                // SAP connection failed, try running anyway, maybe is just the metadata endpoint not working properly. 
                extractionConfig.Payload.Columns = null;
        }

        // If creation fails, a fixed message is returned and no run is attempted.
        var extractionCreationRet = await _sapApiService.CreateExtraction(extractionConfig.Payload,
            extractionConfig.Name);
        if (!extractionCreationRet)
        {
            Logger.LogError("Not able to create extraction for table " + extractionConfig.Payload.Table);
            return "Not able to create extraction";
        }

        // The run is addressed by extraction name, so it must follow a successful CreateExtraction
        // with that same name.
        var extractionRunResponse =
            await _sapApiService.RunExtractionWithWhereClauseOverride(extractionConfig.Name, whereClause, -1);
        Logger.LogInformation("Finish extracting and uploading table " + extractionConfig.Payload.Table);

        string? errorMessage = null;
        // On a non-success status the response body becomes the error text, with a fallback when
        // the body is empty. On success the body is only logged.
        if (!extractionRunResponse.IsSuccessStatusCode)
        {
            errorMessage = await extractionRunResponse.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(errorMessage))
                errorMessage = "Unspecifed error. Check XtractCore logs for details";
            Logger.LogError(errorMessage);
        }
        else
        {
            Logger.LogInformation(await extractionRunResponse.Content.ReadAsStringAsync());
        }

        // Null signals success to ExtractSingleTableAsync.
        return errorMessage;
    }


    private async Task UsageUpload(ExtractorId extractorId, CancellationToken cancellationToken)
    {
        var usageData = await _sapApiService.GetUsageData();
        // Missing usage data is logged and the upload is skipped.
        if (usageData == null)
        {
            Logger.LogError("Failed to retrieve usage data from SAP Xtract Core.");
            return;
        }

        // Missing Version, LicenseSerial or Product values are sent as empty strings.
        var payload = new ExtractorUsageUploadDto(extractorId, usageData.Content, usageData.Version ?? string.Empty,
            usageData.LicenseSerial ?? string.Empty, usageData.Product ?? string.Empty);

        // A failed upload is only logged, so the outcome of the extraction stays the same.
        bool usageUploadOk = await AgentConnectionClient.UsageUploadAsync(payload, cancellationToken);
        if (!usageUploadOk)
            Logger.LogError("Failed to upload usage data to Process Mining.");
    }
}
