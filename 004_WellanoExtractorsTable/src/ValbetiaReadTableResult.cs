/*
 * Presents received package rows as one row-and-column result. Each result column maps to a column
 * of either the flat or the deep row collection supplied by SetRfcRows. Callers select a row
 * through SelectedRowIndex and then read values with GetValue. ShallowCopy gives another view over
 * the same rows with its own selection.
 */
using Wellano.Extractors.Common;
using ERPConnect;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wellano.Extractors.Table
{
    internal class ValbetiaReadTableResult : IResultTable
    {
        /// <summary>
        /// Per result column, this records which collection to read and the column index there. For
        /// example, [(false,0),(true,2)] makes GetValue(1) read column 2 of the selected deep row.
        /// </summary>
        private readonly IList<(bool isDeep, int columnIndex)> columnMapping;
        private RFCStructureCollection flatRows;
        private RFCStructureCollection deepRows;
        private int? selectedRowIndex;
        private RFCStructure selectedFlatRow;
        private RFCStructure selectedDeepRow;

        public int RowsCount { get; private set; }

        public int ColumnsCount => columnMapping.Count;

        public int? SelectedRowIndex
        {
            get { return selectedRowIndex; }
            set
            {
                // The valid range is 0 to RowsCount - 1. Null clears only the index, after which
                // GetValue refuses to read.
                if (value.HasValue)
                {
                    int index = value.Value;
                    if (0 > index || RowsCount <= index) throw new ArgumentOutOfRangeException(nameof(value));

                    selectedRowIndex = index;
                    // A missing collection leaves its cached row null, so reading a column mapped
                    // to it fails and is wrapped in ValueAccessException.
                    selectedFlatRow = flatRows?[index];
                    selectedDeepRow = deepRows?[index];
                }
                else
                {
                    selectedRowIndex = null;
                }
            }
        }

        private ValbetiaReadTableResult(ValbetiaReadTableResult table)
        {
            columnMapping = table.columnMapping;
            flatRows = table.flatRows;
            deepRows = table.deepRows;

            // Shares the mapping and collections but starts with no selected row; flat rows take
            // precedence for the count, and 0 is used when both are null.
            RowsCount = flatRows?.Count ?? deepRows?.Count ?? 0;
        }

        internal ValbetiaReadTableResult(IList<(bool isDeep, int columnIndex)> columnMapping)
        {
            if ((columnMapping == null) || (!columnMapping.Any()))
            {
                throw new ArgumentOutOfRangeException(nameof(columnMapping), "Result must contain at least one column.");
            }

            this.columnMapping = columnMapping;
        }

        internal void SetRfcRows(RFCStructureCollection flatRows, RFCStructureCollection deepRows)
        {
            this.flatRows = flatRows;
            this.deepRows = deepRows;

            // Flat rows give the count when present; otherwise deepRows must be non-null. The
            // selection is reset because the rows have changed.
            RowsCount = flatRows?.Count ?? deepRows.Count;
            selectedRowIndex = null;
        }

        public object GetValue(int columnIndex)
        {
            if (selectedRowIndex == null) throw new InvalidOperationException("No row selected");

            if (columnIndex > ColumnsCount - 1 || columnIndex < 0) throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, null);

            try
            {
                var column = columnMapping[columnIndex];

                return column.isDeep
                    ? selectedDeepRow[column.columnIndex]
                    : selectedFlatRow[column.columnIndex];
            }
            catch (Exception exception)
            {
                // Any failure reading the value is rethrown with the result column and row index
                // attached.
                throw new ValueAccessException(columnIndex, (int)selectedRowIndex, exception);
            }
        }

        public IResultTable ShallowCopy()
        {
            return new ValbetiaReadTableResult(this);
        }
    }
}
