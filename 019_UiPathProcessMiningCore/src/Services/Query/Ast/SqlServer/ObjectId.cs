/*
 * Renders a SQL Server OBJECT_ID lookup for a table name, with type N'U' so only user tables match
 * and a missing table yields NULL. HandleNode visits the table-name child, rebuilds only when it
 * is replaced, and passes the result to the visitor.
 */
using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

public record class ObjectId(ITableName Identifier) : Node, IExpression
{
    /// <summary>
    /// The table name is placed inside single quotes, so OBJECT_ID receives it as a string
    /// argument.
    /// </summary>
    public override sealed SqlFragment ToSql() => new($"OBJECT_ID('{this.Identifier}', N'U')");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        // Handle the Identifier expression
        var childHandledIdentifier = Identifier;
        if (Identifier is not null)
        {
            childHandledIdentifier = (ITableName)Identifier.HandleNode(vf);
            changed |= !ReferenceEquals(childHandledIdentifier, Identifier);
        }

        return vf(changed ? new ObjectId(childHandledIdentifier) : this);
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("ObjectId");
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
        builder.Append("Identifier = ");
        builder.Append(this.Identifier);
        return true;
    }
}
