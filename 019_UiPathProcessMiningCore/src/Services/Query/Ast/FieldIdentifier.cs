namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Quoted identifier or path or column name. Will be added quoted with double quotes as
/// a part of <see cref="ToSql()"/> after validation that it doesn't contain any quote characters.
/// </summary>
public abstract record FieldIdentifier(string Value) : Node
{
    private readonly string _value = ValidateIdentifier(Value);

    public string Value { get => _value; init => _value = ValidateIdentifier(value); }

    public sealed override SqlFragment ToSql() => string.Join(
        ".",
        Value.Split('.').Select(x => $"\"{x}\"")
    );

    private static string ValidateIdentifier(string value)
    {
        // Only " and ] are rejected, since either could close a quoted identifier; spaces and
        // other characters pass.
        if (value.Contains('"') || value.Contains(']'))
        {
            throw new NotSupportedException("Invalid identifier '" + value + "'");
        }

        return value;
    }
}

public partial record ColumnReference : FieldIdentifier, IExpression, IGroupByExpression
{
    /// <summary>
    /// The period makes ToSql split the value back into parts: alias t and column id give "t"."id".
    /// A period inside either value adds further segments.
    /// </summary>
    public ColumnReference(TableAlias alias, ColumnName column)
        : base(alias.Value + "." + column.Value)
    {
    }

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var shouldCreateNew = false;

        var Value = this.Value;

        return vf(shouldCreateNew ? new ColumnReference(Value) : this);
    }
}
