/*
 * Renders a CREATE TABLE statement where the replace mode picks an OR REPLACE prefix or an IF NOT
 * EXISTS guard; columns, then constraints, are comma-joined inside the parentheses.
 */
using System.Collections.Generic;
using System.Linq;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public partial record CreateTable(
    ITableName Name,
    IReadOnlyCollection<ColumnDefinition> Columns,
    ReplaceMode Replace = ReplaceMode.Replace,
    IReadOnlyCollection<CreateTableConstraint>? Constraints = null) : Node, IStatement
{
    public sealed override SqlFragment ToSql()
    {
        // A null constraint list is treated as empty, so only the columns are joined.
        var constraints = Constraints ?? [];

        return
            $"""

                        CREATE {(Replace == ReplaceMode.Replace ? new SqlFragment("OR REPLACE") : null)}
                        TABLE {(Replace == ReplaceMode.KeepExisting ? new SqlFragment("IF NOT EXISTS") : null)} {Name} (
                            {SqlFragment.Join(", ", Columns.Select(x => x.ToSql()).Concat(constraints.Select(x => x.ToSql())))}
                        )
            """;
    }
}
