/*
 * Builds query parts for field aggregation. One part turns calculated fields into per-table
 * sub-queries and hands back each field's expression with its table's CTE. The other part makes a
 * one-row select of a column name, an existence flag and optional min/max values, aggregating only
 * when the data type allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public static class FieldAggregationUtils
{
    /// <summary>
    /// Creates sub queries for Calculated Fields, makes them available and returns those fields as tuple with
    /// (Expression, TableSource) with TableSource being the CTE of the sub query.
    /// </summary>
    /// <param name="application">The current application for context.</param>
    /// <param name="fields">The list of fields that need calculation.</param>
    /// <returns>The available expressions for the calculated fields and CTEs containing all sources needed.</returns>
    public static Dictionary<CalculatedField, (IExpression, ITableSource)> GetCalculatedFieldSourceSubQueries(
        AppModel application,
        List<CalculatedField> fields)
    {
        // Fields are grouped by table, so each table gets one base sub-query whose requested
        // columns are the ids of all of that table's fields.
        var subQueries = fields.GroupBy(field => field.Table)
            .ToDictionary(
                group => group.Key,
                group => DataQueryBuilderUtils.GenerateBaseSubQueryWithFilters(
                    application,
                    Model.Queries.DetailsDataRequest.FromDto(new Model.Queries.DetailsDataRequestDto
                    {
                        Columns = group.Select(field => field.Id).ToList()
                    }, application),
                    false,
                    false));

        // Every field is made available on its table's sub-query before any sub-query is built in
        // the next step. A field appearing twice in the list makes ToDictionary throw, and an
        // empty list yields an empty result.
        var references = fields.ToDictionary(field => field, field => subQueries[field.Table].MakeAvailable(field));

        var ctes = subQueries.ToDictionary(kv => kv.Key, kv => kv.Value.Build());

        // Fields from the same table share one built CTE as their table source.
        return fields.ToDictionary(field => field, field => (references[field], ctes[field.Table]));
    }

    public static SelectClause GetMinMaxExistsSelectClause(
        IExpression id,
        IExpression valueExpression,
        IExpression existsExpression,
        ITableSource table,
        ColumnDataType dataType,
        bool exists)
    {
        // Min and max are used only when the field exists and its type is supported. For example,
        // a Text field with exists true still gets NULL constants for MinValue and MaxValue.
        var minMaxSupported = exists && IsMinMaxSupported(dataType);
        var selectClauseColumns = new IColumn[]
        {
            new ColumnExpression(id, new ColumnAlias("ColumnName")),
            new ColumnExpression(new Cast(existsExpression, new DataTypeBoolean()), new ColumnAlias("Exists")),
            new ColumnExpression(
                GetAggregateColumn(valueExpression, minMaxSupported ? AggregationFunction.Min : null),
                new ColumnAlias("MinValue")),
            new ColumnExpression(
                GetAggregateColumn(valueExpression, minMaxSupported ? AggregationFunction.Max : null),
                new ColumnAlias("MaxValue")),
        };

        // The FROM is dropped only when no min/max is computed and the existence expression is a
        // ConstantInteger.
        return new SelectClause(
            null,
            selectClauseColumns,
            minMaxSupported || existsExpression is not ConstantInteger ? new From(table) : null,
            null,
            null,
            null,
            null,
            null);
    }

    /// <summary>
    /// A type not listed here has no matching arm, so the switch expression throws. LegacyIngestion
    /// is rejected explicitly.
    /// </summary>
    private static bool IsMinMaxSupported(ColumnDataType type) =>
        type switch
        {
            ColumnDataType.Unknown => false,
            ColumnDataType.Text => false,
            ColumnDataType.Number => true,
            ColumnDataType.Float => true,
            ColumnDataType.Boolean => false,
            ColumnDataType.Date => true,
            ColumnDataType.TimestampNtz => true,
            ColumnDataType.LegacyIngestion => throw new ArgumentException(
                "this value cannot appear in this context",
                nameof(type)),
        };

    /// <summary>
    /// Min and Max are cast to variant, so number, float, date and timestamp results all land in
    /// one column type. The caller above passes only Min, Max or null, so the BadRequestException
    /// arm is not reached from there.
    /// </summary>
    private static IExpression GetAggregateColumn(
        IExpression expression,
        AggregationFunction? function) =>
        function switch
        {
            null => new ConstantNull(),
            AggregationFunction.Min => new Cast(new Min(expression), new DataTypeVariant()),
            AggregationFunction.Max => new Cast(new Max(expression), new DataTypeVariant()),
            _ => throw new BadRequestException(
                ErrorMessageKeys.UnknownAggregation,
                new Dictionary<string, string> { { "aggregation", function.Value.GetEnumMemberValue() } })
        };
}
