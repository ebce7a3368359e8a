/*
 * Represents a request to list column metadata for a set of tables as a query AST node that cannot
 * render itself as SQL. ToSql and With both throw, so a transform has to replace this node before
 * SQL text is produced. Result rows are meant to be read through Dapper as ColumnInfo, and the
 * static constructor registers the ColumnId type handler for that mapping. HandleNode rewrites the
 * table names through the visitor, and equality, hashing and printing follow record semantics over
 * the table collection.
 */
using System.Data;
using System.Text;
using Dapper;
using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record DescribeColumns : Node, IQuery
{
    private readonly IReadOnlyCollection<ITableName> _Tables;
    public DescribeColumns(IReadOnlyCollection<ITableName> Tables)
    {
        this._Tables = Tables;
    }

    protected override Type EqualityContract => typeof(DescribeColumns);

    public IReadOnlyCollection<ITableName> Tables
    {
        get => this._Tables;
        init => this._Tables = value;
    }

    /// <summary>
    /// Runs before the first instance is created or a static member is used. Touching only the
    /// nested ColumnInfo type does not run it, so the handler is registered globally only after
    /// DescribeColumns itself has been used.
    /// </summary>
    static DescribeColumns()
    {
        SqlMapper.AddTypeHandler(typeof(ColumnId), new ColumnId.DapperTypeHandler());
    }

    public With With => throw new NotSupportedException("DescribeColumns nodes are not true select statements and do not support With clauses");

    public sealed override SqlFragment ToSql() => throw new NotImplementedException("handled by transforms");


    public record ColumnInfo(string TableName, ColumnId ColumnName, string DataType, bool Nullable);

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        var handledTables = Tables.Select(x => (ITableName)x.HandleNode(vf)).ToList();
        changed = changed || !handledTables.SequenceEqual(Tables);
        return vf(!changed ? this : new DescribeColumns(handledTables));
    }
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("DescribeColumns");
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
        builder.Append("Tables = ");
        builder.Append(Tables);
        // With is printed as fixed text because reading the With property would throw.
        builder.Append(", With = ");
        builder.Append("(not supported)");
        return true;
    }

    public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<IReadOnlyCollection<ITableName>>.Default.GetHashCode(this._Tables);

    public virtual bool Equals(DescribeColumns? other) => ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<IReadOnlyCollection<ITableName>>.Default.Equals(this._Tables, other._Tables);

    protected DescribeColumns(DescribeColumns original)
    : base(original)
    {
        this._Tables = original._Tables;
    }

    public void Deconstruct(out IReadOnlyCollection<ITableName> Tables)
    {
        Tables = this.Tables;
    }
}
