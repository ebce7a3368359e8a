/*
 * Models a VALUES row set as an expression, rendering each ValuesRow and rewriting every row
 * through HandleNode.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// A values statement.
/// </summary>
public record Values(IReadOnlyCollection<ValuesRow> Rows): Node, IExpression
{
    public int Count => Rows.Count;

    public sealed override SqlFragment ToSql()
    {
        // An empty row set has no SQL form, so rendering fails instead of emitting a bare VALUES.
        if (Rows.Count == 0)
        {
            throw new NotSupportedException("Cannot generate an empty row set from a VALUES statement");
        }

        return $"VALUES {SqlFragment.Join(", ", Rows)}";
    }

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        var rows = Rows.Select(x => (ValuesRow)x.HandleNode(vf)).ToList();
        changed = changed || !Rows.SequenceEqual(rows);

        return vf(changed ? new Values(rows) : this);
    }
}
