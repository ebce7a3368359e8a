namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Cast(IExpression Argument, INodeDataType ResultType) : Node, IExpression, IGroupByExpression
{
    public sealed override SqlFragment ToSql() => $"CAST({Argument} AS {ResultType})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var argument = Visit(Argument, vf, ref changed);
        var resultType = Visit(ResultType, vf, ref changed);
        return vf(changed ? new Cast(argument, resultType) : this);
    }
}

public record ConditionAndValue(IBooleanExpression Condition, IExpression Value) : Node
{
    public sealed override SqlFragment ToSql() => $"WHEN {Condition} THEN {Value}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var condition = Visit(Condition, vf, ref changed);
        var value = Visit(Value, vf, ref changed);
        return vf(changed ? new ConditionAndValue(condition, value) : this);
    }
}

/// <summary>
/// The first case whose condition holds gives the value; with none, Default, or NULL when it is
/// not given.
/// </summary>
public record CaseWhen : Node, IExpression, IGroupByExpression
{
    public CaseWhen(IReadOnlyCollection<ConditionAndValue> cases, IExpression? @default = null)
    {
        Cases = cases;
        Default = @default;
    }

    public IReadOnlyCollection<ConditionAndValue> Cases { get; init; }

    public IExpression? Default { get; init; }

    public sealed override SqlFragment ToSql() =>
        $"CASE {SqlFragment.Join(" ", Cases)}{SqlFragment.Optional($" ELSE {Default}")} END";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var cases = Visit(Cases, vf, ref changed);
        var @default = Visit(Default, vf, ref changed);
        return vf(changed ? new CaseWhen(cases, @default) : this);
    }
}

public record Round(IExpression Argument, IExpression Scale) : Node, IFunction
{
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql() => $"ROUND({Argument}, {Scale})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var argument = Visit(Argument, vf, ref changed);
        var scale = Visit(Scale, vf, ref changed);
        return vf(changed ? new Round(argument, scale) : this);
    }
}

/// <summary>
/// Id of the warehouse session; SQL Server has none and gets NULL.
/// </summary>
public record CurrentSessionId : Node, IFunction
{
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql() => "CURRENT_SESSION()";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

/// <summary>
/// Id of the last query of the session; SQL Server has none and gets NULL.
/// </summary>
public record LastQueryId : Node, IFunction
{
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql() => "LAST_QUERY_ID()";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

/// <summary>
/// Number of the row in its window; used with Over.
/// </summary>
public record RowNumber : Node, IFunction
{
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql() => "ROW_NUMBER()";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}
