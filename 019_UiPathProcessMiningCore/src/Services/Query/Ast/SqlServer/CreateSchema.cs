/*
 * Emits a CREATE SCHEMA for SQL Server that does nothing if the schema exists, checked through
 * sys.schemas. It runs through EXEC because CREATE SCHEMA must be the only statement in its batch.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer
{
    public record CreateSchema(Ast.SchemaName Name) : Node, IStatement
    {
        public sealed override SqlFragment ToSql()
        {
            var schemaName = new SqlFragment(Name.Value?.Replace("'", "''"));
            // The name sits in brackets inside a quoted EXEC string, so ] is doubled for the
            // identifier and then ' for the string: a]b' becomes a]]b''.
            var bracketedSchemaName = new SqlFragment(Name.Value?.Replace("]", "]]").Replace("'", "''"));
            return new SqlFragment($"""
                IF NOT EXISTS (SELECT 1 FROM sys.schemas WHERE name = '{schemaName}') EXEC('CREATE SCHEMA [{bracketedSchemaName}]')
                """);
        }

        public override INode HandleNode(Func<INode, INode> vf)
        {
            var changed = false;

            var name = Name;
            if (Name is not null)
            {
                name = (Ast.SchemaName)Name.HandleNode(vf);
                // Record value equality is used here, so a rebuilt but equal name counts as
                // unchanged.
                changed = changed || name != Name;
            }

            return vf(changed ? new CreateSchema(name) : this);
        }
    }
}
