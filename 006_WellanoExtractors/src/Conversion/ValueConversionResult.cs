/*
 * Base decorator for result tables that rewrites column types and cell values while passing row
 * navigation through. Counts and SelectedRowIndex are forwarded to InnerTable and throw
 * InvalidOperationException while it is null. GetValue reads the inner cell and hands it to
 * ConvertValue with the matching inner column, so subclasses test the unconverted type.
 * ConvertColumns yields one converted description per inner column in the same order, which keeps
 * indices aligned.
 */
using System;
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

public abstract class ValueConversionResult : IConversionResult, IResultTable
{
    private readonly IList<ResultColumn> innerColumns;

    protected ValueConversionResult(in IResultTable innerTable, in IList<ResultColumn> innerColumns)
    {
        InnerTable = innerTable;
        this.innerColumns = innerColumns;
    }

    /// <summary>
    /// A copy sharing the inner table, columns and settings.
    /// </summary>
    public virtual IResultTable ShallowCopy() => (IResultTable)MemberwiseClone();

    /// <summary>
    /// Settable after construction; every member that reads the inner table checks it for null
    /// first.
    /// </summary>
    public IResultTable? InnerTable { get; set; }

    /// <inheritdoc />
    public int ColumnsCount => (InnerTable ?? throw new InvalidOperationException("Provide an IResultTable.")).ColumnsCount;

    /// <inheritdoc />
    public int RowsCount => (InnerTable ?? throw new InvalidOperationException("Provide an IResultTable.")).RowsCount;

    /// <inheritdoc />
    public int? SelectedRowIndex
    {
        get
        {
            if (InnerTable == null)
            {
                throw new InvalidOperationException("Provide an IResultTable.");
            }

            return InnerTable?.SelectedRowIndex;
        }
        set
        {
            if (InnerTable == null)
            {
                throw new InvalidOperationException("Provide an IResultTable.");
            }

            InnerTable.SelectedRowIndex = value;
        }
    }

    protected abstract ResultColumn ConvertColumn(in ResultColumn resultColumn);

    /// <summary>
    /// This is an iterator: nothing runs until enumeration, and each enumeration calls
    /// ConvertColumn again for every inner column.
    /// </summary>
    public IEnumerable<ResultColumn> ConvertColumns()
    {
        for (var i = 0; innerColumns.Count > i; i++)
        {
            ResultColumn innerColumn = innerColumns[i];
            yield return ConvertColumn(in innerColumn);
        }
    }

    protected abstract object? ConvertValue(in ResultColumn resultColumn, in object? value);

    public object? GetValue(int columnIndex)
    {
        if (InnerTable == null)
        {
            throw new InvalidOperationException("Provide an IResultTable.");
        }

        object? value = InnerTable.GetValue(columnIndex);
        // Indexed by the inner column list, so columnIndex must be a valid inner index.
        return ConvertValue(innerColumns[columnIndex], value);
    }
}
