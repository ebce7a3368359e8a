/*
 * Base model record for function nodes in a query expression tree. It fixes the node type to
 * Function, records which FunctionType the node is, and takes the display Name from that enum's
 * member value. Derived records such as UnaryFunction add their operands on top. Equality, hashing
 * and printing each extend the inherited chain with this level's two fields, and the copy
 * constructor carries both fields into `with` copies.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions;

public abstract record FunctionBase : ExpressionNode
{
    protected override System.Type EqualityContract => typeof(FunctionBase);

    protected FunctionBase(ExpressionNodeId? id, FunctionType function) : base(id)
    {
        Function = function;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ExpressionNodeType nodeType = ExpressionNodeType.Function;
    public override ExpressionNodeType Type => nodeType;

    public override string Name => Function.GetEnumMemberValue();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FunctionType functionType;
    public FunctionType Function { get => functionType; init => functionType = value; }
    /// <summary>
    /// Appends to the inherited prefix rather than replacing it, so the parent's part always comes
    /// first.
    /// </summary>
    protected override string QueryPrefix => base.QueryPrefix + ":Function";
    public override string ToString()
    {
        var stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("FunctionBase");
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
        return (base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<ExpressionNodeType>.Default.GetHashCode(nodeType)) * -1521134295 + System.Collections.Generic.EqualityComparer<FunctionType>.Default.GetHashCode(functionType);
    }
    public virtual bool Equals(FunctionBase? other)
    {
        // The field comparisons run only after base.Equals succeeds, so a null or differently
        // typed other is rejected there before its fields are read.
        return (object)this == other || base.Equals(other) && System.Collections.Generic.EqualityComparer<ExpressionNodeType>.Default.Equals(nodeType, other.nodeType) && System.Collections.Generic.EqualityComparer<FunctionType>.Default.Equals(functionType, other.functionType);
    }
    protected FunctionBase(FunctionBase original) : base(original)
    {
        nodeType = original.nodeType;
        functionType = original.functionType;
    }
}
