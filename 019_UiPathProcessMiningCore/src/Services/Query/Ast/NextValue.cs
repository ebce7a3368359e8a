/*
 * Renders the next value of a sequence as SQL and rebuilds itself only when visiting the sequence
 * name returns a different node.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record NextValue(ISequenceName SequenceName) : Node, IExpression
{
    public override SqlFragment ToSql() => $"{SequenceName}.NEXTVAL";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changedSequenceName = SequenceName is null ? null : (ISequenceName)SequenceName.HandleNode(vf);
        // This is a reference comparison, so any new node the visitor returns counts as a change,
        // even if it is equal.
        var changed = !ReferenceEquals(changedSequenceName, SequenceName);
        return vf(changed ? new NextValue(changedSequenceName!) : this);
    }
}
