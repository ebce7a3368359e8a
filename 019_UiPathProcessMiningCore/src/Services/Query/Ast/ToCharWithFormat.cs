/*
 * Renders TO_CHAR with a fixed format string. Only the expression argument takes part in tree
 * rewriting, and Format is plain data copied into any rebuilt node.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// TO_CHAR with format string (e.g. TO_CHAR(date, 'format')).
/// </summary>
public record ToCharWithFormat(IExpression Argument, string Format) : Node, IFunction
{
    public bool IsAggregation => false;

    /// <summary>
    /// Argument enters the SQL through string interpolation, while Format is wrapped in
    /// ConstantText so it is emitted through that node as a text constant.
    /// </summary>
    public sealed override SqlFragment ToSql()
        => new($"TO_CHAR({Argument}, {new ConstantText(Format)})");

    public override INode HandleNode(Func<INode, INode> handler)
    {
        var changed = false;
        var argument = Argument;
        if (Argument != null)
        {
            argument = (IExpression)Argument.HandleNode(handler);
            changed = changed || !ReferenceEquals(argument, Argument);
        }
        // Format is carried over unchanged, and only a different argument reference triggers a new
        // node.
        return handler(changed ? new ToCharWithFormat(argument, Format) : this);
    }
}
