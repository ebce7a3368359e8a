/*
 * Represents a request to list tables as a query AST node with the same shape as DescribeColumns:
 * ToSql and With throw, and HandleNode rewrites the table names through the visitor. Table rows
 * are meant to be mapped into TableInfo. Their type column is converted by a Dapper handler
 * registered for the TableTypeWrapper record, which translates between TableType members and their
 * EnumMember text. The static constructor registers that handler the first time DescribeTables
 * itself is used.
 */
using System.Runtime.Serialization;
using System.Text;
using Dapper;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record DescribeTables : Node, IQuery
{
    private readonly IReadOnlyCollection<ITableName> _Tables;
    public DescribeTables(IReadOnlyCollection<ITableName> Tables)
    {
        this._Tables = Tables;
    }

    protected override Type EqualityContract => typeof(DescribeTables);

    public IReadOnlyCollection<ITableName> Tables
    {
        get => this._Tables;
        init => this._Tables = value;
    }

    static DescribeTables()
    {
        SqlMapper.AddTypeHandler(typeof(TableTypeWrapper), new TableTypeHandler());
    }

    public With With => throw new NotSupportedException("DescribeTables nodes are not true select statements and do not support With clauses");

    public sealed override SqlFragment ToSql() => throw new NotImplementedException("handled by transforms");


    /// <summary>
    /// The Dapper handler is registered for this wrapper, not for TableType itself. The
    /// parameterless constructor leaves Value at BaseTable, the enum's zero value.
    /// </summary>
    public record TableTypeWrapper
    {
        public TableTypeWrapper()
        {
        }

        public TableTypeWrapper(TableType value)
        {
            Value = value;
        }

        public TableType Value { get; init; }
    }

    /// <summary>
    /// Any property a mapper leaves unset keeps these defaults: an empty Name and a BaseTable type.
    /// </summary>
    public record TableInfo
    {
        public TableInfo()
        {
            Name = String.Empty;
            Type = new TableTypeWrapper(TableType.BaseTable);
        }

        public string Name { get; init; }

        public TableTypeWrapper Type { get; init; }
    }

    private sealed class TableTypeHandler : SqlMapper.TypeHandler<TableTypeWrapper>
    {
        /// <summary>
        /// Builds the lookup on every call, keyed by each TableType member's EnumMember text, with
        /// the dictionary's default case-sensitive comparison. For example, "VIEW" yields View,
        /// while "view", "TABLE" or null throws InvalidOperationException. Null is turned into an
        /// empty string, which matches no key.
        /// </summary>
        public override TableTypeWrapper Parse(object value)
        {
            Dictionary<string, TableTypeWrapper> enums = [];
            enums.Add(TableType.BaseTable.GetEnumMemberValue(), new(TableType.BaseTable));
            enums.Add(TableType.View.GetEnumMemberValue(), new(TableType.View));
    
            var input = value?.ToString() ?? string.Empty;
            var result = enums.TryGetValue(input);
            return result ?? throw new InvalidOperationException($"Unknown table type '{value}'");
        }

        /// <summary>
        /// Writes the member's EnumMember text; a null wrapper leaves the parameter's Value as it
        /// was.
        /// </summary>
        public override void SetValue(System.Data.IDbDataParameter parameter, TableTypeWrapper? wrapper)
        {
            if (wrapper is not null)
            {
                parameter.Value = wrapper.Value.GetEnumMemberValue();
            }
        }
    }

    /// <summary>
    /// The EnumMember strings are what Parse and SetValue exchange with the database, so changing
    /// them breaks the mapping of stored values.
    /// </summary>
    public enum TableType
    {
        // https://learn.microsoft.com/en-us/sql/relational-databases/system-information-schema-views/tables-transact-sql?view=sql-server-ver17
        [EnumMember(Value = "BASE TABLE")]
        BaseTable = 0,
        [EnumMember(Value = "VIEW")]
        View = 1
    }
    /// <summary>
    /// Each table name is visited first. A new node is built only when SequenceEqual finds an
    /// element that differs; otherwise vf receives this same instance.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        var handledTables = Tables.Select(x => (ITableName)x.HandleNode(vf)).ToList();
        changed = changed || !handledTables.SequenceEqual(Tables);
        return vf(!changed ? this : new DescribeTables(handledTables));
    }
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("DescribeTables");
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
        builder.Append(", With = ");
        builder.Append("not supported");
        return true;
    }

    public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<IReadOnlyCollection<ITableName>>.Default.GetHashCode(this._Tables);

    /// <summary>
    /// Tables are compared with the collection's own Equals, not element by element as HandleNode
    /// does.
    /// </summary>
    public virtual bool Equals(DescribeTables? other) => ReferenceEquals(this, other) || base.Equals(other) && EqualityComparer<IReadOnlyCollection<ITableName>>.Default.Equals(this._Tables, other._Tables);

    protected DescribeTables(DescribeTables original)
    : base(original)
    {
        this._Tables = original._Tables;
    }

    public void Deconstruct(out IReadOnlyCollection<ITableName> Tables)
    {
        Tables = this.Tables;
    }
}
