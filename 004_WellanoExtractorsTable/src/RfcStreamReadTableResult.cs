using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ERPConnect;

using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
    /// <summary>
    /// Exposes one package as a table by slicing each packed row into columns using the begin and
    /// length metadata.
    /// </summary>
    internal sealed class RfcStreamReadTableResult : IResultTable
    {
        /// <summary>
        /// Column metadata for the column data written in STREAM WIDTH and DATA tables. (i.e. Begin, Length and AbapType)
        /// </summary>
        private readonly IList<(int Begin, int Length, AbapType AbapType)> columnMetadata;

        /// <summary>
        /// Gets the number of columns in this result set.
        /// </summary>
        public int ColumnsCount
        {
            get { return columnMetadata.Count; }
        }

        /// <summary>
        /// Gets the number of rows in this result set.
        /// </summary>
        public int RowsCount
        {
            get { return rows?.Count ?? 0; }
        }

        private RFCStructureCollection rows;
        private RFCStructure selectedRow;
        private int? selectedRowIndex;

        /// <summary>
        /// Gets or sets the selected row index.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Is thrown when trying to set the row index to a value that doesn't exist in the result set.</exception>
        public int? SelectedRowIndex
        {
            get { return selectedRowIndex; }
            set
            {
                if (value is int newValue)
                {
                    // Accepts only an index within 0 to RowsCount - 1; anything else throws and
                    // leaves the current selection unchanged.
                    if (value >= 0 && RowsCount > newValue)
                    {
                        selectedRowIndex = newValue;
                        selectedRow = rows?[newValue];
                        return;
                    }

                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                // Setting null clears the index but leaves the previously selected row stored.
                selectedRowIndex = null;
            }
        }

        private Encoding Encoding { get; }

        private readonly int factor;

        /// <summary>
        /// Initializes a new instance of the <see cref="RfcStreamReadTableResult" /> class.
        /// </summary>
        /// <param name="columnMetadata">Column meta information containing: Position(Column Begin), Length and ABAP Type.</param>
        internal RfcStreamReadTableResult(IList<(int Begin, int Length, AbapType AbapType)> columnMetadata, Encoding encoding)
        {
            if (columnMetadata == null) throw new ArgumentNullException(nameof(columnMetadata));
            if (columnMetadata.Count <= 0) throw new ArgumentException("Result must contain at least one column.");
            this.columnMetadata = columnMetadata;
            Encoding = encoding ?? throw new ArgumentNullException(nameof(encoding));
            // Must give the same factor the extractor used to size the response column, or the
            // byte slices will be misaligned.
            this.factor = encoding.CodePage == 1200 || encoding.CodePage == 1201 ? 2 : 1;

        }


        /// <summary>
        /// Setting new rows clears the selection, so a row must be selected again before GetValue.
        /// </summary>
        internal void SetRfcRows(RFCStructureCollection rows)
        {
            this.rows = rows;
            selectedRowIndex = null;
        }

        public object GetValue(int columnIndex)
        {
            if (selectedRowIndex is null)
            {
                throw new InvalidOperationException("No row selected");
            }
            if (columnIndex >= ColumnsCount || columnIndex < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, null);
            }

            string plainTextResult = string.Empty;

            try
            {
                // Character positions become byte offsets, e.g. begin 10 in UTF-16 is byte 20.
                var columnStart = columnMetadata[columnIndex].Begin * factor;
                var columnLength = columnMetadata[columnIndex].Length * factor;
                var abapType = columnMetadata[columnIndex].AbapType;

                var bytesResult = ((byte[])selectedRow[0]).Skip(columnStart).Take(columnLength).ToArray();
                // Trailing spaces are padding from the fixed width and are removed before parsing.
                plainTextResult = Encoding.GetString(bytesResult).TrimEnd(' ');

                // Return the raw string value without converting it if the column is a string type.
                if (string.IsNullOrEmpty(plainTextResult) || abapType == AbapType.Character_256 ||
                    abapType == AbapType.LongCharacter)
                    return plainTextResult;

                return AbapString.Parse(plainTextResult, abapType);
            }
            catch (Exception ex)
            {
                // ReSharper disable once PossibleInvalidOperationException
                throw new ValueAccessException(columnIndex, (int) selectedRowIndex, plainTextResult, ex);
            }
        }



        /// <summary>
        /// Gets a new <see cref="IResultTable" /> instance with all the data of the current instance but
        /// without a selected row.
        /// </summary>
        public IResultTable ShallowCopy()
        {
            // The copy shares columnMetadata but gets its own row and selection fields, so
            // SetRfcRows on it leaves the template unchanged.
            return (RfcStreamReadTableResult)MemberwiseClone();
        }
    }
}
