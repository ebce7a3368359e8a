/*
 * Statement nodes that create, fill and drop tables, views and sequences, and a list node that
 * joins several statements into one batch. Table and view creation share CreateModes, which turns
 * a ReplaceMode into an OR REPLACE or IF NOT EXISTS part of the text. HandleNode visits each
 * record's child nodes and rebuilds the record only when one of them changed. Plain values, such
 * as the modes, are carried over unvisited.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Statements run one after the other in one batch.
/// </summary>
public record StatementList(IReadOnlyCollection<IStatement> Statements) : Node, IStatement
{
    /// <summary>
    /// Each statement is rendered and re-wrapped from its Sql text, and the parts are joined with a
    /// semicolon and newline between them but none after the last. For example, statements A and B
    /// give A;\nB.
    /// </summary>
    public sealed override SqlFragment ToSql() => SqlFragment.Join(";\n", Statements.Select(x => new SqlFragment(x.ToSql().Sql)));

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var statements = Visit(Statements, vf, ref changed);
        return vf(changed ? new StatementList(statements) : this);
    }
}

internal static class CreateModes
{
    /// <summary>
    /// Replace gives OR REPLACE, KeepExisting gives IF NOT EXISTS, and any other mode gives
    /// neither, leaving a plain CREATE.
    /// </summary>
    public static SqlFragment OrReplace(ReplaceMode replace) => replace == ReplaceMode.Replace ? " OR REPLACE" : "";

    public static SqlFragment IfNotExists(ReplaceMode replace) => replace == ReplaceMode.KeepExisting ? " IF NOT EXISTS" : "";
}

/// <summary>
/// Creates a table from the rows of a select. The index mode matters only where columnstore
/// indexes exist (SQL Server).
/// </summary>
public record CreateOrReplaceTableFromQuery(
    ITableName TableName,
    SelectClause Definition,
    ReplaceMode Replace = ReplaceMode.Replace,
    TransientMode Transient = TransientMode.None,
    IndexMode IndexMode = IndexMode.None) : Node, IStatement
{
    public sealed override SqlFragment ToSql()
    {
        // Transient and Temporary add their keyword between OR REPLACE and TABLE; None, and any
        // other value, adds nothing.
        SqlFragment transient = Transient switch
        {
            TransientMode.Transient => " TRANSIENT",
            TransientMode.Temporary => " TEMPORARY",
            _ => "",
        };
        // For example, Replace with Temporary gives CREATE OR REPLACE TEMPORARY TABLE <name> AS,
        // with the select on the next line. IndexMode does not appear in this text.
        return $"CREATE{CreateModes.OrReplace(Replace)}{transient} TABLE{CreateModes.IfNotExists(Replace)} {TableName} AS\n{Definition}";
    }

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var tableName = Visit(TableName, vf, ref changed);
        var definition = Visit(Definition, vf, ref changed);
        // The with expression keeps Replace, Transient and IndexMode, which are plain values and
        // never visited.
        return vf(changed ? this with { TableName = tableName, Definition = definition } : this);
    }
}

public record CreateOrReplaceViewFromQuery(ITableName TableName, ISelect Definition, ReplaceMode Replace = ReplaceMode.Replace)
    : Node, IStatement
{
    /// <summary>
    /// With KeepExisting this gives CREATE VIEW IF NOT EXISTS &lt;name&gt; AS, with the select on
    /// the next line; with Replace it gives CREATE OR REPLACE VIEW.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        $"CREATE{CreateModes.OrReplace(Replace)} VIEW{CreateModes.IfNotExists(Replace)} {TableName} AS\n{Definition}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var tableName = Visit(TableName, vf, ref changed);
        var definition = Visit(Definition, vf, ref changed);
        return vf(changed ? new CreateOrReplaceViewFromQuery(tableName, definition, Replace) : this);
    }
}

/// <summary>
/// Sequence that starts at 1 and counts up by 1.
/// </summary>
public record CreateOrReplaceSequence(ISequenceName SequenceName) : Node, IStatement
{
    /// <summary>
    /// OR REPLACE is always written, so an existing sequence is recreated and starts again at 1.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"CREATE OR REPLACE SEQUENCE {SequenceName} START = 1 INCREMENT = 1";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var sequenceName = Visit(SequenceName, vf, ref changed);
        return vf(changed ? new CreateOrReplaceSequence(sequenceName) : this);
    }
}

/// <summary>
/// Column of a CREATE TABLE.
/// </summary>
public record ColumnDefinition(ColumnName Name, INodeDataType Type, bool Nullable = true) : Node
{
    /// <summary>
    /// When Nullable is false, NOT NULL is appended. When it is true, no nullability is written and
    /// the database default applies.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"{Name} {Type}{(Nullable ? new SqlFragment("") : new SqlFragment(" NOT NULL"))}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var name = Visit(Name, vf, ref changed);
        var type = Visit(Type, vf, ref changed);
        return vf(changed ? this with { Name = name, Type = type } : this);
    }
}

/// <summary>
/// Primary key constraint of a CREATE TABLE.
/// </summary>
public record CreateTableConstraint(ConstraintName Name, IReadOnlyCollection<ColumnName> PrimaryKey) : Node
{
    /// <summary>
    /// Key columns are joined in list order, which becomes the column order of the key.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"CONSTRAINT {Name} PRIMARY KEY ({SqlFragment.Join(", ", PrimaryKey)})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var name = Visit(Name, vf, ref changed);
        var primaryKey = Visit(PrimaryKey, vf, ref changed);
        return vf(changed ? new CreateTableConstraint(name, primaryKey) : this);
    }
}

/// <summary>
/// Inserts the rows of a select into a table.
/// </summary>
public record Insert(ITableName Table, ISelect Query, With? With = null) : Node, ICteCapable, IStatement
{
    /// <summary>
    /// With is written between INSERT INTO and the select, so its CTEs belong to the inserted query
    /// instead of leading the statement as in SqlServerMerge.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"""
            INSERT INTO {Table}
            {With}
            {Query}
        """;

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var table = Visit(Table, vf, ref changed);
        var query = Visit(Query, vf, ref changed);
        var with = Visit(With, vf, ref changed);
        return vf(changed ? new Insert(table, query, with) : this);
    }
}

public record DropSequence(ISequenceName SequenceName) : Node, IStatement
{
    /// <summary>
    /// There is no IF EXISTS here, unlike DropSequenceIfExists, so the sequence is expected to
    /// exist.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"DROP SEQUENCE {SequenceName}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var sequenceName = Visit(SequenceName, vf, ref changed);
        return vf(changed ? new DropSequence(sequenceName) : this);
    }
}
