/*
 * Model base for functions that take exactly one operand. It stores that operand, reports it as
 * the node's only child, and lets nullability follow it. Equality, hashing and printing extend
 * FunctionBase's chain with the operand, and the copy constructor carries it into `with` copies.
 */
using System.Collections.Generic;
using System.Linq;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions;

public abstract record UnaryFunction : FunctionBase
{
    protected override System.Type EqualityContract => typeof(UnaryFunction);

    protected UnaryFunction(ExpressionNodeId? id, FunctionType function, ExpressionNode operand) : base(id, function)
    {
        Operand = operand;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ExpressionNode operandNode;
    public ExpressionNode Operand { get => operandNode; init => operandNode = value; }

    /// <summary>
    /// Nullability comes straight from the operand, so a derived function whose result can be null
    /// or non-null regardless of its input must override this.
    /// </summary>
    public override bool MayReturnNull() => Operand.MayReturnNull();

    /// <summary>
    /// Returns a one-element array, so walks over ListChildren visit the operand and nothing else.
    /// </summary>
    public override System.Collections.Generic.IEnumerable<ExpressionNode> ListChildren() => new[] {Operand};
    public override string ToString()
    {
        var stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("UnaryFunction");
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
        return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<ExpressionNode>.Default.GetHashCode(operandNode);
    }
    public virtual bool Equals(UnaryFunction? other)
    {
        return (object)this == other || base.Equals(other) && System.Collections.Generic.EqualityComparer<ExpressionNode>.Default.Equals(operandNode, other.operandNode);
    }
    protected UnaryFunction(UnaryFunction original) : base(original)
    {
        operandNode = original.operandNode;
    }
}
