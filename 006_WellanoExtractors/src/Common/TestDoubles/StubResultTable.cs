/*
 * Serves values from an in-memory list of rows, one inner list per row. GetValue reads the row
 * chosen by SelectedRowIndex.
 */
#pragma warning disable CA1822

using System;
using System.Collections.Generic;

namespace Wellano.Extractors.Common.TestDoubles;

public class StubResultTable : IResultTable
{
    protected readonly IReadOnlyList<IReadOnlyList<object>> ResultData;

    public int ColumnsCount { get; set; }
    public int RowsCount => ResultData.Count;
    public int? SelectedRowIndex { get; set; }

    public StubResultTable(IReadOnlyList<IReadOnlyList<object>> resultData)
    {
        ResultData = resultData;
        // ColumnsCount comes from the first row; an empty list leaves it 0, and it can be set
        // later.
        if (resultData.Count > 0)
        {
            ColumnsCount = resultData[0].Count;
        }
    }

    public virtual object GetValue(int columnIndex)
    {
        // No selected row throws; a row or column index out of range throws from the list itself.
        if (!SelectedRowIndex.HasValue)
        {
            throw new Exception("SelectedRowIndex is null");
        }

        return ResultData[SelectedRowIndex.Value][columnIndex];
    }

    public virtual IResultTable ShallowCopy()
    {
        // The copy shares the same row data and keeps ColumnsCount, but starts with no selected
        // row.
        return new StubResultTable(ResultData) { ColumnsCount = ColumnsCount };
    }
}
