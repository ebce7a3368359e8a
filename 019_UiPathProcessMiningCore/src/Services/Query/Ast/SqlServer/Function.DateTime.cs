/*
 * Defines three SQL Server function nodes: a format call that turns a value into text using a
 * format string, and two boolean aggregates. One aggregate is true only when every row is true,
 * and the other is true when any row is true. Each node visits its single expression child in
 * HandleNode, builds a replacement only when that child comes back as a different instance, and
 * then hands the result to the visitor. The format string is plain data rather than a node, so
 * traversal never rewrites it.
 */
using System.Text;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

// SQL Server-specific date formatting functions
public record class ToCharWithFormat(IExpression Argument, string Format) : Node, IFunction
{
    protected override Type EqualityContract => typeof(ToCharWithFormat);

    public bool IsAggregation => false;

    /// <summary>
    /// The format string is wrapped in a ConstantText node, so it is rendered the way that node
    /// renders text constants.
    /// </summary>
    public override sealed SqlFragment ToSql() => new($"FORMAT({Argument}, {new ConstantText(Format)})");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        // Handle the Argument expression
        var childHandledArgument = Argument;
        if (Argument is not null)
        {
            childHandledArgument = (IExpression)Argument.HandleNode(vf);
            changed |= !ReferenceEquals(childHandledArgument, Argument);
        }

        // Format is copied unchanged; a rebuild happens only when Argument is replaced.
        var childHandledFormat = Format;

        return vf(changed ? new ToCharWithFormat(childHandledArgument, childHandledFormat) : this);
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("ToCharWithFormat");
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
        builder.Append("Argument = ");
        builder.Append(Argument);
        builder.Append(", Format = ");
        builder.Append(Format);
        builder.Append(", IsAggregation = ");
        builder.Append(IsAggregation.ToString());
        return true;
    }
}


// SQL Server-specific boolean aggregation functions
public record class MinBoolean(IExpression Argument) : Node, IFunction
{
    protected override Type EqualityContract => typeof(MinBoolean);

    public bool IsAggregation => true;

    /// <summary>
    /// SQL Server's MIN rejects bit operands, so the argument is cast to INT, minimised, and cast
    /// back to BIT. Over rows true, true, false, the values 1, 1, 0 give MIN 0, so the result is
    /// false; it is true only when every row is 1. The Cast and Min tree is built afresh on each
    /// call and rendered through its own ToSql.
    /// </summary>
    public override sealed SqlFragment ToSql() => new(new Cast(new Min(new Cast(Argument, new DataTypeInt())), new DataTypeBoolean()).ToSql().Sql);

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        // Handle the Argument expression
        var childHandledArgument = Argument;
        if (Argument is not null)
        {
            childHandledArgument = (IExpression)Argument.HandleNode(vf);
            changed |= !ReferenceEquals(childHandledArgument, Argument);
        }

        return vf(changed ? new MinBoolean(childHandledArgument) : this);
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("MinBoolean");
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
        builder.Append("Argument = ");
        builder.Append(Argument);
        builder.Append(", IsAggregation = ");
        builder.Append(IsAggregation.ToString());
        return true;
    }
}


public record class AnyBoolean(IExpression Argument) : Node, IFunction
{
    protected override Type EqualityContract => typeof(AnyBoolean);

    public bool IsAggregation => true;

    /// <summary>
    /// Uses the same bit-to-int cast as MinBoolean but with MAX: over rows false, true, false, the
    /// values 0, 1, 0 give 1, so one true row makes the result true. The SQL is written out
    /// directly here instead of through Cast and Min nodes.
    /// </summary>
    public override sealed SqlFragment ToSql() => new($"CAST(MAX(CAST({Argument} AS INT)) AS BIT)");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        // Handle the Argument expression
        var childHandledArgument = Argument;
        if (Argument is not null)
        {
            childHandledArgument = (IExpression)Argument.HandleNode(vf);
            changed |= !ReferenceEquals(childHandledArgument, Argument);
        }

        return vf(changed ? new AnyBoolean(childHandledArgument) : this);
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("AnyBoolean");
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
        builder.Append("Argument = ");
        builder.Append(Argument);
        builder.Append(", IsAggregation = ");
        builder.Append(IsAggregation.ToString());
        return true;
    }
}
