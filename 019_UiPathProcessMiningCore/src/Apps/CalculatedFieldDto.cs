using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>A field computed from an expression over other fields.</summary>
public record CalculatedFieldDto : FieldDto
{
    [JsonConstructor]
    public CalculatedFieldDto(ExpressionNodeDto expression, DataKind kind, FieldId id, string? display = null, FieldVisibility? fieldVisibility = null)
        : base(kind, id, display, fieldVisibility)
    {
        Expression = expression;
    }

    public override FieldType Type => FieldType.Calculated;

    [JsonRequired]
    public ExpressionNodeDto Expression { get; init; }

    /// <summary>The fields the expression reads; each call returns a new set.</summary>
    public override HashSet<FieldId> Dependencies() => new(Expression.UsedFields);
}
