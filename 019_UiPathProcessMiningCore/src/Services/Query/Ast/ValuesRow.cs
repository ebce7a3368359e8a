/*
 * Models one parenthesised, comma-separated tuple inside a VALUES statement; for example, values a
 * and b render as (a, b).
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Values in a row in a VALUES statement.
/// </summary>
public record ValuesRow(IReadOnlyCollection<IExpression> Values): Node
{
    public int Count => Values.Count;

    public override SqlFragment ToSql() => $"({SqlFragment.Join(", ", Values)})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        var values = Values.Select(x => (IExpression)x.HandleNode(vf)).ToList();
        // SequenceEqual compares elements with their own Equals, so a rebuilt but equal value does
        // not count as a change.
        changed = changed || !Values.SequenceEqual(values);

        return vf(changed ? new ValuesRow(values) : this);
    }
}
