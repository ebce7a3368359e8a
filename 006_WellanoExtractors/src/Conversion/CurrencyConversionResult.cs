/*
 * Wraps a result table and converts amounts in flagged columns for the current row. Unflagged
 * columns pass through as is. For a flagged column it reads the currency key from that column's
 * reference column in the same row. The converter then scales the amount by that currency's
 * factor. Row count and row selection go to the inner table.
 */
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

public class CurrencyConversionResult : IResultTable
{
    private readonly IResultTable inner;
    private readonly CurrencyConverter converter;
    /// <summary>
    /// Indexed by column position; it must hold at least ColumnsCount entries, and so must the
    /// reference map.
    /// </summary>
    private readonly bool[] conversionEnabledMap;
    private readonly int[] referenceFieldIndexMap;

    public int ColumnsCount => inner.ColumnsCount;

    public int RowsCount => inner.RowsCount;

    public int? SelectedRowIndex
    {
        get => inner.SelectedRowIndex;
        set => inner.SelectedRowIndex = value;
    }

    public CurrencyConversionResult(IResultTable inner, CurrencyConverter converter, bool[] conversionEnabledMap, int[] referenceFieldIndexMap)
    {
        this.inner = inner;
        this.converter = converter;
        this.conversionEnabledMap = conversionEnabledMap;
        this.referenceFieldIndexMap = referenceFieldIndexMap;
    }

    public object GetValue(int columnIndex)
    {
        object value = inner.GetValue(columnIndex);
        if (!conversionEnabledMap[columnIndex])
        {
            return value;
        }

        // The reference index points at the column that holds the currency key for this amount
        // column.
        int fieldIndex = referenceFieldIndexMap[columnIndex];
        string key = (string)inner.GetValue(fieldIndex);
        // The amount must be a non-null boxed decimal and the key a string; unboxing null to
        // decimal throws.
        return converter.Convert((decimal)value, key);
    }

    public IResultTable ShallowCopy()
    {
        // Only the inner table is copied; the converter and both maps are shared and only read.
        return new CurrencyConversionResult(inner.ShallowCopy(), converter, conversionEnabledMap, referenceFieldIndexMap);
    }
}
