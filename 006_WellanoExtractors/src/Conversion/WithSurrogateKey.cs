/*
 * Wraps a result table so that each row carries a 64-bit surrogate key hashed from the source name
 * and the row's original primary key values. The constructor copies the column list and records
 * the original key columns. It then reuses an existing key column or inserts a new one at index 0,
 * recording that shift in innerIndexOffset. GetValue computes the hash for the key column on every
 * read and maps all other indices back to the inner table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Common;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

/// <summary>Wraps another result table, adding a surrogate key computed from the primary key values</summary>
public sealed class WithSurrogateKey : IConversionResult, IResultTable
{
    private readonly IList<ResultColumn> surrogateKeyResultColumns;
    private readonly IEnumerable<ResultColumn> originalPkResultColumns;
    private readonly string sapSourceName;
    private readonly ByteBufferManager bufferManager;
    /// <summary>
    /// This is 1 when a key column was inserted at position 0, otherwise 0, and is subtracted from
    /// outer indices to reach inner columns.
    /// </summary>
    private readonly int innerIndexOffset;

    /// <inheritdoc />
    public int ColumnsCount => surrogateKeyResultColumns.Count;

    /// <inheritdoc />
    public int RowsCount => (InnerTable ?? throw new InvalidOperationException("InnerTable has not been initialized"))
        .RowsCount;

    /// <inheritdoc />
    public int? SelectedRowIndex
    {
        get => InnerTable?.SelectedRowIndex;
        set => InnerTable!.SelectedRowIndex = value;
    }

    public IResultTable? InnerTable { get; set; }

    public WithSurrogateKey(
        in IResultTable innerTable,
        in IList<ResultColumn> resultColumns,
        in string sapSourceName)
    {
        InnerTable = innerTable;
        this.sapSourceName = sapSourceName;
        // Only the list is new; the ResultColumn objects are shared with the caller, so the flag
        // changes below also show up in resultColumns.
        surrogateKeyResultColumns = new List<ResultColumn>(resultColumns);
        bufferManager = new ByteBufferManager(1024);

        // ToArray captures the key columns now, before the loop below clears their IsPrimaryKey
        // flags; a deferred query would then find none.
        originalPkResultColumns = surrogateKeyResultColumns
            .Where(col => col.IsPrimaryKey && !col.IsSurrogateKey)
            .ToArray();

        // A column named VALBETIA_SURR_KEY is also taken as the key slot.
        var skCol = surrogateKeyResultColumns.FirstOrDefault(
            col => col.IsSurrogateKey || col.Name == "VALBETIA_SURR_KEY");

        if (skCol == null)
        {
            // Needs at least one column, because the new key column borrows the name converter of
            // the first one.
            var converter = resultColumns[0].ColumnNameConverter;
            var newSkCol = ResultColumn.NewSurrogateKey(converter, string.Empty);
            surrogateKeyResultColumns.Insert(0, newSkCol);
            innerIndexOffset = 1;
        }
        else
        {
            // An existing column keeps its position, so innerIndexOffset stays 0 and the hash
            // replaces its inner value.
            skCol.IsSurrogateKey = true;
            skCol.IsPrimaryKey = true;
            skCol.ResultType = ResultType.Long;
        }

        // There can only be one PK, and it has to be a surrogate key.
        foreach (var col in surrogateKeyResultColumns)
        {
            if (col.IsPrimaryKey && !col.IsSurrogateKey)
            {
                col.IsPrimaryKey = false;
            }
        }
    }

    /// <summary>
    /// The copy shares the column list and buffer manager with its source.
    /// </summary>
    private WithSurrogateKey(WithSurrogateKey copyFrom)
    {
        InnerTable = copyFrom.InnerTable;
        surrogateKeyResultColumns = copyFrom.surrogateKeyResultColumns;
        originalPkResultColumns = copyFrom.originalPkResultColumns;
        sapSourceName = copyFrom.sapSourceName;
        bufferManager = copyFrom.bufferManager;
        innerIndexOffset = copyFrom.innerIndexOffset;
    }

    /// <inheritdoc />
    public IEnumerable<ResultColumn> ConvertColumns() => surrogateKeyResultColumns;

    private long GetSurrogateKeyHash()
    {
        if (InnerTable == null)
        {
            throw new InvalidOperationException("InnerTable has not been initialized");
        }

        // The buffer is reused on every call, so it is cleared first; null key values add nothing
        // to it.
        bufferManager.Clear();
        bufferManager.Write(sapSourceName);
        foreach (var col in originalPkResultColumns)
        {
            // The offset undoes the shift caused by inserting the key at 0, if one was inserted.
            var i = surrogateKeyResultColumns.IndexOf(col) - innerIndexOffset;
            var value = InnerTable.GetValue(i);
            if (value != null)
            {
                bufferManager.Write(value);
            }
        }

        ulong skHash = Fnv1aHash64.Calculate(bufferManager.AsSlice());
        // In the default unchecked context, hashes of 2^63 or more become negative longs.
        var result = (long)skHash;
        return result;
    }

    /// <inheritdoc />
    public IResultTable ShallowCopy() => new WithSurrogateKey(this);

    /// <inheritdoc />
    public object? GetValue(int columnIndex)
    {
        if (InnerTable == null)
        {
            throw new InvalidOperationException("InnerTable has not been initialized");
        }

        if (surrogateKeyResultColumns[columnIndex].IsSurrogateKey)
        {
            return GetSurrogateKeyHash();
        }

        // All other columns map to the inner column shifted left by the inserted key, if any.
        return InnerTable.GetValue(columnIndex - innerIndexOffset);
    }
}
