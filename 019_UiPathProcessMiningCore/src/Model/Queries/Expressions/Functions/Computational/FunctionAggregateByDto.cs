/*
 * Describes an aggregate-by function in serialized form and converts it to the model. JSON input
 * must carry both the groupings and the aggregated expression, and ToModel converts each child
 * with the same resolver and keeps the node Id.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Computational;

public sealed record FunctionAggregateByDto : FunctionDto
{
    public override FunctionType Function => FunctionType.AggregateBy;

    [JsonRequired]
    public required IReadOnlyCollection<ExpressionNodeDto> Groupings { get; init; }

    [JsonRequired]
    public required ExpressionNodeDto Expression { get; init; }

    /// <summary>
    /// A field used by several groupings or by the expression appears once in the set.
    /// </summary>
    public override HashSet<FieldId> UsedFields => Groupings.SelectMany(x => x.UsedFields).Concat(Expression.UsedFields).ToHashSet();

    public override FunctionAggregateBy ToModel(IAppObjectResolver resolver)
        => new(Id, Groupings.Select(x => x.ToModel(resolver)), Expression.ToModel(resolver));
}
