// Stand-in for SQL Server's query engine: runs the T-SQL that clients send on a SQLite database
// (Microsoft.Data.Sqlite) after rewriting the few T-SQL forms SQLite lacks (dbo. prefix, N'..', TOP n,
// INFORMATION_SCHEMA.COLUMNS/TABLES, CONVERT(type, x, style), date literals compared with date columns).
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public sealed record Column(string Name, string Type, byte Precision = 0, byte Scale = 0);

public sealed record ResultSet(List<Column> Columns, List<object[]> Rows);

public sealed class Engine
{
    private const RegexOptions I = RegexOptions.IgnoreCase;
    private const string Ident = @"(?:[\[""]?\w+[\]""]?\s*\.\s*)?[\[""]?(?<c>\w+)[\]""]?";
    private static readonly string[] DateFormats =
        { "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" };

    private readonly SqliteConnection _db;
    private readonly object _gate = new();

    public string Name { get; }

    /// <summary>Opens a SQLite database file, or runs a .sql script into an in-memory database.</summary>
    public Engine(string path, string name)
    {
        Name = name;
        bool script = path.EndsWith(".sql", StringComparison.OrdinalIgnoreCase);
        _db = new SqliteConnection("Data Source=" + (script ? ":memory:" : path));
        _db.Open();
        _db.CreateFunction("CONVERT", (string type, object value) => Convert(type, value, null));
        _db.CreateFunction("CONVERT", (string type, object value, long? style) => Convert(type, value, style));
        // No change tracking here: NULL, as SQL Server answers on a database without it.
        _db.CreateFunction("CHANGE_TRACKING_CURRENT_VERSION", () => (long?)null);
        if (script) Run(File.ReadAllText(path));
        string dataType = "lower(trim(CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END))";
        string catalog = $"'{name.Replace("'", "''")}' COLLATE NOCASE AS TABLE_CATALOG, 'dbo' COLLATE NOCASE AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME";
        Run($"CREATE TEMP VIEW INFORMATION_SCHEMA_TABLES AS SELECT {catalog}, " +
            "CASE m.type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE " +
            "FROM main.sqlite_master m WHERE m.type IN ('table', 'view') AND m.name NOT LIKE 'sqlite_%';" +
            $"CREATE TEMP VIEW INFORMATION_SCHEMA_COLUMNS AS SELECT {catalog}, p.name COLLATE NOCASE AS COLUMN_NAME, " +
            $"p.cid + 1 AS ORDINAL_POSITION, CASE WHEN p.\"notnull\" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, {dataType} AS DATA_TYPE " +
            "FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type IN ('table', 'view') AND m.name NOT LIKE 'sqlite_%';");
    }

    private void Run(string sql)
    {
        using var cmd = _db.CreateCommand();
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
    }

    /// <summary>Runs a T-SQL batch; returns its result sets and the rows that its other statements changed.</summary>
    public (List<ResultSet> Sets, int Affected) Execute(string sql, IEnumerable<(string Name, object Value)> parameters)
    {
        lock (_gate)
        {
            using var cmd = _db.CreateCommand();
            cmd.CommandText = Translate(sql);
            foreach (var (name, value) in parameters)
                cmd.Parameters.AddWithValue(name.StartsWith('@') ? name : "@" + name, value ?? DBNull.Value);
            using var reader = cmd.ExecuteReader();
            var sets = new List<ResultSet>();
            do
            {
                if (reader.FieldCount == 0) continue;
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
                sets.Add(new ResultSet(Columns(reader, rows), rows));
            } while (reader.NextResult());
            return (sets, reader.RecordsAffected);
        }
    }

    /// <summary>SQL Server types of a result's columns: the declared type of a table column, else the type of its values.</summary>
    private List<Column> Columns(SqliteDataReader reader, List<object[]> rows)
    {
        var schema = reader.GetSchemaTable();
        var columns = new List<Column>();
        for (int i = 0; i < reader.FieldCount; i++)
        {
            var info = schema.Rows[i];
            string declared = null;
            if (info["BaseTableName"] is string table && info["BaseColumnName"] is string column)
            {
                using var cmd = _db.CreateCommand();
                cmd.CommandText = "SELECT type FROM pragma_table_info(@t) WHERE name = @c COLLATE NOCASE";
                cmd.Parameters.AddWithValue("@t", table);
                cmd.Parameters.AddWithValue("@c", column);
                declared = cmd.ExecuteScalar() as string;
            }
            if (string.IsNullOrEmpty(declared))
            {
                var sample = rows.Select(r => r[i]).FirstOrDefault(v => v is not DBNull);
                declared = sample switch { long => "bigint", double => "float", _ => "nvarchar" };
            }
            columns.Add(Map(reader.GetName(i), declared));
        }
        return columns;
    }

    private static Column Map(string name, string declared)
    {
        var m = Regex.Match(declared.ToLowerInvariant(), @"^\s*(\w+)\s*(?:\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\))?");
        switch (m.Groups[1].Value)
        {
            // smallint and tinyint are reported as int here, while SQL Server reports each as its
            // own type.
            case "int": case "smallint": case "tinyint": return new Column(name, "int");
            case "integer": case "bigint": return new Column(name, "bigint");
            case "float": case "real": case "double": return new Column(name, "float");
            case "bit": case "boolean": return new Column(name, "bit");
            case "date": return new Column(name, "date");
            case "datetime": case "datetime2": case "smalldatetime": case "timestamp": return new Column(name, "datetime2");
            case "decimal": case "numeric": case "money":
                byte p = m.Groups[2].Success ? byte.Parse(m.Groups[2].Value) : (byte)18;
                byte s = m.Groups[3].Success ? byte.Parse(m.Groups[3].Value) : (byte)0;
                // SQL Server allows decimal precision up to 38, but this caps it at 28; money,
                // which in SQL Server always has four decimal places, becomes decimal(18, 0) here
                // unless the declared type gives a size.
                return new Column(name, "decimal", Math.Min(p, (byte)28), s);
            default: return new Column(name, "nvarchar");
        }
    }

    /// <summary>Rewrites the T-SQL forms that SQLite does not know.</summary>
    public string Translate(string sql)
    {
        sql = Regex.Replace(sql, @"(?:\[dbo\]|\bdbo)\s*\.\s*(?=[\[""\w])", "", I);
        sql = Regex.Replace(sql, @"\[?\bINFORMATION_SCHEMA\]?\s*\.\s*\[?(COLUMNS|TABLES)\b\]?", "INFORMATION_SCHEMA_$1", I);
        sql = Regex.Replace(sql, @"\bN'", "'");
        sql = Regex.Replace(sql, @"\bCONVERT\s*\(\s*(\w+(?:\s*\([^)]*\))?)\s*,", "CONVERT('$1',", I);
        // Only the first SELECT TOP is rewritten, and its LIMIT is appended to the end of the
        // whole batch, while SQL Server applies TOP to its own SELECT.
        var top = Regex.Match(sql, @"\bSELECT\s+TOP\s*(?:\(\s*(\d+)\s*\)|(\d+))", I);
        if (top.Success)
            sql = string.Concat(sql.AsSpan(0, top.Index), "SELECT", sql.AsSpan(top.Index + top.Length)).TrimEnd().TrimEnd(';')
                + " LIMIT " + top.Groups[1].Value + top.Groups[2].Value + ";";
        return CoerceDateLiterals(sql);
    }

    /// <summary>SQL Server converts a string compared with a date column to a date: do the same for the text that SQLite stores.</summary>
    private string CoerceDateLiterals(string sql)
    {
        var dateColumns = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        using (var cmd = _db.CreateCommand())
        {
            cmd.CommandText = "SELECT COLUMN_NAME, DATA_TYPE FROM INFORMATION_SCHEMA_COLUMNS WHERE DATA_TYPE IN ('date', 'datetime', 'datetime2', 'smalldatetime')";
            using var r = cmd.ExecuteReader();
            while (r.Read()) dateColumns[r.GetString(0)] = r.GetString(1) == "date";
        }
        if (dateColumns.Count == 0) return sql;
        string Fix(Match m, params string[] groups)
        {
            // A literal is coerced when a date column of that name exists in any table, whatever
            // table the query names; SQL Server goes by the type of the column actually compared.
            if (!dateColumns.TryGetValue(m.Groups["c"].Value, out bool dateOnly)) return m.Value;
            string text = m.Value;
            foreach (var g in groups.Select(n => m.Groups[n]).OrderByDescending(g => g.Index))
                if (TryParseDate(g.Value, out var d))
                    text = text.Remove(g.Index - m.Index, g.Length).Insert(g.Index - m.Index, FormatDate(d, dateOnly));
            return text;
        }
        sql = Regex.Replace(sql, Ident + @"\s*(?:=|<>|!=|>=|<=|>|<)\s*'(?<v>[^']*)'", m => Fix(m, "v"));
        return Regex.Replace(sql, Ident + @"\s+between\s+'(?<a>[^']*)'\s+and\s+'(?<b>[^']*)'", m => Fix(m, "a", "b"), I);
    }

    public static bool TryParseDate(string text, out DateTime value) =>
        DateTime.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
        || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);

    /// <summary>The text form in which the database keeps dates and timestamps.</summary>
    public static string FormatDate(DateTime value, bool dateOnly) =>
        value.ToString(dateOnly ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);

    /// <summary>T-SQL CONVERT(type, value[, style]) with the date styles 112 (yyyyMMdd), 23, 120 and 121.</summary>
    private static object Convert(string type, object value, long? style)
    {
        if (value is null or DBNull) return null;
        string t = type.ToLowerInvariant();
        string text = value as string ?? System.Convert.ToString(value, CultureInfo.InvariantCulture);
        if (t.Contains("char"))
        {
            // Only string values take a style, and only 112, 23, 120 and 121, where SQL Server
            // knows many more styles and applies them to date values too.
            if (style is null || value is not string || !TryParseDate(text, out var d)) return text;
            return style switch
            {
                112 => d.ToString("yyyyMMdd", CultureInfo.InvariantCulture),
                23 => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                120 => d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                121 => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
                _ => text
            };
        }
        if (t.StartsWith("date") || t.Contains("datetime"))
            return TryParseDate(text, out var d) ? FormatDate(d, t == "date") : throw new FormatException("Conversion failed when converting date and/or time from character string.");
        if (t.Contains("int") || t == "bit") return System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
        // decimal and numeric give a double here, where SQL Server gives an exact decimal.
        if (t.StartsWith("decimal") || t.StartsWith("numeric") || t == "float" || t == "real") return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        return value;
    }
}
