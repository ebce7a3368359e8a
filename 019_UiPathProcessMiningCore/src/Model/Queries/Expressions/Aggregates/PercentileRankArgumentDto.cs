/*
 * Describes the rank of a percentile aggregate as polymorphic JSON. During Newtonsoft
 * deserialization the Kind value selects the concrete subclass, and each subclass turns itself
 * into a model expression.
 */
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using JsonSubTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

[SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
[JsonConverter(typeof(JsonSubtypes), nameof(Kind))]
[JsonSubtypes.KnownSubType(typeof(AggregateArgumentConstantDto), PercentileRankArgumentKind.Constant)]
public abstract class PercentileRankArgumentDto
{
    [JsonConverter(typeof(StringEnumConverter))]
    [JsonRequired]
    public required PercentileRankArgumentKind Kind { get; init; }

    public abstract IExpression ToModel();
}


[SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
public class AggregateArgumentConstantDto : PercentileRankArgumentDto
{
    [SetsRequiredMembers]
    public AggregateArgumentConstantDto() => Kind = PercentileRankArgumentKind.Constant;

    [JsonRequired]
    [Range(0, 1, ErrorMessage = "PercentileRank must be a value between 0 and 1")]
    public required double PercentileRank { get; init; }

    /// <summary>
    /// Wraps the rank in a constant double expression.
    /// </summary>
    public override IExpression ToModel() => new ConstantDouble(PercentileRank);
}
