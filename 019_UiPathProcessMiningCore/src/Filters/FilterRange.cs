/*
 * Builds a boolean query condition that keeps values of an expression between two optional bounds.
 */
using System.Collections.Generic;

using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Filters;

public record FilterRange<T, TT>(T? Start, T? End, bool Inclusive = false)
    where T : struct
    where TT : INodeDataType, new()
{
    /// <summary>
    /// A null bound becomes ConstantTrue, so only the given bounds constrain; Start is inclusive,
    /// End is exclusive unless Inclusive. Start 5, End null gives expr &gt;= 5 AND true.
    /// </summary>
    public IBooleanExpression ToAst(IExpression expression) => new AndNode(new List<IBooleanExpression>
    {
        Start == null
            ? new ConstantTrue()
            : new BooleanOperatorGreaterEqual(expression, new ParameterValue(Start, new TT())),
        End == null
            ? new ConstantTrue()
            : !Inclusive
                ? new BooleanOperatorLess(expression, new ParameterValue(End, new TT()))
                : new BooleanOperatorLessEqual(expression, new ParameterValue(End, new TT())),
    });
}
