/*
 * Holds the serialized form of a sum aggregate. ToModel turns it into a SumAggregate by resolving
 * the argument and each filter through the given resolver. The other members keep record printing,
 * equality and copying specific to this type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using UiPath.ProcessMining.Core.Filters;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

[SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
public record SumAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.Sum;

    /// <summary>
    /// Select is deferred, so each filter is resolved when the sequence is enumerated, not during
    /// this call.
    /// </summary>
    public override SumAggregate ToModel(IAppObjectResolver resolver)
        => new(
            Id,
            Argument.ToModel(resolver),
            Filters?.Select(f => f.ToModel(resolver)));

    /// <summary>
    /// Prints as SumAggregateDto { members }, with the members written by the base record's
    /// PrintMembers.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(nameof(SumAggregateDto));
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder) => base.PrintMembers(builder);

    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// Restricts equality to instances that are exactly SumAggregateDto.
    /// </summary>
    protected override Type EqualityContract => typeof(SumAggregateDto);

    public virtual bool Equals(SumAggregateDto other) => ReferenceEquals(this, other) || base.Equals(other);

    /// <summary>
    /// Copy constructor used by with-expressions.
    /// </summary>
    protected SumAggregateDto(SumAggregateDto original) : base(original)
    {
    }

    /// <summary>
    /// Declaring the copy constructor removes the implicit parameterless one, so this constructor
    /// is needed for new SumAggregateDto().
    /// </summary>
    public SumAggregateDto()
    {
    }
}
