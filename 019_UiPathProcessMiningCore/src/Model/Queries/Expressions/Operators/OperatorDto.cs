/*
 * Base transfer record of binary operators, read with Newtonsoft.Json. JsonSubtypes reads the
 * Operation property and builds the subclass that the KnownSubType attributes map to that value.
 * Any property not declared makes the read fail. Subclasses supply Operation and ToModel, and the
 * base holds both operands and the fields they use.
 */
using System.Diagnostics.CodeAnalysis;
using JsonSubTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Logical;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators;

/// <summary>
/// Transfer form of a binary operator; "Operation" picks the concrete record on read.
/// </summary>
[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
[JsonConverter(typeof(JsonSubtypes), "Operation")]
[JsonSubtypes.KnownSubType(typeof(OperatorAddDto), OperatorType.Add)]
[JsonSubtypes.KnownSubType(typeof(OperatorSubtractDto), OperatorType.Subtract)]
[JsonSubtypes.KnownSubType(typeof(OperatorMultiplyDto), OperatorType.Multiply)]
[JsonSubtypes.KnownSubType(typeof(OperatorDivideDto), OperatorType.Divide)]
[JsonSubtypes.KnownSubType(typeof(OperatorPercentageDto), OperatorType.Percentage)]
[JsonSubtypes.KnownSubType(typeof(OperatorAndDto), OperatorType.And)]
[JsonSubtypes.KnownSubType(typeof(OperatorOrDto), OperatorType.Or)]
[JsonSubtypes.KnownSubType(typeof(OperatorEqualDto), OperatorType.Equal)]
[JsonSubtypes.KnownSubType(typeof(OperatorUnequalDto), OperatorType.Unequal)]
[JsonSubtypes.KnownSubType(typeof(OperatorLessDto), OperatorType.Less)]
[JsonSubtypes.KnownSubType(typeof(OperatorLessEqualDto), OperatorType.LessEqual)]
[JsonSubtypes.KnownSubType(typeof(OperatorGreaterDto), OperatorType.Greater)]
[JsonSubtypes.KnownSubType(typeof(OperatorGreaterEqualDto), OperatorType.GreaterEqual)]
public abstract record OperatorDto : ExpressionNodeDto
{
    /// <summary>
    /// Written as the enum name by StringEnumConverter. Each subclass fixes its own value, so it
    /// always agrees with the subtype mapping.
    /// </summary>
    [JsonRequired]
    [JsonConverter(typeof(StringEnumConverter))]
    public abstract OperatorType Operation { get; }

    /// <summary>
    /// Required twice over: JsonRequired makes the read fail when the property is missing, and
    /// required forces C# initializers to set it.
    /// </summary>
    [JsonRequired]
    public required ExpressionNodeDto Left { get; init; }

    [JsonRequired]
    public required ExpressionNodeDto Right { get; init; }

    public override ExpressionNodeType Type => ExpressionNodeType.Operator;

    /// <summary>
    /// The union of both operands' fields, with duplicates removed by the set. For example, a field
    /// added to itself yields one entry.
    /// </summary>
    public override HashSet<FieldId> UsedFields => [.. Left.UsedFields, .. Right.UsedFields];

    public abstract override Operator ToModel(IAppObjectResolver resolver);

    /// <summary>
    /// Copy constructor for derived records. SetsRequiredMembers marks Left and Right as set here,
    /// so derived copies do not have to set them again.
    /// </summary>
    [SetsRequiredMembers]
    protected OperatorDto(OperatorDto original) : base(original)
    {
        Left = original.Left;
        Right = original.Right;
    }

    /// <summary>
    /// Used by subclasses that are created fresh, whose initializers must then set Left and Right.
    /// </summary>
    protected OperatorDto()
    {
    }
}
