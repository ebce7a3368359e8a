/*
 * JsonSubtypes reads a metric object with an "Expression" property as ExpressionMetricDto and any
 * other object as LegacyMetricDto, which builds its expression from Aggregation, Argument and
 * Filters. Unknown JSON properties go into extension data, which Json.NET writes back on
 * serialization.
 */
using System.Collections.Generic;
using System.Linq;
using JsonSubTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Computational;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;

namespace UiPath.ProcessMining.Core.Model.Queries;

[JsonConverter(typeof(JsonSubtypes))]
[JsonSubtypes.KnownSubTypeWithProperty(typeof(ExpressionMetricDto), "Expression")]
[JsonSubtypes.FallBackSubType(typeof(LegacyMetricDto))]
public abstract record MetricDto
{
    public abstract ExpressionNodeDto Expression { get; set; }

    [JsonExtensionData]
    private readonly IDictionary<string, JToken> _extraStuff = new Dictionary<string, JToken>();

    public MetricDto()
    {
    }

    public MetricDto(IDictionary<string, JToken> extraStuff)
        => _extraStuff = extraStuff;

    /// <summary>
    /// A missing Id fails deserialization. The empty default only applies to instances built in
    /// code, and the legacy subtype derives its node ids from this value.
    /// </summary>
    [JsonRequired]
    public string Id { get; set; } = string.Empty;
}

public record ExpressionMetricDto : MetricDto
{
    [JsonRequired]
    public override required ExpressionNodeDto Expression { get; set; }

    public ExpressionMetricDto()
    {
    }

    public ExpressionMetricDto(IDictionary<string, JToken> extraStuff)
        : base(extraStuff)
    {
    }
}

public record LegacyMetricDto : MetricDto
{
    [JsonRequired]
    [JsonConverter(typeof(AggregateArgumentConverter))]
    public ExpressionNodeDto Argument { get; set; }

    [JsonRequired]
    [JsonConverter(typeof(StringEnumConverter))]
    public AggregationFunction Aggregation { get; set; }

    [JsonIgnore]
    public override ExpressionNodeDto Expression
    {
        // Each read builds a new node. For Id "m1", the aggregate gets "m1_aggregate", the copied
        // argument gets "m1_aggregate_argument", and Filters is attached to the aggregate.
        get => AggregateDto.FromAggregationFunction(Aggregation, Id + "_aggregate") with {Argument = Argument with { Id = new ExpressionNodeId(Id + "_aggregate_argument") }, Filters = Filters};
        set => throw new System.NotSupportedException();
    }

    public IEnumerable<FilterDto> Filters { get; set; }

    /// <summary>
    /// Json.NET calls this by naming convention, so Filters is written only when it holds at least
    /// one item.
    /// </summary>
    public bool ShouldSerializeFilters()
    {
        // don't serialize empty Filters
        return this is null || Filters.Any();
    }

    /// <summary>
    /// These defaults hold until JSON overwrites them, and Argument and Aggregation must be present
    /// there.
    /// </summary>
    public LegacyMetricDto()
    {
        Argument = new FieldReferenceDto { Reference = FieldId.Empty };
        Aggregation = AggregationFunction.Any;
        Filters = [];
    }
}
