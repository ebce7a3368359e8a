/*
 * Maps the serialized form of an Any aggregate to its model: ToModel resolves the argument and
 * each filter with the same resolver, and a null filter list stays null.
 */
using System.Collections.Immutable;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record AnyAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.Any;

    public override AnyAggregate ToModel(IAppObjectResolver resolver) => new(
        Id, Argument.ToModel(resolver), Filters?.Select(f => f.ToModel(resolver)));
}
