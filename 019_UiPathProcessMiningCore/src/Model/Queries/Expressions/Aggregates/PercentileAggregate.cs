/*
 * Models a percentile aggregate that carries a percentile rank expression alongside the argument
 * and filters held by the base aggregate. A field can be given instead of an expression, and it is
 * then wrapped in a FieldReference node. CreateAggregateOfType builds the same kind of aggregate
 * with a new argument and filters, keeping Id and rank. Equality, hashing and printing defer to
 * the base record, and the type itself serves as the equality contract.
 */
using System.Text;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record PercentileAggregate : PercentileAggregateBase
{
    public PercentileAggregate(
        ExpressionNodeId? id,
        ExpressionNode expression,
        IExpression percentileRank,
        IEnumerable<Filter> filters) : base(id, expression, AggregationFunction.Percentile, percentileRank, filters)
        => PercentileRank = percentileRank;

    public PercentileAggregate(ExpressionNodeId? id,
        IField field,
        IExpression percentileRank,
        IEnumerable<Filter> filters) : this(id, new FieldReference(ExpressionNodeId.New("virtual_percentile_aggregate_argument"), field), percentileRank, filters)
    {
    }

    /// <summary>
    /// Reuses this aggregate's Id and PercentileRank, so only the argument and the filters differ
    /// in the result.
    /// </summary>
    public override Aggregate CreateAggregateOfType(ExpressionNode expression, IEnumerable<Filter> filters) => new PercentileAggregate(Id, expression, PercentileRank, filters);

    /// <summary>
    /// Callers must allow for a null result from this aggregate.
    /// </summary>
    public override bool MayReturnNull() => true;

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("PercentileAggregate");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder) => base.PrintMembers(builder);

    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// Two aggregates are equal only when both are exactly PercentileAggregate, even if another
    /// subtype has the same members.
    /// </summary>
    protected override Type EqualityContract => typeof(PercentileAggregate);

    public virtual bool Equals(PercentileAggregate other) => ReferenceEquals(this, other) || base.Equals(other);

    /// <summary>
    /// Copy constructor used by with-expressions.
    /// </summary>
    protected PercentileAggregate(PercentileAggregate original) : base(original)
    {
    }


}
