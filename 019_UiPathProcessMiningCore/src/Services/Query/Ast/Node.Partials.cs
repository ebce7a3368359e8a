/*
 * Gives HandleNode to partial records whose other parts are declared in their own files, and gives
 * ColumnReference a constructor that takes a string. Each HandleNode visits the record's child
 * nodes, rebuilds the record only when a child changed, and passes the result to the visitor
 * function.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

// Rewriting and constructors of the partial records declared in their own files.

public partial record ColumnReference
{
    public ColumnReference(string value) : base(value)
    {
    }
}

public partial record DateAdd
{
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var increment = Visit(Increment, vf, ref changed);
        var argument = Visit(Argument, vf, ref changed);
        // Part is not visited and is carried over unchanged into the rebuilt node.
        return vf(changed ? new DateAdd(Part, increment, argument) : this);
    }
}

public partial record DateDiff
{
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var start = Visit(StartingDateTime, vf, ref changed);
        var end = Visit(EndingDateTime, vf, ref changed);
        return vf(changed ? new DateDiff(Part, start, end) : this);
    }
}

public partial record TimeStampDiff
{
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var unit = Visit(Unit, vf, ref changed);
        var argument1 = Visit(Argument1, vf, ref changed);
        var argument2 = Visit(Argument2, vf, ref changed);
        return vf(changed ? new TimeStampDiff(unit, argument1, argument2) : this);
    }
}

public partial record MilliSecondUnit
{
    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

public partial record CreateTable
{
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var name = Visit(Name, vf, ref changed);
        var columns = Visit(Columns, vf, ref changed);
        var constraints = Constraints is null ? null : Visit(Constraints, vf, ref changed);
        // The with expression keeps any other properties of the table as they are. Constraints is
        // checked for null first, because the list overload of Visit needs a collection.
        return vf(changed ? this with { Name = name, Columns = columns, Constraints = constraints } : this);
    }
}
