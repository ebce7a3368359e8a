/*
 * A parameter rendered in SQL by its name alone, carrying its constant and data type beside it;
 * traversal visits only the type and copies the name and constant unchanged into any rebuilt node.
 */
using System.Linq.Expressions;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record NamedParameterValue(string Name, object? Constant, INodeDataType Type) : Node, IParameter
{
    public sealed override SqlFragment ToSql() => new(Name);

    public override INode HandleNode(Func<INode, INode> visitor)
    {
        var modified = false;
        var name = Name;
        var constant = Constant;

        var type = Type;
        if (Type is not null)
        {
            type = (INodeDataType)Type.HandleNode(visitor);
            modified = modified || type != Type;
        }

        return visitor(modified ? new NamedParameterValue(name, constant, type) : this);
    }
}
