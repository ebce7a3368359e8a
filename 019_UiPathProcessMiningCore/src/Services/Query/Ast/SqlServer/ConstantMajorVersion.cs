/*
 * A SQL Server constant that renders as SERVERPROPERTY('ProductMajorVersion'); having no children,
 * HandleNode simply passes itself to the visitor.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer
{
    public record ConstantMajorVersion : Node, IConstant
    {
        public sealed override SqlFragment ToSql() => new SqlFragment($"SERVERPROPERTY('ProductMajorVersion')");

        public override INode HandleNode(Func<INode, INode> vf) => vf(this);
    }
}
