/*
 * Serialized form of a one-operand function. It requires an Operand DTO in the JSON and reports
 * that operand's used fields as its own. Concrete subclasses supply Function and ToModel.
 * Equality, hashing and printing add the operand to the FunctionDto chain.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions;

public abstract record UnaryFunctionDto : FunctionDto
{
    protected override System.Type EqualityContract => typeof(UnaryFunctionDto);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ExpressionNodeDto operand;
    [JsonRequired]
    public required ExpressionNodeDto Operand { get => operand; init => operand = value; }

    /// <summary>
    /// Returns the operand's set itself; no copy is made at this level.
    /// </summary>
    public override System.Collections.Generic.HashSet<UiPath.ProcessMining.Core.Apps.FieldId> UsedFields => Operand.UsedFields;

    public override string ToString()
    {
        var stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("UnaryFunctionDto");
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
        builder.Append("Operand = ");
        builder.Append(Operand);
        return true;
    }
    public override int GetHashCode()
    {
        return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<ExpressionNodeDto>.Default.GetHashCode(operand);
    }
    public virtual bool Equals(UnaryFunctionDto? other)
    {
        return (object)this == other || base.Equals(other) && System.Collections.Generic.EqualityComparer<ExpressionNodeDto>.Default.Equals(operand, other.operand);
    }
    /// <summary>
    /// SetsRequiredMembers lets `with` copies run without setting Operand again; this constructor
    /// copies the operand by reference.
    /// </summary>
    [SetsRequiredMembers]
    protected UnaryFunctionDto(UnaryFunctionDto original) : base(original)
    {
        operand = original.operand;
    }
    protected UnaryFunctionDto() : base()
    {
    }
}
