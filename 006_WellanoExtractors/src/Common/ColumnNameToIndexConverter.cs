/*
 * Maps column names to zero-based positions: Initialize copies the given names into a private
 * list, and Convert looks names up in it, so Initialize must run before Convert.
 */
using System;
using System.Collections.Generic;

namespace Wellano.Extractors.Common
{
    public class ColumnNameToIndexConverter
    {
        private List<string> columnNames;

        public void Initialize(IList<string> namedColumns)
        {
            if (namedColumns == null)
            {
                throw new ArgumentNullException(nameof(namedColumns));
            }

            this.columnNames = new();
            foreach (var name in namedColumns)
            {
                this.columnNames.Add(name);
            }
        }   

        public int Convert(string columnName)
        {
            if (columnName == null)
            {
                throw new ArgumentNullException(nameof(columnName));
            }

            // Matching is ordinal and case-sensitive, and with duplicate names the earliest wins,
            // e.g. [A, B, A] gives 0 for A.
            int columnIndex = columnNames.FindIndex(n => n.Equals(columnName));

            if (columnIndex == -1)
            {
                throw new KeyNotFoundException($"Column with name {columnName} does not exist.");
            }
            return columnIndex;
        }
    }
}
