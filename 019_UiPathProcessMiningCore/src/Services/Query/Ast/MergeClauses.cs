/*
 * Records for the clauses of a MERGE statement: the target and its alias, the source select and
 * its alias, the ON condition, and the WHEN branches that update, delete or insert. Each record
 * renders only its own piece of SQL, so the statement that owns them, such as SqlServerMerge, sets
 * their order and adds the MERGE keyword. In each HandleNode the children are visited in
 * declaration order. The record is rebuilt only when a child comes back as another instance, and
 * the result then goes to the visitor function, so a rewrite works from the leaves up.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

// Clauses of a MERGE statement (see Merge).

public record MergeInto(ITableName Target, TableAlias Alias) : Node
{
    /// <summary>
    /// Renders from INTO onward, with both the target name and its alias, for example INTO
    /// &lt;target&gt; AS &lt;alias&gt;.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"INTO {Target} AS {Alias}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var target = Visit(Target, vf, ref changed);
        var alias = Visit(Alias, vf, ref changed);
        return vf(changed ? new MergeInto(target, alias) : this);
    }
}

public record MergeUsing(ISelect Source, TableAlias Alias) : Node
{
    /// <summary>
    /// The source select is put in parentheses so it can stand as a derived table under its own
    /// alias.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"USING ({Source}) AS {Alias}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var source = Visit(Source, vf, ref changed);
        var alias = Visit(Alias, vf, ref changed);
        return vf(changed ? new MergeUsing(source, alias) : this);
    }
}

public record MergeOnSearchCondition(IBooleanExpression Condition) : Node
{
    public sealed override SqlFragment ToSql() => $"ON {Condition}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var condition = Visit(Condition, vf, ref changed);
        return vf(changed ? new MergeOnSearchCondition(condition) : this);
    }
}

/// <summary>
/// Target column set from a value of the source row.
/// </summary>
public record MergeSetColumn(ColumnName Column, IExpression Value) : Node
{
    public sealed override SqlFragment ToSql() => $"{Column} = {Value}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var column = Visit(Column, vf, ref changed);
        var value = Visit(Value, vf, ref changed);
        return vf(changed ? new MergeSetColumn(column, value) : this);
    }
}

/// <summary>
/// Updates the matched target row, or deletes it when Set is null.
/// </summary>
public record MergeWhenMatchedThen(IReadOnlyCollection<MergeSetColumn>? Set, IBooleanExpression? Condition = null) : Node
{
    /// <summary>
    /// Condition adds an extra AND filter on the matched rows. A null Set turns the branch into
    /// DELETE; any non-null Set renders UPDATE SET with its assignments joined by commas.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        $"WHEN MATCHED{SqlFragment.Optional($" AND {Condition}")} THEN {(Set is null ? new SqlFragment("DELETE") : new SqlFragment($"UPDATE SET {SqlFragment.Join(", ", Set)}"))}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        // Set is checked for null first because the list overload of Visit takes a non-null
        // collection. A null Set must stay null so the branch still renders DELETE.
        var set = Set is null ? null : Visit(Set, vf, ref changed);
        var condition = Visit(Condition, vf, ref changed);
        return vf(changed ? new MergeWhenMatchedThen(set, condition) : this);
    }
}

/// <summary>
/// Inserts a source row that has no target row.
/// </summary>
public record MergeWhenNotMatchedByTargetThen(IReadOnlyCollection<ColumnName> Columns, IReadOnlyCollection<IExpression> Values) : Node
{
    /// <summary>
    /// Columns and Values are joined separately, so they pair only by position: the nth value fills
    /// the nth column. Their counts are not compared here.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        $"WHEN NOT MATCHED THEN INSERT ({SqlFragment.Join(", ", Columns)}) VALUES ({SqlFragment.Join(", ", Values)})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var columns = Visit(Columns, vf, ref changed);
        var values = Visit(Values, vf, ref changed);
        return vf(changed ? new MergeWhenNotMatchedByTargetThen(columns, values) : this);
    }
}

/// <summary>
/// Deletes a target row that has no source row.
/// </summary>
public record MergeWhenNotMatchedBySourceThen(IBooleanExpression? Condition = null) : Node
{
    /// <summary>
    /// Unlike the matched branch, this branch can only delete. Condition only narrows which
    /// unmatched target rows are removed.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"WHEN NOT MATCHED BY SOURCE{SqlFragment.Optional($" AND {Condition}")} THEN DELETE";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var condition = Visit(Condition, vf, ref changed);
        return vf(changed ? new MergeWhenNotMatchedBySourceThen(condition) : this);
    }
}
