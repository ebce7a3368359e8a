/*
 * Holds a temporary table name, checks its shape, and renders each dot-separated segment in double
 * quotes.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

using System.Text.RegularExpressions;

public partial record TemporaryTableName(string Value) : Node, ITableName
{
    /// <summary>
    /// Both construction and the init accessor validate the value, so with-expressions are checked
    /// too.
    /// </summary>
    private readonly string _value = ValidateIdentifier(Value);

    public string Value { get => _value; init => _value = ValidateIdentifier(value); }

    public sealed override SqlFragment ToSql() => string.Join(
        ".",
        Value.Split('.').Select(x => $"\"{x}\"")
    );

    /// <summary>
    /// Allows up to two leading '#' characters. For example, "##tmp.x" passes and renders as
    /// "##tmp"."x".
    /// </summary>
    [GeneratedRegex(@"^#?#?[A-Za-z0-9_:\.]+$")]
    private static partial Regex ValidTemporaryTableRegex();

    private static string ValidateIdentifier(string value)
    {
        if (!ValidTemporaryTableRegex().IsMatch(value))
        {
            throw new NotSupportedException("Invalid temporary table name: '" + value + "'");
        }

        return value;
    }

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var shouldCreateNew = false;

        var Value = this.Value;

        // There are no children, so vf receives this node.
        return vf(shouldCreateNew ? new TemporaryTableName(Value) : this);
    }
}
