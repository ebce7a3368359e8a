/*
 * Presents an inner table under a new list of destination columns. Each destination column either
 * reads a source column or is always null. The constructor checks that mapping is enabled and
 * validates the mapping. It then builds a lookup from destination index to source index once, and
 * GetValue uses it for every read. Row count and row selection come from InnerTable. A shallow
 * copy shares all mapping state and the same InnerTable reference until that property is
 * reassigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

/// <summary>
/// Provides a remapping of columns, which may include reordering and excluding of columns,
/// as well as the introduction of null columns.
///
/// Implements <see cref="IResultTable"/> and <see cref="IConversionResult"/>.
/// </summary>
public sealed class ColumnsRemapped : IConversionResult
{
    private readonly IList<ResultColumn> sourceColumns;
    private readonly IList<string> destinationColumns;
    private readonly ColumnMapping columnMapping;
    /// <summary>
    /// Keys are destination indexes and values are source indexes; a null value marks a mapped null
    /// column.
    /// </summary>
    private readonly Dictionary<int, int?> columnMappingIndexDictionary;

    /// <summary>
    /// Settable so that a copy can be pointed at another table. Row count, row selection and reads
    /// throw while it is null, except the SelectedRowIndex getter, which returns null.
    /// </summary>
    public IResultTable InnerTable { get; set; }

    public int ColumnsCount => destinationColumns.Count;

    public int RowsCount => (InnerTable ?? throw new InvalidOperationException("InnerTable has not been initialized")).RowsCount;

    public int? SelectedRowIndex
    {
        get { return InnerTable?.SelectedRowIndex; }
        set
        {
            if (InnerTable == null)
            {
                throw new InvalidOperationException("InnerTable has not been initialized");
            }

            InnerTable.SelectedRowIndex = value;
        }
    }

    public ColumnsRemapped(
        IResultTable innerTable,
        IList<ResultColumn> sourceColumns,
        ColumnMapping columnMapping,
        IList<string> destinationColumns)
    {
        InnerTable = innerTable;
        this.sourceColumns = sourceColumns ?? throw new ArgumentNullException(nameof(sourceColumns));
        this.destinationColumns = destinationColumns ?? throw new ArgumentNullException(nameof(destinationColumns));
        this.columnMapping = columnMapping ?? throw new ArgumentNullException(nameof(columnMapping));

        if (!this.columnMapping.IsEnabled)
        {
            throw new InvalidOperationException("ColumnMappedTable can only be used when the column mapping setting is enabled");
        }

        this.columnMapping.ValidateMapping(sourceColumns, destinationColumns);
        // Must run after ValidateMapping and after all three fields are set, because the lookup
        // reads them.
        columnMappingIndexDictionary = GetColumnMappingDictionary();
    }

    private ColumnsRemapped(
        ColumnsRemapped copyFrom)
    {
        InnerTable = copyFrom.InnerTable;
        sourceColumns = copyFrom.sourceColumns;
        columnMapping = copyFrom.columnMapping;
        destinationColumns = copyFrom.destinationColumns;
        columnMappingIndexDictionary = copyFrom.columnMappingIndexDictionary;
    }

    private Dictionary<int, int?> GetColumnMappingDictionary()
    {
        Dictionary<int, int?> map = new(columnMapping.Mappings.Count);
        using IEnumerator<ColumnMap> enumMap = columnMapping.Mappings.GetEnumerator();
        while (enumMap.MoveNext())
        {
            ColumnMap colMap = enumMap.Current;
            // IndexOf returns -1 when the destination name is not in the list.
            int destinationIndex = destinationColumns.IndexOf(colMap.DestinationColumnName);
            if (colMap.SourceColumnName == null)
            {
                // Map.Add throws if two mappings resolve to the same destination index.
                map.Add(destinationIndex, null);
            }
            else
            {
                // Single throws unless exactly one source column has this name.
                ResultColumn sourceCol = sourceColumns.Single(sourceCol => sourceCol.Name == colMap.SourceColumnName);
                int sourceIndex = sourceColumns.IndexOf(sourceCol);
                // For example, with destinations ["A","B","C"], mapping A to the source column at
                // index 2 and B to no source gives {0:2, 1:null}.
                map.Add(destinationIndex, sourceIndex);
            }
        }

        return map;
    }

    public IEnumerable<ResultColumn> ConvertColumns()
    {
        return columnMapping.GetMappedResultColumns(sourceColumns, destinationColumns);
    }

    public object GetValue(int destinationColumnIndex)
    {
        if (InnerTable == null)
        {
            throw new InvalidOperationException("InnerTable has not been initialized");
        }

        // Following that example, GetValue(0) reads inner column 2, GetValue(1) returns null from
        // the null entry, and GetValue(2) returns null because C has no entry.
        if (columnMappingIndexDictionary.TryGetValue(destinationColumnIndex, out int? sourceIndex) && sourceIndex.HasValue)
            return InnerTable.GetValue(sourceIndex.Value);

        // unmapped columns (null columns)
        return null;
    }

    public IResultTable ShallowCopy()
    {
        // The copy reuses the same InnerTable, so setting SelectedRowIndex through either object
        // moves the row on that shared table.
        return new ColumnsRemapped(this);
    }
}
