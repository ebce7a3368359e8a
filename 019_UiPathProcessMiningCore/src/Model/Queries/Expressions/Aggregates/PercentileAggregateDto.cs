/*
 * Holds the serialized form of a percentile aggregate and turns it into a PercentileAggregate. The
 * argument and filters are resolved through the given resolver, and the rank DTO becomes an
 * expression.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record PercentileAggregateDto : AggregateDto
{
    [Newtonsoft.Json.JsonRequired]
    public virtual PercentileRankArgumentDto PercentileRank { get; init; } = new AggregateArgumentConstantDto { PercentileRank = 0 };

    public override AggregationFunction Aggregation => AggregationFunction.Percentile;

    public override PercentileAggregate ToModel(IAppObjectResolver resolver)
    {
        // When Filters is null, null is passed on as the filter sequence.
        return new PercentileAggregate(Id, Argument.ToModel(resolver), PercentileRank!.ToModel(), Filters?.Select(f => f.ToModel(resolver)));
    }
}
