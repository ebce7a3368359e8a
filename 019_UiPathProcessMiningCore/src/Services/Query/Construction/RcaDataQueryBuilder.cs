/*
 * Builds the query for a root-cause breakdown: for each group-by combination, it counts the
 * distinct values of the request's argument over all filtered rows and over a narrower selected
 * set, and relates the two counts. Two filtered base subqueries, one per set, each feed a grouped
 * distinct-count aggregate. The aggregates are joined on the group-by fields, a missing selected
 * count becomes zero, and the selected count is divided by the total. The result query then
 * exposes the group-by fields and the requested metric fields. A separate class holds integer
 * constants for primary-key columns.
 */
using System;
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.Query;
using FieldReference = UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource.FieldReference;


namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public class RcaDataQueryBuilder : IDataQueryBuilder
{
    /// <summary>
    /// Each metric column is aliased with this name, so the result query can find it by the same
    /// prefixed name.
    /// </summary>
    public static string GetMetricFieldName(RcaMetrics metric) => Metric.IdPrefix + RcaDataRequest.GetMetricName(metric);

    public Ast.SelectClause Build(AppModel appModel, int? limit, IList<QueryService.PaginationInfo>? paginationInfo, DataRequestBase request)
    {
        // The cast throws if a different request type is passed in.
        var rcaRequest = (RcaDataRequest)request;
        var total = new SubQuery("FilterSubQuery", DataQueryBuilderUtils.GenerateBaseSubQueryWithFilters(appModel, rcaRequest, false, false), new Ast.SelectClause());

        // A copy of the request whose filter list is the request's own filters followed by the
        // selected set's filters; every other property is unchanged.
        var rcaRequestForSelectedSet = (RcaDataRequest)request with
                                       {
                                           Filters = new FilterSpec
                                                     {
                                                         Filters = [
                                                                        ..request.Filters.Filters, ..rcaRequest.SelectedSet.Filters
                                                                    ]
                                                     }
                                       };
        var selected = new SubQuery("FilterSubQuery", DataQueryBuilderUtils.GenerateBaseSubQueryWithFilters(appModel, rcaRequestForSelectedSet, false, false), new Ast.SelectClause());
        // Both subqueries are built from the same app model, so their group-by fields line up for
        // the join.
        ISubQuery result = GenerateRcaAggregatesWithJoin(rcaRequest, total, selected);

        var resultQuery = DataQueryBuilderUtils.BuildResultQuery(result, request, limit, null, rcaRequest.GroupBy);

        // Group-by fields must be made available on the result query, or they are not part of the
        // final select.
        foreach (var field in rcaRequest.GroupBy)
        {
            resultQuery.MakeAvailable(field);
        }

        foreach (var (name, metric) in rcaRequest.Metrics)
        {
            // Every metric expression must be a field reference with a non-null field id; any
            // other expression type throws here. The id becomes the field name, so it has to match
            // one of the aliases built from GetMetricFieldName.
            resultQuery.MakeAvailable(new EphemeralField(((metric.Expression as FieldReference)!).Field.Id!.Value, metric.Expression.DataKind));
        }

        return resultQuery.BuildSelectClause();
    }

    /// <summary>
    ///  Generates distinct-count aggregates per group for the total and the selected set,
    ///  joins them on the group-by fields and computes the selected share as a percentage.
    /// </summary>
    private static ISubQuery GenerateRcaAggregatesWithJoin(
        RcaDataRequest request,
        SubQuery filtered,
        ISubQuery selectedSet)
    {
        // This field carries the Total metric name and receives the distinct count over all
        // filtered rows.
        var selectedMetric = new EphemeralField(GetMetricFieldName(RcaMetrics.Total), DataKind.Numeric);
        // The selected count can be null for a group that has rows in the total but none in the
        // selected set.
        var selectedNullOnMissing = new EphemeralField("SelectedOrNull", DataKind.Numeric);
        var total = GenerateGroupByAggregate(request, filtered, request.GroupBy, "aggregate:total", selectedMetric);
        var selected = GenerateGroupByAggregate(request, selectedSet, request.GroupBy, "aggregate:selected", selectedNullOnMissing);
        
        // The join uses the group-by fields as its keys and adds no other fields.
        var totalSelected = new JoinSubQuery("join:aggregates", [total, selected],  Array.Empty<IField>(), request.GroupBy);

        // Coalescing turns a missing selected count into 0. For example, a group with 10 distinct
        // values in total and none selected yields Selected 0 and Total 10.
        var selectedWithValue = new SubQuery("aggregates:selectedWithValue",
             totalSelected,
             new Ast.SelectClause(
                 columns:
                 [
                     new Ast.ColumnExpression(
                                                    new Ast.Coalesce([totalSelected.MakeAvailable(selectedNullOnMissing),   new Ast.ConstantInteger(0)]),
                                                    new Ast.ColumnAlias(GetMetricFieldName(RcaMetrics.Selected))
                                                   ),
                     new Ast.ColumnExpression(
                                                    totalSelected.MakeAvailable(selectedMetric),
                                                    new Ast.ColumnAlias(GetMetricFieldName(RcaMetrics.Total))
                                                   )
                 ]
             )
         );

        // The Percentage column is the selected count divided by the total count. For example,
        // Selected 3 and Total 12 give 3 divided by 12.
        var percentage = new SubQuery("aggregates:percentage",
             selectedWithValue,
             new Ast.SelectClause(
                 columns:
                 [
                     new Ast.ColumnExpression(
                                                    DataQueryBuilderUtils.SafeDivide(
                                                     selectedWithValue.MakeAvailable(new EphemeralField(GetMetricFieldName(RcaMetrics.Selected), DataKind.Numeric)), 
                                                     selectedWithValue.MakeAvailable(new EphemeralField(GetMetricFieldName(RcaMetrics.Total), DataKind.Numeric))), 
                                                    new Ast.ColumnAlias(GetMetricFieldName(RcaMetrics.Percentage))
                                                   )
                 ]
             )
         );
        return percentage;
    }

    /// <summary>
    /// Groups the input by the given fields and attaches the distinct count of the request's
    /// argument under the given metric field.
    /// </summary>
    private static ISubQuery GenerateGroupByAggregate(RcaDataRequest request, ISubQuery inputs, IEnumerable<IField> groupByFields, string subQueryPrefix, EphemeralField metricField)
    {
        var groups = new List<IExpression>();
        foreach (var field in groupByFields)
        {
            var expression = inputs.MakeAvailable(field);
            groups.Add(expression);
        }
        
        // With no group-by fields there is no GROUP BY, so the whole input collapses into a single
        // aggregate row.
        var subQuery = new SubQuery(subQueryPrefix,
                                    inputs,
                                    new Ast.SelectClause(
                                                               groupBy:
                                                               groups.Count > 0
                                                                   ? new Ast.GroupBy(
                                                                                           groups,
                                                                                           null
                                                                                          )
                                                                   : null
                                                              )
                                   );
        var variantField = inputs.MakeAvailable(request.Argument);
        // Count-distinct counts repeated values once. For example, argument values A, A, B give 2.
        subQuery.MakeAvailable(metricField, new Ast.CountDistinct(variantField));
        return subQuery;
    }
}

/// <summary>
/// Integer constants for primary-key columns: one stands for the row of an outer join, and one can
/// be compared with the non-null keys.
/// </summary>
public class SpecialPrimaryKeyValues
{
    // Used as the row value in case of an outer join - this is a valid primary key value that none of the tables use.
    public static readonly int UnusedRowValue = -1;
    /// <summary>
    /// The -1 row value wrapped as a constant expression for use in queries.
    /// </summary>
    public static readonly Ast.ConstantInteger DummyNullRow = new(UnusedRowValue);
    
    // Sometimes, we want to use a value that is not used in the tables, but that is comparable to every other value
    // (because the existing rows in a primary key column are nonnull).  This value is used for that purpose.
    public static readonly Ast.ConstantInteger NullValueCompareableReplacement = new Ast.ConstantInteger(-2);
}
