/*
 * Reads JSON documents stored by metadata type in the process metadata warehouse table and
 * deserializes them into layout and process-model DTOs. GetJsonFromProcessMetadataTable builds a
 * one-column select filtered by type and returns the single matching DATA value, or null when no
 * row exists or the database call fails. Both public methods turn null into a not-found
 * "unavailable" error, and unparsable or null JSON into a separate "corrupted" error.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Data.Common;
using UiPath.ProcessMining.Contracts.Pmt;
using UiPath.ProcessMining.Contracts.Pmt.Tables;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using MetadataType = UiPath.ProcessMining.Contracts.Pmt.Tables.ProcessMetadata.MetadataType;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Mining;

public class MiningQueryService : IMiningQueryService
{
    private readonly IQueryExecutor queryExecutor;
    private readonly ILogger _logger;

    public MiningQueryService(IQueryExecutor queryExecutor, ILogger<MiningQueryService> logger)
    {
        this.queryExecutor = queryExecutor;
        this._logger = logger;
    }

    private async Task<string?> GetJsonFromProcessMetadataTable(IngestionVersionSet ingestionVersion, MetadataType type, CancellationToken cancellationToken)
    {
        // When the version set includes V6x0 the table name carries the PMT prefix; otherwise the
        // bare name is used.
        var processMetadataTableName = ingestionVersion.IncludesVersion(IngestionVersions.V6x0)
            ? QueryConstants.PmtPrefixed("PMT_PROCESS_META_DATA")
            : "PMT_PROCESS_META_DATA";

        // Equivalent to selecting DATA from the table where TYPE equals the enum's name, sent as a
        // text parameter.
        var query = new SelectClause(
            columns: new[]
            {
                new ColumnExpression(
                    new ColumnReference($"{processMetadataTableName}.DATA")),
            },
            from: new From(new TableName(processMetadataTableName)),
            where: new Where(
                new BooleanOperatorEqual(
                    new ColumnReference($"{processMetadataTableName}.TYPE"),
                    new ParameterValue(type.ToString(), new DataTypeText()))));

        try
        {
            // Taking two rows is enough to tell zero, one and several matches apart without
            // reading every row.
            var results = (await queryExecutor.QueryWarehouseAsync<string>(query, cancellationToken)).Take(2).ToList();

            // Several rows throw InvalidOperationException, which the DbException handler below
            // does not catch; no rows give null.
            return results.Count switch
            {
                > 1 => throw new InvalidOperationException($"Multiple {nameof(ProcessMetadata)} records for the same app"),
                < 1 => null,
                _ => Enumerable.Single(results),
            };
        }
        catch (DbException ex)
        {
            // Database failures are logged and returned as missing data, so callers answer with
            // their "unavailable" not-found error.
            _logger.ProcessMetadataRecordCannotBeRetrieved(ex, type, processMetadataTableName);

            return null;
        }
    }

    public async Task<GlobalLayoutDto> GetGlobalLayoutAsync(IngestionVersionSet ingestionVersion, MetadataType type, CancellationToken cancellationToken)
    {
        var json = await GetJsonFromProcessMetadataTable(ingestionVersion, type, cancellationToken);
        if (json is null)
            throw new NotFoundException(ErrorMessageKeys.GraphLayoutUnavailable);

        try
        {
            // JSON that deserializes to null is turned into a JsonReaderException, so it takes the
            // same "corrupted" path as unparsable text.
            return JsonConvert.DeserializeObject<GlobalLayoutDto>(json)
                   ?? throw new JsonReaderException("null");
        }
        catch (JsonReaderException ex)
        {
            _logger.BadGlobalLayout(ex, type);

            // The caller gets a not-found error keyed as corrupted, distinct from the
            // "unavailable" case above.
            throw new NotFoundException(ErrorMessageKeys.GraphLayoutCorrupted);
        }
    }

    public async Task<ProcessModelDto> GetProcessModelAsync(IngestionVersionSet ingestionVersion, CancellationToken cancellationToken)
    {
        // The process model is read with the fixed PROCESS_MODEL type, while the layout call lets
        // the caller choose the type.
        const MetadataType type = MetadataType.PROCESS_MODEL;

        var json = await GetJsonFromProcessMetadataTable(ingestionVersion, type, cancellationToken);
        if (json is null)
            throw new NotFoundException(ErrorMessageKeys.ProcessModelUnavailable);

        try
        {
            return JsonConvert.DeserializeObject<ProcessModelDto>(json)
                   ?? throw new JsonReaderException("null");
        }
        catch (JsonReaderException ex)
        {
            _logger.BadGlobalLayout(ex, type);

            throw new NotFoundException(ErrorMessageKeys.ProcessModelCorrupted);
        }
    }
}
