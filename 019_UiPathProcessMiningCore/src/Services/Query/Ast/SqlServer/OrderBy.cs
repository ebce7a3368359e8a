using System;
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

public record OrderBy(IReadOnlyCollection<SortColumn> SortColumns, OffsetFetch OffsetFetch) : Node, IOrderByNode
{
    /// <summary>
    /// Takes the sort columns of a generic ORDER BY, if any; no paging means OFFSET 0.
    /// </summary>
    public OrderBy(IOrderByNode? orderBy, OffsetFetch? offsetFetch)
        : this(orderBy?.SortColumns ?? [], offsetFetch ?? new OffsetFetch((Limit?)null))
    {
    }

    public sealed override SqlFragment ToSql()
    {
        // We need to deal with a special case in SQLServer where an ORDER BY clause with no parameters the entire clause is removed
        if (SortColumns.Count == 0 &&
            OffsetFetch.UpperBound == null &&
            OffsetFetch.Offset is ConstantInteger { Value: 0 })
            return new SqlFragment("");

        // SQL Server accepts OFFSET/FETCH only after ORDER BY, so with no sort columns (SELECT
        // NULL) stands in as a sort key that imposes no order.
        return $"ORDER BY {(SortColumns.Count > 0 ? SqlFragment.Join(", ", SortColumns) : new SqlFragment("(SELECT NULL)"))} {OffsetFetch}";
    }

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var hasChanged = false;

        var sc = SortColumns.Select(x => (SortColumn)x.HandleNode(vf)).ToList();
        hasChanged = hasChanged || !sc.SequenceEqual(SortColumns);

        var of = OffsetFetch;
        if (OffsetFetch is not null)
        {
            of = (OffsetFetch)OffsetFetch.HandleNode(vf);
            hasChanged = hasChanged || of != OffsetFetch;
        }

        // Children are visited first, then vf gets this node, which is rebuilt only when some
        // child differs.
        return vf(hasChanged ? new OrderBy(sc, of) : this);
    }
}
