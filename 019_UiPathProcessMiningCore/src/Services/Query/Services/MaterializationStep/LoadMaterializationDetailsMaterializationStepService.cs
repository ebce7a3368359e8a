/*
 * Reads previously stored materialization details from the warehouse and returns them, falling
 * back to the details already in the context when none are stored. The stored JSON is selected
 * from the Metadata_MaterializationDetails table, and the first row found is deserialized into a
 * MaterializationDetailsDto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Snowflake.Data.Client;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class LoadMaterializationDetailsMaterializationStepService(IQueryExecutor queryExecutor, IMessageReportingService messages) : IMaterializationStepService
{
    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        messages.Report(UserInformation.LoadingMaterializationDetails,
                new Dictionary<string, string> { { "TableName", "Metadata_MaterializationDetails" } });

        string json;

        try
        {
            // Only rows whose Mode equals 2 are read; if several match, FirstOrDefault keeps
            // whichever the warehouse returns first, since no ordering is applied.
            json = (await queryExecutor.QueryWarehouseAsync<string>(new SelectClause(
                    distinct: null,
                    columns:
                    [
                        new ColumnExpression(new ColumnReference("Metadata_MaterializationDetails.Json"), Alias: null)
                    ],
                    from: new From(new TableName("Metadata_MaterializationDetails")),
                    where: new Where(new BooleanOperatorEqual(new ColumnReference("Metadata_MaterializationDetails.Mode"), new ConstantInteger(2L))),
                    groupBy: null,
                    with: null,
                    orderBy: null,
                    limit: null
                ),
                cancellationToken)).FirstOrDefault();

            if (json is null)
                return context.QmDetailsDto; // No old details, return the new ones.
        }
        catch (SqlException exception) when (exception.Number is 208)
        {
            // SQL Server error 208 means the table does not exist yet, so there is nothing to
            // load.
            return context.QmDetailsDto; // No old details, return the new ones.
        }
        catch (SnowflakeDbException exception) when (exception.SqlState is "42S02")
        {
            // SQLSTATE 42S02 is the Snowflake counterpart, meaning the table was not found.
            return context.QmDetailsDto; // No old details, return the new ones.
        }

        // A stored JSON null deserializes to null and is raised as a failure rather than returned.
        return JsonConvert.DeserializeObject<MaterializationDetailsDto>(json)
                    ?? throw new InvalidOperationException("Failed to deserialize materialization details");
    }
}
