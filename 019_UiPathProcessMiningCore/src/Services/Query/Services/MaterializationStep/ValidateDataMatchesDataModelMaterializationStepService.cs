/*
 * Checks, before materialization, that the warehouse tables match the data model, then returns the
 * details with that data model attached. The data model comes from the QM details or, if they have
 * none, is built from the app model. The columns of every non-process table are described in a
 * single warehouse query and checked against the model. Every mismatch is reported as a user error
 * before one exception is thrown, so all problems surface in one run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using static UiPath.ProcessMining.Core.Services.Query.Ast.DescribeColumns;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Extensions;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class ValidateDataMatchesDataModelMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor queryExecutor;
    private readonly IMessageReportingService messages;

    public ValidateDataMatchesDataModelMaterializationStepService(
        IQueryExecutor queryExecutor,
        IMessageReportingService messages)
    {
        this.queryExecutor = queryExecutor;
        this.messages = messages;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var dataModelDto = context.QmDetailsDto.DataModel ?? context.AppModelDto.CreateDataModel();
        // Process tables are left out of both the column query and the checks below.
        var nonVirtualtablesInModel = dataModelDto.Tables.Where(t => t is not DataModelProcessTableDto).ToList();
        var fieldInfo = await queryExecutor.QueryWarehouseAsync<ColumnInfo>(
            new DescribeColumns(
                nonVirtualtablesInModel
                    .Select(t => new TableName(t.Name))
                    .ToList()), 
            cancellationToken);

        bool hasAnyError = false;
        // A non-event table that declares a primary key must have that column in the warehouse.
        // Tables without a declared key are not checked here.
        foreach (var table in nonVirtualtablesInModel.Where(t => t is not DataModelEventDto))
        {
            if (table.PrimaryKey is not null && !fieldInfo.Any(f => f.TableName == table.Name && f.ColumnName == table.PrimaryKey.Value))
            {
                messages.Report(UserError.DataModelPrimaryKeyNotPresentInDatabase,
                    new Dictionary<string, string>() { { "TableName", table.Name }, { "ColumnName", table.PrimaryKey.Value.Value } });
                hasAnyError = true;
            }
        }

        foreach (var table in nonVirtualtablesInModel)
        {
            if (table is DataModelEventDto eventsTable)
            {
                // An events table counts as hierarchical when its parent event id column exists in
                // the warehouse. A hierarchical events table needs a primary key in the model,
                // while a flat one may go without.
                bool isHierarchical = fieldInfo.Any(f => f.TableName == table.Name && f.ColumnName == eventsTable.ParentEventIdColumn);

                if (isHierarchical && table.PrimaryKey == null)
                {
                    messages.Report(UserError.PrimaryKeyIsMissing, new Dictionary<string, string>() { { "TableName", table.Name } });
                    hasAnyError = true;
                }
            }
        }

        if (hasAnyError)
        {
            throw new QueryMaterializationValidationFailedException("Your data model is not compatible with the database tables and columns. please refer to the log for specific errors.");
        }

        // The data model used for the checks is stored in the returned details, so a model built
        // from the app DTO is kept with them.
        return context.QmDetailsDto with
        {
            DataModel = dataModelDto,
        };
    }
}
