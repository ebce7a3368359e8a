/*
 * Wraps a result table so its columns appear in the order stored in ColumnsOrderSettings. When
 * ordering is enabled, the constructor builds the reordered column list and a map from display
 * index to original column index. ConvertColumns returns that list, and GetValue translates a
 * display index through the map before reading the inner table. When ordering is disabled both
 * pass through unchanged, and row count and row selection go straight to the inner table either
 * way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Extractors.Conversion;

namespace Wellano.Extractors.Common
{
    public sealed class ColumnsReordered : IConversionResult, IResultTable
    {
        private readonly ColumnsOrderSettings columnsOrderSettings;
        private readonly IList<ResultColumn> originalResultColumns;
        private readonly List<ResultColumn> orderedResultColumns;
        /// <summary>
        /// Key is a display index; value is the column's position in originalResultColumns.
        /// </summary>
        private readonly Dictionary<int, int> orderedIndexesMapDic;

        public int ColumnsCount => originalResultColumns.Count;

        public int RowsCount => (InnerTable ?? throw new InvalidOperationException(nameof(InnerTable) + " has not been initialized")).RowsCount;

        public int? SelectedRowIndex
        {
            get => InnerTable?.SelectedRowIndex;
            set
            {
                if (InnerTable == null)
                    throw new InvalidOperationException(nameof(InnerTable) + " has not been initialized");

                InnerTable.SelectedRowIndex = value;
            }
        }

        public IResultTable? InnerTable { get; set; }

        public ColumnsReordered(IResultTable innerTable, IList<ResultColumn> originalResultColumns, ColumnsOrderSettings columnsOrderSettings)
        {
            InnerTable = innerTable;
            this.originalResultColumns = originalResultColumns;
            this.columnsOrderSettings = columnsOrderSettings;

            if (this.columnsOrderSettings.IsEnabled)
            {
                orderedIndexesMapDic = new Dictionary<int, int>(this.columnsOrderSettings.ColumnOrders.Count);
                // Copying the original columns gives a list of the right length whose slots are
                // then overwritten by display index.
                orderedResultColumns = [.. this.originalResultColumns]; // dummy init to list with proper count

                foreach (var resultCol in this.originalResultColumns)
                {
                    var colName = resultCol.GetName(ColumnsOrderSettings.ColumnNameConverter);
                    // Names come from the shared converter so they match those recorded in the
                    // settings; a column with no stored entry makes the constructor throw.
                    var colOrder = this.columnsOrderSettings.ColumnOrders.FirstOrDefault(colOrder => colOrder.ResultColumnName == colName);
                    if (colOrder is not null)
                    {
                        // Add throws when two entries share a display index, so such a collision
                        // fails here instead of one column silently replacing another.
                        orderedIndexesMapDic.Add(colOrder.DisplayIndex, this.originalResultColumns.IndexOf(resultCol));
                        orderedResultColumns[colOrder.DisplayIndex] = resultCol;
                    }
                    else
                        throw new InvalidOperationException("Result column not found in column order dictionary: " + colName);
                }
            }
        }

        public IEnumerable<ResultColumn> ConvertColumns()
        {
            return columnsOrderSettings.IsEnabled ? orderedResultColumns : originalResultColumns;
        }

        public object GetValue(int columnIndex)
        {
            if (columnIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(columnIndex), "Expected index greater or equal to zero");

            if (InnerTable == null)
                throw new InvalidOperationException("InnerTable has not been set");

            if (columnsOrderSettings?.IsEnabled is true)
            {
                if (orderedIndexesMapDic == null)
                    throw new InvalidOperationException("Column order dictionary has not been initialized");

                // With an order that puts original column 2 at display index 0, GetValue(0) reads
                // column 2 of the inner table.
                if (orderedIndexesMapDic.TryGetValue(columnIndex, out var orderedIndex)) // O(1)
                    columnIndex = orderedIndex;
                else
                    throw new IndexOutOfRangeException($"Column index not present in dictionary: {columnIndex}");
            }

            return InnerTable.GetValue(columnIndex);
        }

        /// <summary>
        /// The copy shares the inner table and settings and rebuilds its map from the settings as
        /// they are now.
        /// </summary>
        public IResultTable ShallowCopy() => new ColumnsReordered(InnerTable!, originalResultColumns, columnsOrderSettings);
    }
}
