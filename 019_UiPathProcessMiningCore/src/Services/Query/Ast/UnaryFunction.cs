/*
 * Renders a one-argument SQL function as its name followed by the argument in parentheses;
 * subclasses supply the name and aggregation flag.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast
{
    public abstract record UnaryFunction(IExpression Argument) : Node, IFunction
    {
        public abstract bool IsAggregation { get; }

        public abstract SqlFragment Operation();

        public override sealed SqlFragment ToSql()
        {
            return new SqlFragment($"{Operation()}({Argument})");
        }
    }
}
