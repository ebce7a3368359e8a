/*
 * Models a T-SQL IF statement that pairs a boolean condition with the statement it guards, emitted
 * as the keyword, then the condition, then the statement. HandleNode visits the condition before
 * the statement, rebuilds the node only if either child is replaced, and passes the final node to
 * the visitor last. ToString and PrintMembers produce a readable dump of both children.
 */
using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

// =================================================
// ================ [Statements] ===================
// =================================================
public record class ConditionalStatement(IBooleanExpression Condition, IStatement Statement) : Node, IStatement
{
    public override sealed SqlFragment ToSql() => new($"IF {Condition} {Statement}");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        // Handle the Condition expression
        var childHandledCondition = Condition;
        if (Condition is not null)
        {
            childHandledCondition = (IBooleanExpression)Condition.HandleNode(vf);
            changed |= !ReferenceEquals(childHandledCondition, Condition);
        }

        // Handle the Statement expression
        var childHandledStatement = Statement;
        if (Statement is not null)
        {
            childHandledStatement = (IStatement)Statement.HandleNode(vf);
            changed |= !ReferenceEquals(childHandledStatement, Statement);
        }

        // The visitor runs after the children, so it sees this node already carrying any rewritten
        // children, and an untouched subtree returns the original instance.
        return vf(changed ? new ConditionalStatement(childHandledCondition, childHandledStatement) : this);
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("ConditionalStatement");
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
        builder.Append("Condition = ");
        builder.Append(Condition);
        builder.Append(", Statement = ");
        builder.Append(Statement);
        return true;
    }
}
