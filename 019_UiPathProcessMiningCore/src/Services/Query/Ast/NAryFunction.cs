/*
 * Renders SQL function calls over any number of argument expressions as the function name followed
 * by comma-separated arguments in parentheses; subclasses supply the name and aggregation flag,
 * and Coalesce rebuilds itself during traversal only when an argument changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UiPath.ProcessMining.Core.Services.Query.Ast
{
    public abstract record NAryFunction(IReadOnlyCollection<IExpression> Arguments) : Node, IFunction
    {
        public abstract bool IsAggregation { get; }

        protected abstract SqlFragment Operation { get; }

        protected NAryFunction(params IExpression[] arguments)
            : this((IReadOnlyCollection<IExpression>)Array.AsReadOnly(arguments))
        {
        }

        public override sealed SqlFragment ToSql()
        {
            // For example, Coalesce over a and b yields COALESCE(a, b).
            return new SqlFragment($"{Operation}({SqlFragment.Join(", ", Arguments)})");
        }
    }

    public record Coalesce(IReadOnlyCollection<IExpression> Arguments) : NAryFunction(Arguments)
    {
        public Coalesce(params IExpression[] expressions)
            : this((IReadOnlyCollection<IExpression>)Array.AsReadOnly(expressions))
        {
        }

        public override bool IsAggregation => false;

        protected override SqlFragment Operation => new SqlFragment("COALESCE");

        public override INode HandleNode(Func<INode, INode> vf)
        {
            var isSame = false;
            // Arguments are visited first, so rewriting runs bottom-up.
            var args = Arguments.Select(x => (IExpression)x.HandleNode(vf)).ToList();

            // True when any rewritten argument differs from the original at the same position.
            isSame = isSame || !args.SequenceEqual(Arguments);

            return vf(isSame ? new Coalesce(args) : this);
        }

    }
}
