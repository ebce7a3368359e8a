/*
 * An anonymous parameter rendered as a positional ? placeholder, so its constant never appears in
 * the SQL text; traversal visits only the data type and rebuilds the node when the type is
 * replaced.
 */
using System.Linq.Expressions;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record ParameterValue(object? Constant, INodeDataType Type) : Node, IParameter
{
    public sealed override SqlFragment ToSql() => new("?");

    public override INode HandleNode(Func<INode, INode> visitor)
    {
        var modified = false;
        var constant = Constant;

        var type = Type;
        if (Type is not null)
        {
            type = (INodeDataType)Type.HandleNode(visitor);
            modified = modified || type != Type;
        }

        return visitor(modified ? new ParameterValue(constant, type) : this);
    }
}
