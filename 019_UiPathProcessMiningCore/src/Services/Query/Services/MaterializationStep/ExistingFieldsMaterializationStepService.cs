/*
 * Checks that the app stays under a field-count limit, then asks the warehouse to describe the
 * columns of every data-model table, with process tables added to the model first. It builds
 * per-table lists of database columns, each with a freshly generated field id. Table names go to
 * the warehouse as fully qualified names and are mapped back to data-model names for field ids and
 * existing fields. Any column that NonNullFields.GetNonNullColumns returns with an invalid
 * identifier is reported, and then the step fails. On success it returns a copy of the
 * materialization details with the extended data model, the existing field names and the database
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.FeatureFlags.Contract;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using static UiPath.ProcessMining.Core.Services.Query.Ast.DescribeColumns;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Parses column names including table names.
/// </summary>
public class ExistingFieldsMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;
    private readonly IMessageReportingService _messages;
    private readonly IFeatureFlagProvider _featureProvider;

    public ExistingFieldsMaterializationStepService(
        IQueryExecutor queryExecutor,
        IMessageReportingService messages,
        IFeatureFlagProvider featureProvider
    )
    {
        _queryExecutor = queryExecutor;
        _messages = messages;
        _featureProvider = featureProvider;
    }

    public async Task<MaterializationDetailsDto> Execute(
        IMaterializationContext context,
        CancellationToken cancellationToken
    )
    {
        // The limit is read from a feature flag on every run.
        var allowedNumberOfAppFields = _featureProvider.Get<int>("AllowedNumberOfAppFields.Number");

        // The limit is exclusive of equality: with a limit of 500, exactly 500 fields pass and 501
        // fields throw.
        if (context.AppModelDto.Data.Tables.SelectMany(t => t.Fields).Count() > allowedNumberOfAppFields)
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.TooManyFields);
        }

        var dataModel = context.QmDetailsDto.DataModel
                        ?? throw new InvalidOperationException("Ingestions always have a data model");
        // Only the data model is kept from the returned tuple.
        dataModel = context.AppModelDto.AddProcessTablesToDataModel(dataModel).Item1;

        var tableFqns = context.QmDetailsDto.GetTableFqns();

        // A table with no fully qualified name entry is described under its own name.
        var fieldInfo = await _queryExecutor.QueryWarehouseAsync<ColumnInfo>(
            new DescribeColumns(dataModel.Tables.Select(
                table => new TableName(tableFqns.TryGetValue(table.Name, out var fqn) ? fqn : table.Name)
            ).ToList()),
            cancellationToken
        );

        // Maps warehouse names back to data-model names. ToDictionary throws if two tables resolve
        // to the same warehouse name.
        var reverseTableMap = dataModel.Tables
            .ToDictionary(t => tableFqns.TryGetValue(t.Name, out var fqn) ? fqn : t.Name, t => t.Name);

        // Throws if the warehouse returns a table name missing from the reverse map, or the same
        // table and column twice.
        var fieldInfoByDbId = fieldInfo.ToDictionary(
            i => new TableAndColumn(reverseTableMap[i.TableName], i.ColumnName) as TableAndColumn,
            i => i
        );

        var fieldIdGenerator = context.FieldIdGenerator;

        // Groups by the warehouse table name. Field ids are generated from the data-model table
        // and column key, and ToList creates them once, right here.
        var dbColumns = fieldInfoByDbId
            .GroupBy(f => f.Value.TableName)
            .ToDictionary(g => g.Key, g => g.Select(f => new DatabaseColumnDto(
                    Column: f.Value.ColumnName,
                    Id: fieldIdGenerator.NewFieldId(f.Key),
                    DataType: ColumnDataTypeParser.Parse(f.Value.DataType)
                )).ToList() as IReadOnlyCollection<DatabaseColumnDto>
            );

        var nonNullColumns = await NonNullFields.GetNonNullColumns(_queryExecutor, dbColumns, cancellationToken);

        // Check for invalid column names
        var invalidColumns = nonNullColumns.Where(c => !((string)c).IsValidColumnIdentifier()).ToArray();

        // Every invalid column is reported before the step fails, so one run lists all of them.
        foreach (var column in invalidColumns)
        {
            _messages.Report(
                UserError.InvalidColumnName,
                new Dictionary<string, string> { { "ColumnName", (string)column } }
            );
        }

        if (invalidColumns.Length > 0)
        {
            throw new QueryMaterializationValidationFailedException("Some columns names are unsupported.");
        }

        // The returned table names are mapped back to data-model names before being turned into
        // strings. ToHashSet drops any duplicates.
        return context.QmDetailsDto with
        {
            DataModel = dataModel,
            ExistingFields = nonNullColumns
                .Select(c => (c with { TableName = reverseTableMap[c.TableName] }).ToString())
                .ToHashSet(),
            DatabaseColumns = dbColumns
        };
    }
}
