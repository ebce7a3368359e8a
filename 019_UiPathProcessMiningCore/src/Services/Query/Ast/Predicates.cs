/*
 * Boolean predicate nodes for conditions such as CASE branches and the MERGE ON clause: AND and OR
 * over lists, IS NULL, IN, LIKE or ILIKE matching, and EXISTS over a subquery. Each node splices
 * its children into an interpolated fragment to render its SQL. HandleNode rebuilds a node only
 * when one of its visited children comes back as another instance.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Conjunction; with no operands it is TRUE.
/// </summary>
public record AndNode(IReadOnlyCollection<IBooleanExpression> Nodes) : Node, IBooleanExpression
{
    /// <summary>
    /// TRUE is the identity of AND, so an empty list passes every row. One or more operands are put
    /// in parentheses so the group keeps its meaning when nested, for example [a, b] gives (a AND
    /// b).
    /// </summary>
    public sealed override SqlFragment ToSql() => Nodes.Count == 0 ? "TRUE" : new SqlFragment($"({SqlFragment.Join(" AND ", Nodes)})");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var nodes = Visit(Nodes, vf, ref changed);
        return vf(changed ? new AndNode(nodes) : this);
    }
}

/// <summary>
/// Disjunction; with no operands it is FALSE.
/// </summary>
public record OrNode(IReadOnlyCollection<IBooleanExpression> Nodes) : Node, IBooleanExpression
{
    /// <summary>
    /// FALSE is the identity of OR, so an empty list matches no row; [a, b] gives (a OR b) in
    /// parentheses, as with AndNode.
    /// </summary>
    public sealed override SqlFragment ToSql() => Nodes.Count == 0 ? "FALSE" : new SqlFragment($"({SqlFragment.Join(" OR ", Nodes)})");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var nodes = Visit(Nodes, vf, ref changed);
        return vf(changed ? new OrNode(nodes) : this);
    }
}

public record IsNullOperator(IExpression Operand) : Node, IBooleanExpression
{
    public sealed override SqlFragment ToSql() => $"{Operand} IS NULL";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var operand = Visit(Operand, vf, ref changed);
        return vf(changed ? new IsNullOperator(operand) : this);
    }
}

/// <summary>
/// Operand IN a list of values or a subquery; the sequence brings its own parentheses.
/// </summary>
public record InOperator(IExpression Operand, ISequenceExpression Sequence) : Node, IBooleanExpression
{
    public sealed override SqlFragment ToSql() => $"{Operand} IN {Sequence}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var operand = Visit(Operand, vf, ref changed);
        var sequence = Visit(Sequence, vf, ref changed);
        return vf(changed ? new InOperator(operand, sequence) : this);
    }
}

/// <summary>
/// LIKE match against a pattern, ILIKE when not case sensitive.
/// </summary>
public record ContainsOperator(IExpression Operand, IConstant Pattern, IConstant EscapeCharacter, bool CaseSensitive = true)
    : Node, IBooleanExpression
{
    /// <summary>
    /// ESCAPE is always written, so every pattern comes with an escape constant. When CaseSensitive
    /// is false, only the keyword changes, from LIKE to ILIKE.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        $"{Operand} {(CaseSensitive ? new SqlFragment("LIKE") : new SqlFragment("ILIKE"))} {Pattern} ESCAPE {EscapeCharacter}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var operand = Visit(Operand, vf, ref changed);
        var pattern = Visit(Pattern, vf, ref changed);
        var escape = Visit(EscapeCharacter, vf, ref changed);
        // The with expression keeps CaseSensitive, which is a plain bool and not a child node, so
        // it is never visited.
        return vf(changed ? this with { Operand = operand, Pattern = pattern, EscapeCharacter = escape } : this);
    }
}

public record Exists(ISelect Select) : Node, IBooleanExpression
{
    /// <summary>
    /// The subquery gets its parentheses here, unlike InOperator, whose sequence brings its own.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"EXISTS ({Select})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var select = Visit(Select, vf, ref changed);
        return vf(changed ? new Exists(select) : this);
    }
}
