using System;
using System.Collections.Generic;
using System.Linq;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Represents turning a table from a horizontal view to a vertical view.
/// </summary>
/// <param name="Source">The source of the table, which would generally be <see cref="GeneratedTableSource"/></param>
/// <param name="Alias">Alias to give to our new table.</param>
/// <param name="ValueColumn">The name of our value column, e.g. a generic column name like "Value".</param>
/// <param name="NameColumn">The name of the column represents the <see cref="ColumnsToUnpivot"/> names, which will be the resulting column names.</param>
/// <param name="ColumnsToUnpivot">The original column names of the column we're creating.</param>
public record TableSourceUnpivot(
    ITableSource Source,
    TableAlias Alias,
    ColumnName ValueColumn,
    ColumnName NameColumn,
    IReadOnlyCollection<ColumnName> ColumnsToUnpivot
) : Node, ITableSource
{
    public sealed override SqlFragment ToSql()
    {
        // ColumnsToUnpivot is joined with ", ", e.g. columns A and B with Value, Name and alias t
        // give "src UNPIVOT(Value FOR Name IN (A, B)) AS t".
        return new SqlFragment($@"{Source} UNPIVOT({ValueColumn} FOR {NameColumn} IN ({SqlFragment.Join(", ", ColumnsToUnpivot)})) AS {Alias}");
    }

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool anyChange = false;
        var subquery = Source;
        if (Source != null)
        {
            subquery = (ITableSource?)Source.HandleNode(vf);
            anyChange = anyChange || (!ReferenceEquals(subquery, Source));
        }

        var alias = Alias;
        if (Alias is not null)
        {
            alias = (TableAlias?)Alias.HandleNode(vf);
            // Alias and the two column names are compared with their type's != operator, while
            // Source is compared by reference, so what counts as a change differs between them.
            anyChange = anyChange || (alias != Alias);
        }

        var valueColumn = ValueColumn;
        if (ValueColumn is not null)
        {
            valueColumn = (ColumnName?)ValueColumn.HandleNode(vf);
            anyChange = anyChange || (valueColumn != ValueColumn);
        }

        var nameColumn = NameColumn;
        if (NameColumn is not null)
        {
            nameColumn = (ColumnName?)NameColumn.HandleNode(vf);
            anyChange = anyChange || (nameColumn != NameColumn);
        }

        // ColumnsToUnpivot has no null check and must not be null. The list is always rebuilt, but
        // it is only used when an element differs by default equality.
        var columnsToUnpivot = ColumnsToUnpivot.Select(x => (ColumnName)x.HandleNode(vf)).ToList();
        anyChange = anyChange || (!columnsToUnpivot.SequenceEqual(ColumnsToUnpivot));

        // vf sees this node last, after Source, Alias, ValueColumn, NameColumn and every unpivoted
        // column.
        return vf(anyChange
            ? new TableSourceUnpivot(subquery, alias, valueColumn, nameColumn, columnsToUnpivot)
            : this
        );
    }
}
