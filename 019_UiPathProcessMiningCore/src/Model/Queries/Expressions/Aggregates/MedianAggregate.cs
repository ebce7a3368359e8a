/*
 * Models the median as a percentile aggregate fixed at rank 0.5, along with its serialized form.
 * Validation and query translation are not overridden here and come from PercentileAggregateBase.
 */
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using DataKind = UiPath.ProcessMining.Core.Apps.DataKind;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record MedianAggregate : PercentileAggregateBase
{
    /// <summary>
    /// The rank is built from a constant argument DTO, so every median is the 50th percentile, e.g.
    /// 3 for the values 1, 3 and 8.
    /// </summary>
    public MedianAggregate(
        ExpressionNodeId?         id,
        ExpressionNode       expression,
        IEnumerable<Filter>? filters
    ) :
        base(
            id, 
            expression, 
            AggregationFunction.Median,
            new AggregateArgumentConstantDto{PercentileRank = .5}.ToModel(),
            filters
        ) { }
    
    public MedianAggregate(
        ExpressionNodeId?         id,
        IField       field,
        IEnumerable<Filter>? filters
    ) : this(
        id,
        new FieldReference(ExpressionNodeId.New("virtual_median_aggregate_argument"), field),
        filters
    ) { }

    /// <summary>
    /// Rebuilds with the same Id; the constructor re-creates the 0.5 rank rather than copying it.
    /// </summary>
    public override Aggregate CreateAggregateOfType(ExpressionNode expression, IEnumerable<Filter>? filters) 
    {
        return new MedianAggregate(
                        Id, 
                        expression,
                        filters
                      );
    }

    /// <summary>
    /// The result can be null when no rows, or only nulls, reach the aggregate.
    /// </summary>
    public override bool MayReturnNull() => true;
}

public record MedianAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.Median;
    
    public override MedianAggregate ToModel(IAppObjectResolver resolver) =>
        new MedianAggregate(Id, Argument.ToModel(resolver), Filters?.Select(f => f.ToModel(resolver)));
}
