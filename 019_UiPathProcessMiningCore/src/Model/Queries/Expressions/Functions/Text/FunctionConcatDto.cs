/*
 * Carries a Concat call as read from JSON: a required collection of argument DTOs. UsedFields
 * gathers the fields referenced by all the arguments. ToModel turns each argument into a model
 * node with the same resolver and wraps them, under this DTO's Id, in a FunctionConcat. Function
 * is pinned to Concat through a field, so it joins the equality and hash chain.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Utils;
namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Text;

public record FunctionConcatDto : FunctionDto
{
    protected override System.Type EqualityContract => typeof(FunctionConcatDto);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FunctionType functionType = FunctionType.Concat;
    public override FunctionType Function => functionType;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.IReadOnlyCollection<ExpressionNodeDto> items;
    [Newtonsoft.Json.JsonRequired]
    public required System.Collections.Generic.IReadOnlyCollection<ExpressionNodeDto> List { get => items; init => items = value; }

    /// <summary>
    /// Recomputed on every read. Each argument's set is merged into a fresh HashSet, so a field
    /// used by two arguments appears once, and an empty List yields an empty set.
    /// </summary>
    public override System.Collections.Generic.HashSet<UiPath.ProcessMining.Core.Apps.FieldId> UsedFields => List.SelectMany(x => x.UsedFields).IntoCollection(new System.Collections.Generic.HashSet<UiPath.ProcessMining.Core.Apps.FieldId>());

    public override FunctionConcat ToModel(IAppObjectResolver resolver)
    {
        var stringExpressionNodeId = Id;
        var list = new System.Collections.Generic.List<ExpressionNode>();
        // Arguments are converted in the List's enumeration order, so the model keeps the argument
        // order that the DTO had.
        list.AddRange(List.Select(expression => expression.ToModel(resolver)));
        return new FunctionConcat(stringExpressionNodeId, list);
    }

    public override System.String ToString()
    {
        var stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("FunctionConcatDto");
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
        builder.Append("List = ");
        builder.Append(List);
        return true;
    }
    public override int GetHashCode()
    {
        return (base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<FunctionType>.Default.GetHashCode(functionType)) * -1521134295 + System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyCollection<ExpressionNodeDto>>.Default.GetHashCode(items);
    }
    public virtual bool Equals(FunctionConcatDto? other)
    {
        // The List is compared with the collection type's own Equals. For a List<T> or an array
        // that is reference identity, so two DTOs with separately built but equal argument lists
        // are not equal.
        return (object)this == other || base.Equals(other) && System.Collections.Generic.EqualityComparer<FunctionType>.Default.Equals(functionType, other.functionType) && System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyCollection<ExpressionNodeDto>>.Default.Equals(items, other.items);
    }
    [SetsRequiredMembers]
    protected FunctionConcatDto(FunctionConcatDto original) : base(original)
    {
        functionType = original.functionType;
        // Copies the collection reference, so a `with` copy shares the same collection instance
        // with the original.
        items = original.items;
    }
    public FunctionConcatDto() : base()
    {
    }
}
