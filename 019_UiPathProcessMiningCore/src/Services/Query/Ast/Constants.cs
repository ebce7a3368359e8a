using System.Data;
using System.Globalization;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

// Literal values. They render in the generic (Snowflake) form; the SQL Server transform swaps the
// ones that differ there.

public record ConstantInteger(long Value) : Node, IConstant
{
    public sealed override SqlFragment ToSql() => Value.ToString(CultureInfo.InvariantCulture);

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

public record ConstantDouble(double Value) : Node, IConstant
{
    public sealed override SqlFragment ToSql() => Value.ToString("R", CultureInfo.InvariantCulture);

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

public record ConstantDecimal(decimal Value) : Node, IConstant
{
    public sealed override SqlFragment ToSql() => Value.ToString(CultureInfo.InvariantCulture);

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

/// <summary>
/// Quotes are doubled: O'Brien gives 'O''Brien'. SQL Server nodes embed it as well, so nothing
/// else is escaped.
/// </summary>
public record ConstantText(string Value) : Node, IConstant
{
    public sealed override SqlFragment ToSql() => $"'{new SqlFragment(Value.Replace("'", "''"))}'";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

public record ConstantNull : Node, IConstant
{
    public sealed override SqlFragment ToSql() => "NULL";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

public record ConstantTrue : Node, IConstant, IBooleanExpression
{
    public sealed override SqlFragment ToSql() => "TRUE";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

public record ConstantFalse : Node, IConstant, IBooleanExpression
{
    public sealed override SqlFragment ToSql() => "FALSE";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

public record ConstantDateTime(DateTime Value) : Node, IConstant
{
    public sealed override SqlFragment ToSql() =>
        $"CAST('{new SqlFragment(Value.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture))}' AS TIMESTAMP_NTZ)";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

// Data types, for CAST and for typing parameters.

public abstract record DataType(string Sql, DbType RepresentativeDatabaseType) : Node, INodeDataType
{
    public override SqlFragment ToSql() => Sql;

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

/// <summary>
/// Text of at most Limit characters; with no limit it holds any length.
/// </summary>
public record DataTypeText(ConstantInteger? Limit = null) : Node, INodeDataType
{
    /// <summary>The longest text a limited NVARCHAR holds.</summary>
    public const int MaxLimit = 4000;

    public DataTypeText(uint limit) : this(new ConstantInteger(limit))
    {
    }

    public DbType RepresentativeDatabaseType => DbType.String;

    public sealed override SqlFragment ToSql() => Limit is null ? "NVARCHAR(MAX)" : new SqlFragment($"NVARCHAR({Limit})");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var limit = Visit(Limit, vf, ref changed);
        return vf(changed ? new DataTypeText(limit) : this);
    }
}

public record DataTypeBoolean() : DataType("BOOLEAN", DbType.Boolean);

public record DataTypeTimestamp() : DataType("TIMESTAMP_NTZ", DbType.DateTime2);

public record DataTypeDate() : DataType("DATE", DbType.Date);

public record DataTypeFloat() : DataType("FLOAT", DbType.Double);

public record DataTypeBigInt() : DataType("BIGINT", DbType.Int64);

public record DataTypeNumeric() : DataType("NUMERIC", DbType.Decimal);

public record DataTypeVariant() : DataType("VARIANT", DbType.Object);
