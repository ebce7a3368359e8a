/*
 * An empty result table with no columns or rows, a selected row that stays null and ignores sets,
 * and a null GetValue.
 */
#pragma warning disable CA1822

namespace Wellano.Extractors.Common.TestDoubles;

public class DummyResultTable : IResultTable
{
    public virtual int ColumnsCount => 0;
    public virtual int RowsCount => 0;
    public virtual int? SelectedRowIndex { get => null; set { } }

    public virtual object GetValue(int columnIndex)
    {
        return null!;
    }

    public virtual IResultTable ShallowCopy()
    {
        return new DummyResultTable();
    }
}
