/*
 * Runs one extraction job for a connection. It merges the required and additional tables, drops
 * any that the source settings switch off, and hands each remaining table in order to subclass
 * hooks, sending a heartbeat as it goes. The call order is PrepareExtractionAsync once, then
 * ExtractSingleTableAsync for each table, then AfterExtractionTaskAsync. The ExtractionJobDto is
 * the shared state: each heartbeat carries its current Status, StatusMessage and FailureReason. A
 * table whose result reports failure stops the loop and leaves the job Failed. An exception marks
 * the job Failed, sends a heartbeat and is rethrown, which skips AfterExtractionTaskAsync.
 */
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using OnpremDataExtractor.Dto;
using OnpremDataExtractor.ProcessMining;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor;

public abstract class ExtractionService : IExtractionService
{
    /// <summary>
    /// Every heartbeat unwraps Connection.Id with .Value, so a connection without an Id fails at
    /// the first heartbeat.
    /// </summary>
    public required Connection Connection { get; init; }

    public required IAgentConnectionClient AgentConnectionClient { get; init; }

    public required ILogger Logger { get; init; }

    public abstract Task<bool> RegisterOrUpdateConnectionAsync();

    public abstract Task<ConnectionTablesDto> GetTableMetadataAsync();

    /// <summary>
    /// Process to extract data from an On-Premise integration source and push the data to a cloud-data-lake
    /// </summary>
    /// <param name="extraction">The details of the extraction, including the tables to extract</param>
    /// <param name="azureBlobUri">
    /// An Azure BYOS consumer-level Blob URI with Write permissions to push the data to.
    /// It is not a database cache. Data is not sent to a DB.
    /// </param>
    public async Task<ExtractionStatus> RunExtractionsAsync(
        ExtractionJobDto extraction,
        Uri azureBlobUri)
    {
        Logger.LogInformation($"Processing extraction for connection {Connection.Id}");

        ExtractionStatus status;
        try
        {
            // Exceptions from preparation, a table hook or a heartbeat land in the catch below. A
            // table that fails through its result does not throw, so it returns Failed here
            // normally.
            status = await RunTableExtractionsAsync(extraction, azureBlobUri);

            Logger.LogInformation($"Extraction completed for connection {Connection.Id}");
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, $"Extraction failed for connection {Connection.Id}");

            extraction.Status = ExtractionStatus.Failed;
            extraction.FailureReason = ex.Message;
            extraction.StatusMessage = $"Failed to run extraction {extraction.Id}";

            // The connection is still reported as Connected; the failure travels only in the
            // extraction's own fields.
            await AgentConnectionClient.SendHeartbeatAsync(Connection.Id!.Value, ConnectionStatus.Connected, string.Empty,
                extraction);

            throw;
        }

        // This runs whether the tables ended Succeeded or Failed, and it is given a token that
        // never cancels.
        await AfterExtractionTaskAsync(CancellationToken.None);

        return status;
    }

    private async Task<ExtractionStatus> RunTableExtractionsAsync(
        ExtractionJobDto extraction,
        Uri azureBlobUri)
    {
        // Without ExtractionParameters both lists are empty, so no table runs and the job still
        // ends Succeeded.
        var extractionParameterTables = extraction.ExtractionParameters?.RequiredTables.Values ??
                                        new List<ExtractionTable>();
        var additionalTables = extraction.ExtractionParameters?.AdditionalTables.Values ??
                               new List<ExtractionTable>();
        // With no settings the dictionary is empty, so IsTableIncluded lets every table through.
        var immutableSettings = extraction.ExtractionParameters?.SourceSettings.AsReadOnly() ??
                                new ReadOnlyDictionary<string, bool>(new Dictionary<string, bool>());
        // Required tables come before additional ones, and a table listed in both runs twice. The
        // query is deferred, so it is evaluated again for the status message and again for the
        // loop.
        var tables = extractionParameterTables.Concat(additionalTables)
            .Where(t => IsTableIncluded(t, immutableSettings));

        // A missing bound becomes the widest DateTime value; with no start date, for example, the
        // hook receives DateTime.MinValue.
        var extractionStartTime = extraction?.ExtractionParameters?.ExtractedDataStartDate ?? DateTime.MinValue;
        var extractionEndTime = extraction?.ExtractionParameters?.ExtractedDataEndDate ?? DateTime.MaxValue;
        // One UTC timestamp is shared by every table in this run.
        var extractionTimestamp = DateTime.UtcNow;

        extraction.Status = ExtractionStatus.Running;
        extraction.StatusMessage = $"Starting extraction for tables: {string.Join(", ", tables.Select(t => t.SourceName))}";
        await AgentConnectionClient.SendHeartbeatAsync(Connection.Id!.Value, ConnectionStatus.Connected, string.Empty,
            extraction);

        // Preparation comes after the Running heartbeat and before any table is extracted.
        await PrepareExtractionAsync(extraction, azureBlobUri);

        foreach (var table in tables)
        {
            extraction.StatusMessage = $"Starting to extract {table.SourceName}";
            await AgentConnectionClient.SendHeartbeatAsync(Connection.Id!.Value, ConnectionStatus.Connected, string.Empty,
                extraction);

            var result = await ExtractSingleTableAsync(
                extraction,
                table,
                extractionTimestamp,
                azureBlobUri,
                extractionStartTime,
                extractionEndTime);

            // On failure the loop breaks, so later tables are not attempted and the Failed status
            // remains in place.
            if (!result.IsSuccess)
            {
                extraction.StatusMessage = $"Failed to extract {table.SourceName}";
                extraction.FailureReason = result.ErrorMessage;
                extraction.Status = ExtractionStatus.Failed;
                Logger.LogError($"Failed to extract table {table.SourceName}: {result.ErrorMessage}");
                break; // Stop processing further tables on failure
            }

            // A null RowCount gives the message without a row count.
            extraction.StatusMessage = result.RowCount.HasValue
                ? $"Finished extracting {table.SourceName}, uploaded {result.RowCount.Value} rows"
                : $"Finished extracting {table.SourceName}";
            await AgentConnectionClient.SendHeartbeatAsync(Connection.Id!.Value, ConnectionStatus.Connected, string.Empty,
                extraction);
        }

        // Only Running is promoted to Succeeded, so a Failed status set inside the loop is kept.
        if (extraction.Status == ExtractionStatus.Running) 
            extraction.Status = ExtractionStatus.Succeeded;

        await AgentConnectionClient.SendHeartbeatAsync(Connection.Id!.Value, ConnectionStatus.Connected, string.Empty,
            extraction);

        return extraction.Status;
    }

    protected abstract Task PrepareExtractionAsync(ExtractionJobDto extraction, Uri azureBlobUri);

    protected abstract Task AfterExtractionTaskAsync(CancellationToken cancellationToken);

    protected abstract Task<TableExtractionResult> ExtractSingleTableAsync(
        ExtractionJobDto extraction,
        ExtractionTable table,
        DateTime extractionTimestamp,
        Uri azureBlobUri,
        DateTime startTime,
        DateTime endTime);

    /// <summary>
    /// Settings are keyed by SourceName. An absent key includes the table, and a present key
    /// decides it; with {"X": false}, table X is skipped and all the others run.
    /// </summary>
    private static bool IsTableIncluded(ExtractionTable table, ReadOnlyDictionary<string, bool> sourceSettings)
    {
        if (!sourceSettings.ContainsKey(table.SourceName))
            return true; // default to true

        return sourceSettings[table.SourceName];
    }
}
