/*
 * Holds a file path as an AST node whose text ToSql emits verbatim, so the value constructor
 * screens it first. The path must match an allow-list of characters and must not contain "--";
 * colons are then replaced with underscores before the value is stored. The parameterless
 * constructor skips validation and leaves Value empty. Equality, hashing and printing cover the
 * stored, already rewritten value.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public partial record FileNameFragment : Node
{
    private readonly string _Value = string.Empty;
    public FileNameFragment() { }
    protected override Type EqualityContract => typeof(FileNameFragment);
    
    public FileNameFragment(string value) : this()
    {
        // For example, "C:/data/x.csv" passes and is stored as "C_/data/x.csv", while "a--b" or "a
        // b" throws NotSupportedException.
        if (!IsValidPath(value))
            throw new NotSupportedException($"Path must only contain alphanumerics, underscores, forward slash, dashes, colons, and periods, but got: '{value}'");

        // Identifier rules:
        // https://learn.microsoft.com/en-us/sql/relational-databases/databases/database-identifiers?view=sql-server-ver17
        _Value = value.Replace(':', '_');
    }

    public string Value => _Value;
    
    public sealed override SqlFragment ToSql() => new SqlFragment(Value);
    
    static private bool IsValidPath(string value)
        => ValidPathRegex().IsMatch(value) && !value.Contains("--");
    
    /// <summary>
    /// Allows letters, digits, underscore, colon, forward slash, period, backslash and dash, one or
    /// more, anchored at both ends, so an empty string fails.
    /// </summary>
    [GeneratedRegex(@"^[A-Za-z0-9_:/.\\\-]+$")]
    private static partial Regex ValidPathRegex();

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        return vf(!changed ? this : new FileNameFragment());
    }
    
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("FileNameFragment");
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
        builder.Append("Value = ");
        builder.Append(Value);
        return true;
    }

    public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this._Value);

    public virtual bool Equals(FileNameFragment? other) => ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<string>.Default.Equals(this._Value, other._Value);

    protected FileNameFragment(FileNameFragment original)
    : base(original)
    {
        this._Value = original._Value;
    }
}
