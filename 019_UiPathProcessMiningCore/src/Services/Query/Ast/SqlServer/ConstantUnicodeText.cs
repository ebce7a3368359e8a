/*
 * Renders a string as a SQL Server N'...' Unicode literal and doubles every single quote, so
 * O'Brien becomes N'O''Brien'.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer
{
    public record ConstantUnicodeText(string Value) : Node, IConstant
    {
        public sealed override SqlFragment ToSql() => new SqlFragment($"N'{new SqlFragment(Value.Replace("'", "''"))}'");

        public override INode HandleNode(Func<INode, INode> vf) => vf(this);
    }
}
