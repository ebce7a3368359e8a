/*
 * Wraps an expression node as a metric and checks it against a table. FromDto resolves a
 * MetricDto's expression through the app's resolver. Validate wraps the expression in an
 * aggregate-by node over the group-by fields, then validates that whole tree in row-based scope,
 * with the RBAC filter and table graph supplied.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Computational;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record Metric(ExpressionNode Expression)
{
    public static readonly string IdPrefix = QueryConstants.ReservedName("Metric:");

    public static Metric FromDto(MetricDto dto, AppModel app)
    {
        var expr = dto.Expression.ToModel(app.Resolver);
        return new Metric(expr);
    }

    public IEnumerable<(ExpressionNode Node, MessageDetails Message)> Validate(
        Table table,
        IEnumerable<IField> groupBys,
        TableGraph tableGraph,
        CombineOrFilter rbacFilter)
    {
        // With no group-bys, DisallowNodeCombinations is added to the aggregation, numeric and
        // scalar rules. With one or more group-bys, the middle term adds None, so only those three
        // rules apply.
        var measure = new ValidationContext(ExpressionScope.RowBased)
        {
            Table = table,
            CalculatedField = null,
            TableGraph = tableGraph,
            DisallowedFields = new HashSet<IField>(),
            ValidationOptions = ExpressionValidationOptions.EnforceAggregation |
                                ExpressionValidationOptions.EnforceNumericOperations |
                                (groupBys.Any()
                                    ? ExpressionValidationOptions.None
                                    : ExpressionValidationOptions.DisallowNodeCombinations) |
                                ExpressionValidationOptions.EnforceScalarResult,
            RbacFilter = rbacFilter
        };

        // The synthetic wrapper nodes get fresh ids only when the metric's own expression has an
        // id; otherwise their ids stay null.
        var fields = groupBys.Select(field => new FieldReference(Expression.Id is null ? null : ExpressionNodeId.New(), field));
        var agg = new FunctionAggregateBy(Expression.Id is null ? null : ExpressionNodeId.New(), fields, Expression);
        return ExpressionValidation.ValidateTree(agg, measure);
    }
}
