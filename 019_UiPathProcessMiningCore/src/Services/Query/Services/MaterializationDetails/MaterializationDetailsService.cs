/*
 * Reads materialization metadata that the warehouse stores as JSON and deserializes it into DTOs,
 * running every query through QueryExecutor. GetMaterializationDetails first lists the columns of
 * the details table to decide whether to filter by Mode, then selects the Json column and expects
 * exactly one row. GetPmtIngestionVersion builds a table name from the process id and reads the
 * DATA value from rows whose TYPE is a fixed tag.
 */
using System.Linq;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Warehouse;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

public record MaterializationDetailsService(
    IQueryExecutor QueryExecutor,
    IWarehouseExecutionService WarehouseExecutionService
) : IMaterializationDetailsService
{
    public async Task<MaterializationDetailsDto> GetMaterializationDetails(CancellationToken cancellationToken)
    {
        var describeColumnsQuery = new DescribeColumns([new TableName("Metadata_MaterializationDetails")]);

        // The column list is only used to build the optional filter below.
        var columns = await QueryExecutor.QueryWarehouseAsync<DescribeColumns.ColumnInfo>(
            describeColumnsQuery,
            cancellationToken
        );

        // The Mode column was added later, so older warehouses don't have it. Filter by Mode=1 only
        // when the column exists so we still read the (single) row there.
        var hasModeColumn = columns.Any(c => c.ColumnName.Value == "Mode");

        Where? whereClause = hasModeColumn
            ? new Where(
                new BooleanOperatorEqual(
                    new ColumnReference("Metadata_MaterializationDetails.Mode"),
                    new ConstantInteger(1)
                )
            )
            : null;

        var query = new SelectClause(
            null,
            [new ColumnExpression(new ColumnReference("Metadata_MaterializationDetails.Json"))],
            new From(new TableName("Metadata_MaterializationDetails")),
            whereClause,
            null, // GroupBy
            null, // With
            null, // OrderBy
            null // Limit
        );

        var response = await QueryExecutor.QueryWarehouseAsync<string>(query, cancellationToken);
        // Single throws if there are no rows or more than one, so a table with several Mode=1 rows
        // fails here.
        var json = response.Single();

        var result = JsonConvert.DeserializeObject<MaterializationDetailsDto>(json);

        // A JSON literal null deserializes to null, which is raised as a JsonException instead of
        // being returned.
        return result ?? throw new JsonException();
    }

    /// <summary>
    /// Read harmonized ingestion version from PMT_PROCESS_META_DATA (PmtPrefixed metadata table).
    /// Returns null if no rows match.
    /// </summary>
    public async Task<PmtIngestionVersionSet?> GetPmtIngestionVersion(
        ProcessId processId,
        CancellationToken cancellationToken
    )
    {
        // The process id is placed directly before the suffix, and the combined name then goes
        // through PmtPrefixed.
        var tableName = QueryConstants.PmtPrefixed($"{processId}PMT_PROCESS_META_DATA");

        var query = new SelectClause(
            null,
            new IColumn[] { new ColumnExpression(new ColumnReference(tableName + ".DATA")) },
            new From(new TableName(tableName)),
            new Where(
                new BooleanOperatorEqual(
                    new ColumnReference(tableName + ".TYPE"),
                    new ConstantText("PmtIngestionVersion")
                )
            ),
            null, // GroupBy
            null, // With
            null, // OrderBy
            null // Limit
        );

        // The rows are put into a list so they can be checked twice without running the query
        // again.
        var response = (await QueryExecutor.QueryWarehouseAsync<string>(query, cancellationToken)).ToList();
        // Returns null both for no rows and for a first row whose value is null.
        if (response.FirstOrDefault() == null) return null;
        // Single throws if more than one row has this TYPE.
        return JsonConvert.DeserializeObject<PmtIngestionVersionSet>(response.Single());
    }
}
