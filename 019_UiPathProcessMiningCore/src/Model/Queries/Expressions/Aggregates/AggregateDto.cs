/*
 * JSON transfer form of aggregate nodes. The concrete DTO is chosen by the "Aggregation" property
 * through JsonSubtypes, and unknown members fail. The argument also accepts legacy shapes:
 * AggregateArgumentConverter turns a bare string, or an object with kind "field", into a field
 * reference tagged with PlaceholderId. The Argument getter then swaps that placeholder for the
 * aggregate's own Id. On write, field references go out as their bare reference.
 * FromAggregationFunction creates an empty DTO for a given function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using JsonSubTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

// Every function value listed here maps to one DTO subtype; Exists has no subtype.
[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
[JsonConverter(typeof(JsonSubtypes), "Aggregation")]
[KnownType(typeof(AnyAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(AnyAggregateDto), AggregationFunction.Any)]
[KnownType(typeof(PercentileAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(PercentileAggregateDto), AggregationFunction.Percentile)]
[KnownType(typeof(MedianAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(MedianAggregateDto), AggregationFunction.Median)]
[KnownType(typeof(CountAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(CountAggregateDto), AggregationFunction.Count)]
[KnownType(typeof(CountDistinctAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(CountDistinctAggregateDto), AggregationFunction.CountDistinct)]
[KnownType(typeof(MinAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(MinAggregateDto), AggregationFunction.Min)]
[KnownType(typeof(MaxAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(MaxAggregateDto), AggregationFunction.Max)]
[KnownType(typeof(SumAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(SumAggregateDto), AggregationFunction.Sum)]
[KnownType(typeof(AverageAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(AverageAggregateDto), AggregationFunction.Average)]
[KnownType(typeof(CaseAverageAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(CaseAverageAggregateDto), AggregationFunction.Obsolete__CaseAverage)]
[KnownType(typeof(PercentageAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(PercentageAggregateDto), AggregationFunction.Percentage)]
[KnownType(typeof(ForAllAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(ForAllAggregateDto), AggregationFunction.ForAll)]
[KnownType(typeof(ForAnyAggregateDto))]
[JsonSubtypes.KnownSubType(typeof(ForAnyAggregateDto), AggregationFunction.ForAny)]
public abstract record AggregateDto : ExpressionNodeDto
{
    // Holds the argument as read, possibly still carrying the placeholder id; the getter rewrites
    // it on each read.
    private ExpressionNodeDto _argument;

    protected AggregateDto()
    {
        // A field reference to FieldId.Empty is the default, so Argument is non-null before JSON
        // fills it.
        _argument = new FieldReferenceDto
        {
            Reference = FieldId.Empty
        };
    }

    // Copies the raw field rather than the getter, so a placeholder id survives a record copy and
    // is still replaced with the copy's own Id.
    protected AggregateDto(AggregateDto original)
        : base(original)
    {
        _argument = original._argument;
        Type = original.Type;
        Filters = original.Filters;
    }

    public override ExpressionNodeType Type { get; } = ExpressionNodeType.Aggregate;

    [JsonRequired]
    [JsonConverter(typeof(AggregateArgumentConverter))]
    public virtual ExpressionNodeDto Argument
    {
        // Returns a new record on every read. Example: legacy JSON with Id "s1" and Argument
        // "amount" reads back as a field reference with Id "s1" and Reference "amount";
        // non-placeholder ids pass through unchanged.
        get => _argument with
        {
            Id = _argument.Id is { } argumentId &&
                 argumentId == AggregateArgumentConverter.PlaceholderId
                ? Id
                : _argument.Id
        };
        set => _argument = value;
    }

    [JsonRequired]
    [JsonConverter(typeof(StringEnumConverter))]
    public abstract AggregationFunction Aggregation { get; }

    public IEnumerable<FilterDto> Filters { get; set; } = new List<FilterDto>();

    // Only fields in the argument count; fields used by Filters are not included.
    public override HashSet<FieldId> UsedFields => Argument.UsedFields;

    public static AggregateDto FromAggregationFunction(AggregationFunction function, string id)
    {
        // The result has the default empty-field argument and no filters. Exists throws
        // NotImplementedException, and any value not listed makes the switch expression throw
        // SwitchExpressionException.
        AggregateDto node = function switch
        {
            AggregationFunction.Any => new AnyAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.CountDistinct => new CountDistinctAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Count => new CountAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Obsolete__CaseAverage => new CaseAverageAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Average => new AverageAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Sum => new SumAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Max => new MaxAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Min => new MinAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Percentage => new PercentageAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.ForAny => new ForAnyAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.ForAll => new ForAllAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Percentile => new PercentileAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Median => new MedianAggregateDto { Id = new ExpressionNodeId(id) },
            AggregationFunction.Exists => throw new NotImplementedException(
                "The 'Exists' is only implemented \"in line\" on the /metadata endpoint")
        };

        return node;
    }

    protected override bool PrintMembers(System.Text.StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            builder.Append(", ");

        builder.Append($"{nameof(Argument)} = ");
        builder.Append(Argument);
        builder.Append($", {nameof(Aggregation)} = ");
        builder.Append(Aggregation.ToString());
        builder.Append($", {nameof(Filters)} = ");
        builder.Append(Filters);
        return true;
    }
}

public class AggregateArgumentConverter : JsonConverter<ExpressionNodeDto>
{
    /// <summary>
    /// Created once and shared; the Argument getter recognizes legacy arguments by equality with
    /// this id.
    /// </summary>
    public static ExpressionNodeId PlaceholderId { get; } = ExpressionNodeId.New("legacy_aggregate_argument");

    public override bool CanWrite => true;

    public override void WriteJson(JsonWriter writer, ExpressionNodeDto value, JsonSerializer serializer)
    {
        // A field reference is written as its FieldId alone, dropping its Id, so it round-trips
        // through the legacy string form; other nodes serialize normally.
        serializer.Serialize(writer, value is FieldReferenceDto{Reference: var reference} ? reference : value);
    }

    public override ExpressionNodeDto ReadJson(JsonReader reader, Type objectType, ExpressionNodeDto existingValue,
        bool hasExistingValue,
        JsonSerializer serializer)
    {
        // Legacy shorthand: a plain string is a field id.
        if (reader.TokenType == JsonToken.String && reader.Value is string text)
        {
            return new FieldReferenceDto
            {
                Id = PlaceholderId,
                Reference = new FieldId(text)
            };
        }

        if (reader.TokenType == JsonToken.StartObject)
        {
            // Both property names are matched case-insensitively, and only string values count; a
            // non-string value yields null and skips the shorthand.
            var jsonObject = JObject.Load(reader);
            var kind = (jsonObject.Properties().FirstOrDefault(p =>
                        p.Name.Equals("kind", StringComparison.OrdinalIgnoreCase))
                    ?.Value as JValue)
                ?.Value as string;
            var fieldReference = (jsonObject.Properties().FirstOrDefault(p =>
                        p.Name.Equals("field", StringComparison.OrdinalIgnoreCase))
                    ?.Value as JValue)
                ?.Value as string;

            // Example: {"Kind":"FIELD","Field":"amount"} becomes a field reference to "amount",
            // and any other properties in that object are ignored.
            if (kind is not null && fieldReference is not null &&
                kind.Equals("field", StringComparison.OrdinalIgnoreCase))
            {
                return new FieldReferenceDto
                {
                    Id = PlaceholderId,
                    Reference = new FieldId(fieldReference)
                };
            }

            // Objects that are not the field shorthand go through the serializer's normal
            // polymorphic deserialization.
            return jsonObject.ToObject<ExpressionNodeDto>(serializer);
        }

        // Tokens other than a string or an object, such as null, a number or an array, yield a
        // null argument.
        return null;
    }
}
