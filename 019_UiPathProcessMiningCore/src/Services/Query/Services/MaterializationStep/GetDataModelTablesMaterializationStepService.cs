/*
 * Creates a view for every data model table except process tables; each view selects all columns
 * of the same-named table in the dbt schema. The data model comes from the query details when they
 * carry one. Otherwise it is built from the app model, and either way it is stored in the returned
 * details. A missing source table does not stop the loop: each one is reported, and a single
 * validation exception follows once every table has been tried.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Snowflake.Data.Client;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class GetDataModelTablesMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;

    private readonly IMessageReportingService _messages;

    public GetDataModelTablesMaterializationStepService(IQueryExecutor queryExecutor, IMessageReportingService messages)
    {
        _queryExecutor = queryExecutor;
        _messages = messages;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var dataModelDto = context.QmDetailsDto.DataModel ?? context.AppModelDto.CreateDataModel();
        var qmInputTables = dataModelDto.Tables.Where(t => t is not DataModelProcessTableDto).ToList();

        // Builds SELECT * FROM <dbt schema>.<name>. For a table named Cases, the view Cases reads
        // every column of the dbt schema's Cases table.
        SelectClause SelectStatement(string input) => new(
            null,
            new IColumn[]
            {
                new ColumnStar()
            },
            new From(new SchemaLevelResource(context.DbtSchemaName, new TableName(input).Value))
        );

        // A flag is set instead of throwing at the first failure, so the user gets one message for
        // each missing table.
        var hasAnyError = false;
        foreach (var table in qmInputTables)
        {
            var createView = new CreateOrReplaceViewFromQuery(
                new TableName(table.Name),
                SelectStatement(table.Name),
                ReplaceMode.Replace
            );
            // Only the error code and SQL state that the code maps to a missing table are caught:
            // one for SQL Server and one for Snowflake. Any other database error propagates and
            // ends the step at once.
            try
            {
                await _queryExecutor.ExecuteWarehouseAdminCommandAsync(createView, cancellationToken);
            }
            catch (SqlException ex) when (ex.Number == 208)
            {
                hasAnyError = true;
                _messages.Report(UserError.DataModelTableNotPresentInDatabase, new Dictionary<string, string>
                {
                    { "TableName", table.Name }
                });
            }
            catch (SnowflakeDbException ex) when (ex.SqlState == "42S02")
            {
                hasAnyError = true;
                _messages.Report(UserError.DataModelTableNotPresentInDatabase, new Dictionary<string, string>
                {
                    { "TableName", table.Name }
                });
            }
        }

        if (hasAnyError) throw new QueryMaterializationValidationFailedException("Your data model is not compatible with the database tables and columns. please refer to the log for specific errors.");

        // The record copy changes only DataModel, so later steps reuse the model resolved here.
        return context.QmDetailsDto with
        {
            DataModel = dataModelDto
        };
    }
}
