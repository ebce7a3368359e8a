// Stand-in for the SAP system behind the extraction server: a few tables read from a JSON data file,
// and the where clauses of table extractions (OpenSQL style: TABLE~FIELD comparisons, BETWEEN, IN,
// NOT, AND/OR, parentheses, quoted values, dates as YYYYMMDD) evaluated over their rows. No RFC.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace XtractUniversal;

public record SapField(string Name, string Description, string Type, int Length)
{
    static readonly string[] NumericTypes = ["INT1", "INT2", "INT4", "INT8", "DEC", "CURR", "QUAN", "FLTP"];
    [JsonIgnore] public bool IsNumeric => NumericTypes.Contains(Type, StringComparer.OrdinalIgnoreCase);
}

public record SapTable(string Name, string Description, List<SapField> Fields, List<string[]> Rows)
{
    public int IndexOf(string field) => Fields.FindIndex(f => f.Name.Equals(field, StringComparison.OrdinalIgnoreCase));
}

public record SapData(List<SapTable> Tables)
{
    public static SapData Load(string path) =>
        JsonSerializer.Deserialize<SapData>(File.ReadAllText(path), JsonSerializerOptions.Web)!;

    public SapTable? Find(string name) => Tables.Find(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
}

/// <summary>Thrown for a where clause that cannot be read; the message goes back to the caller.</summary>
public class WhereClauseException(string message) : Exception(message);

public class WhereClause
{
    static readonly Regex Token = new(@"'(?:[^']|'')*'|<>|!=|<=|>=|[=<>(),]|[^\s=<>!(),']+");
    static readonly Dictionary<string, string> Operators = new(StringComparer.OrdinalIgnoreCase)
    {
        ["="] = "=", ["EQ"] = "=", ["<>"] = "<>", ["!="] = "<>", ["NE"] = "<>", ["<"] = "<", ["LT"] = "<",
        [">"] = ">", ["GT"] = ">", ["<="] = "<=", ["LE"] = "<=", [">="] = ">=", ["GE"] = ">="
    };

    readonly List<string> _tokens;
    readonly SapTable _table;
    int _pos;

    WhereClause(string text, SapTable table)
    {
        _tokens = Token.Matches(text).Select(m => m.Value).ToList();
        _table = table;
    }

    /// <summary>An empty clause selects every row.</summary>
    public static Func<string[], bool> Parse(string? text, SapTable table)
    {
        if (string.IsNullOrWhiteSpace(text)) return _ => true;
        var parser = new WhereClause(text, table);
        var predicate = parser.Or();
        if (parser._pos < parser._tokens.Count)
            throw new WhereClauseException($"Unexpected '{parser._tokens[parser._pos]}' in where clause");
        return predicate;
    }

    Func<string[], bool> Or()
    {
        var left = And();
        while (Accept("OR"))
        {
            var (l, r) = (left, And());
            left = row => l(row) || r(row);
        }
        return left;
    }

    Func<string[], bool> And()
    {
        var left = Not();
        while (Accept("AND"))
        {
            var (l, r) = (left, Not());
            left = row => l(row) && r(row);
        }
        return left;
    }

    Func<string[], bool> Not()
    {
        if (Accept("NOT"))
        {
            var inner = Not();
            return row => !inner(row);
        }
        if (Accept("("))
        {
            var inner = Or();
            Expect(")");
            return inner;
        }
        return Condition();
    }

    Func<string[], bool> Condition()
    {
        var name = Next();
        // Only the part after '~' is used, so the table name before it is never checked, where
        // OpenSQL rejects a prefix that names no table of the query.
        var field = name[(name.IndexOf('~') + 1)..];
        var index = _table.IndexOf(field);
        if (index < 0) throw new WhereClauseException($"Field {field} does not exist in table {_table.Name}");
        var numeric = _table.Fields[index].IsNumeric;
        var negate = Accept("NOT");
        Func<string[], bool> test;
        if (Accept("BETWEEN"))
        {
            var low = Value();
            Expect("AND");
            var high = Value();
            test = row => Compare(row[index], low, numeric) >= 0 && Compare(row[index], high, numeric) <= 0;
        }
        else if (Accept("IN"))
        {
            Expect("(");
            var values = new List<string> { Value() };
            while (Accept(",")) values.Add(Value());
            Expect(")");
            test = row => values.Any(v => Compare(row[index], v, numeric) == 0);
        }
        else
        {
            // LIKE and IS NULL end up here and fail with this message, while OpenSQL supports
            // both.
            if (negate || !Operators.TryGetValue(Next(), out var op))
                throw new WhereClauseException($"Expected a comparison after {name}");
            var value = Value();
            test = row => Compare(row[index], value, numeric) switch
            {
                var c when op == "=" => c == 0,
                var c when op == "<>" => c != 0,
                var c when op == "<" => c < 0,
                var c when op == ">" => c > 0,
                var c when op == "<=" => c <= 0,
                var c => c >= 0
            };
        }
        return negate ? row => !test(row) : test;
    }

    static int Compare(string a, string b, bool numeric) =>
        numeric && decimal.TryParse(a, NumberStyles.Number, CultureInfo.InvariantCulture, out var x)
                && decimal.TryParse(b, NumberStyles.Number, CultureInfo.InvariantCulture, out var y)
            ? x.CompareTo(y)
            : string.CompareOrdinal(a, b);

    string Value()
    {
        var token = Next();
        return token.StartsWith('\'') ? token[1..^1].Replace("''", "'") : token;
    }

    string Next() => _pos < _tokens.Count ? _tokens[_pos++] : throw new WhereClauseException("Where clause ends too early");

    bool Accept(string token)
    {
        if (_pos >= _tokens.Count || !_tokens[_pos].Equals(token, StringComparison.OrdinalIgnoreCase)) return false;
        _pos++;
        return true;
    }

    void Expect(string token)
    {
        if (!Accept(token)) throw new WhereClauseException($"Expected '{token}' in where clause");
    }
}
