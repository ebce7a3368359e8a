/*
 * Serialization shape shared by every function node. When Json.NET reads a function object,
 * JsonSubtypes looks at its "Function" property and builds the concrete DTO listed for that value
 * in the KnownSubType attributes. Any JSON property that the target type does not declare makes
 * reading fail. Each concrete DTO supplies Function and later converts itself to a model node
 * through ToModel, as FunctionConcatDto does. Type is fixed to Function, and Equals and
 * GetHashCode add nothing beyond the base at this level, so the subtypes compare Function
 * themselves.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using JsonSubTypes;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Computational;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Conditional;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Logical;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Relational;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Text;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions;

/// <summary>
/// A new FunctionType needs its own KnownSubType line here, or JSON carrying that value has no
/// concrete type to be read into.
/// </summary>
[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
[JsonConverter(typeof(JsonSubtypes), "Function")]
// Logical
[JsonSubtypes.KnownSubType(typeof(FunctionNotDto), FunctionType.Not)]
// Relational
[JsonSubtypes.KnownSubType(typeof(FunctionIsNullDto), FunctionType.IsNull)]
[JsonSubtypes.KnownSubType(typeof(FunctionIsNotNullDto), FunctionType.IsNotNull)]
// Conditional
[JsonSubtypes.KnownSubType(typeof(FunctionIfDto), FunctionType.If)]
[JsonSubtypes.KnownSubType(typeof(FunctionInDto), FunctionType.In)]
// Text
[JsonSubtypes.KnownSubType(typeof(FunctionSubstringDto), FunctionType.Substring)]
[JsonSubtypes.KnownSubType(typeof(FunctionLeftDto), FunctionType.Left)]
[JsonSubtypes.KnownSubType(typeof(FunctionRightDto), FunctionType.Right)]
[JsonSubtypes.KnownSubType(typeof(FunctionConcatDto), FunctionType.Concat)]
[JsonSubtypes.KnownSubType(typeof(FunctionCoalesceDto), FunctionType.Coalesce)]
// Computational
[JsonSubtypes.KnownSubType(typeof(FunctionAggregateByDto), FunctionType.AggregateBy)]
public abstract record FunctionDto : ExpressionNodeDto
{
    /// <summary>
    /// Required on input and written as a string rather than a number, because the subtype lookup
    /// above reads this property to choose the concrete type.
    /// </summary>
    [JsonRequired]
    [JsonConverter(typeof(StringEnumConverter))]
    public abstract FunctionType Function { get; }

    protected override System.Type EqualityContract => typeof(FunctionDto);

    public override ExpressionNodeType Type => ExpressionNodeType.Function;

    public override string ToString()
    {
        var stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("FunctionDto");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }
    protected override bool PrintMembers(System.Text.StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            builder.Append(", ");
        builder.Append("Function = ");
        builder.Append(Function.ToString());
        return true;
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    public virtual bool Equals(FunctionDto? other)
    {
        return (object)this == other || base.Equals(other);
    }
    protected FunctionDto(FunctionDto original) : base(original)
    {
    }
    protected FunctionDto() : base()
    {
    }
}
