using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>An optional clause that is left out.</summary>
public sealed class None
{
    public static readonly None Instance = new();

    private None()
    {
    }
}

/// <summary>Views a node as the clause or expression type a constructor takes.</summary>
public static class NodeConversions
{
    public static Distinct? ToDistinctNode(this None none) => null;

    public static IExpression ToIExpression(this IFunction function) => function;

    public static IOrderByNode ToIOrderByNode(this IOrderByNode orderBy) => orderBy;

    /// <summary>Any one value of the expression in its group.</summary>
    public static IExpression Any(this IExpression expression) => new Any(expression);
}
