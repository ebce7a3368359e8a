/*
 * Models a lookup into a column by a path of keys: the column, then the bracketed path, then an
 * optional cast suffix. HandleNode rewrites column, path and type bottom-up before handing the
 * result to vf.
 */
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

[ExcludeFromCodeCoverage]
public record VariantQuery(FieldIdentifier Column, VariantQueryPath Path, INodeDataType Type): Node, IExpression
{
    /// <summary>
    /// Type?.ToSql() yields null instead of throwing when no type is set.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"{Column.ToSql()}{Path.ToSql()}{SqlFragment.Optional($"::{Type?.ToSql()}")}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;

        var column = Column;
        if (Column is not null)
        {
            column = (FieldIdentifier)Column.HandleNode(vf);
            // Change here is tested with !=, so the result depends on the child type's equality
            // operator rather than on identity.
            changed = changed || column != Column;
        }

        var path = Path;
        if (Path is not null)
        {
            path = (VariantQueryPath)Path.HandleNode(vf);
            changed = changed || path != Path;
        }

        var type = Type;

        if (Type is not null)
        {
            type = (INodeDataType)Type.HandleNode(vf);
            changed = changed || type != Type;
        }

        return vf(changed ? new VariantQuery(column, path, type) : this);
    }
}
