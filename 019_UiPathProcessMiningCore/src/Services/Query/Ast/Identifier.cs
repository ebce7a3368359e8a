namespace UiPath.ProcessMining.Core.Services.Query.Ast;

using System.Text.RegularExpressions;

/// <summary>
/// Unquoted identifier or path or column name. Will be validated as being only alphanumerics, underscore, periods and colons
/// and will be added quoted with double quotes as a part of <see cref="ToSql()"/>
/// </summary>
public abstract partial record Identifier(string Value) : Node
{
    /// <summary>
    /// The init accessor validates again, so neither construction nor a with-expression can store
    /// an unchecked Value.
    /// </summary>
    private readonly string _value = ValidateIdentifier(Value);

    public string Value { get => _value; init => _value = ValidateIdentifier(value); }

    /// <summary>
    /// Each period-separated segment is quoted on its own: a.b becomes "a"."b".
    /// </summary>
    public sealed override SqlFragment ToSql() => string.Join(
        ".",
        Value.Split('.').Select(x => $"\"{x}\"")
    );

    public static bool IsValidIdentifier(string value) => ValidIdentifierRegex().IsMatch(value);

    /// <summary>
    /// The + rejects the empty string.
    /// </summary>
    [GeneratedRegex(@"^[A-Za-z0-9_:\.]+$")]
    private static partial Regex ValidIdentifierRegex();

    private static string ValidateIdentifier(string value)
    {
        if (!IsValidIdentifier(value))
        {
            throw new NotSupportedException("Identifier must only contain alphanumerics, underscores, colons, and periods, but got: '" + value + "'");
        }

        return value;
    }
}
