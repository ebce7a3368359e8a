/*
 * Represents the SQL Server APPROX_PERCENTILE_CONT aggregate as an immutable syntax-tree node. The
 * percentile expression becomes the function argument, and the field becomes the WITHIN GROUP
 * ordering. HandleNode rewrites the tree bottom-up: it visits both children first, builds a new
 * node only when a child comes back as a different instance, and then lets the visitor see the
 * result.
 */
using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

public record class ApproxPercentileCont(IExpression PercentileValue, IExpression Field) : Node, IExpression
{
    public override sealed SqlFragment ToSql() => new($"APPROX_PERCENTILE_CONT({PercentileValue}) WITHIN GROUP (ORDER BY {Field})");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        // Handle the PercentileValue expression
        var childHandledPercentileValue = PercentileValue;
        if (PercentileValue is not null)
        {
            childHandledPercentileValue = (IExpression)PercentileValue.HandleNode(vf);
            // Reference comparison, not record equality, decides whether a rebuild is needed, so a
            // visitor that returns the same instance leaves this node's identity intact.
            changed |= !ReferenceEquals(childHandledPercentileValue, PercentileValue);
        }

        // Handle the Field expression
        var childHandledField = Field;
        if (Field is not null)
        {
            childHandledField = (IExpression)Field.HandleNode(vf);
            changed |= !ReferenceEquals(childHandledField, Field);
        }

        return vf(changed ? new ApproxPercentileCont(childHandledPercentileValue, childHandledField) : this);
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("ApproxPercentileCont");
        builder.Append(" { ");
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }
        builder.Append("PercentileValue = ");
        builder.Append(PercentileValue);
        builder.Append(", Field = ");
        builder.Append(Field);
        return true;
    }
}
