/*
 * Decodes the fixed-width rows returned in the output table. The constructor reads each column's
 * offset, length and ABAP type from the FIELDS table, doubling byte positions for UTF-16
 * encodings. For the selected row, each column's bytes are sliced, decoded, right-trimmed and
 * parsed by type. ShallowCopy shares the layout arrays and the name mapping, and SetRfcRows
 * attaches new rows and clears the selection, so one layout serves every package.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ERPConnect;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
    internal sealed class RfcReadTableResult : IResultTableNamedColumns
    {
        private readonly int[] columnOffsets;
        private readonly int[] columnLengths;
        private readonly AbapType[] abapTypes;
        private readonly Encoding encoding;

        private readonly bool isUnicode;

        private ColumnNameToIndexConverter columnNameToIndexConverter;

        public int ColumnsCount { get; }

        public int RowsCount { get; private set; }

        private RFCStructureCollection rfcRows;
        private int? selectedRowIndex;

        /// <summary>
        /// Setting an index caches that row's first field as a byte array, and null clears it; a
        /// row must be selected before any value is read.
        /// </summary>
        public int? SelectedRowIndex
        {
            get => selectedRowIndex;

            set
            {
                if (value is int nonNullableIndex)
                {
                    // Valid indexes run from 0 to RowsCount - 1, so every index throws when there
                    // are no rows.
                    if (0 > nonNullableIndex || RowsCount <= nonNullableIndex)
                        throw new ArgumentOutOfRangeException("value");

                    selectedRowIndex = nonNullableIndex;
                    selectedRow = (byte[])rfcRows[nonNullableIndex][0];
                }
                else
                {
                    selectedRowIndex = null;
                    selectedRow = null;
                }
            }
        }

        private byte[] selectedRow;

        /// <summary>
        /// Shares the row reference and the layout arrays of the source; the copy starts with no
        /// row selected.
        /// </summary>
        private RfcReadTableResult(RfcReadTableResult rrtr)
        {
            this.rfcRows = rrtr.rfcRows;
            this.RowsCount = this.rfcRows?.Count ?? 0;

            this.columnOffsets = rrtr.columnOffsets;
            this.columnLengths = rrtr.columnLengths;
            this.abapTypes = rrtr.abapTypes;
            this.encoding = rrtr.encoding;
            this.ColumnsCount = rrtr.ColumnsCount;
            this.columnNameToIndexConverter = rrtr.columnNameToIndexConverter;
        }


        internal RfcReadTableResult(RFCTable fields, Encoding encoding)
        {
            if (null == fields) throw new ArgumentNullException("fields");
            this.encoding = encoding ?? throw new ArgumentNullException(nameof(encoding));
            RFCStructureCollection rows = fields.Rows;
            int count = rows.Count;

            // An empty FIELDS table is rejected, so every result has at least one column.
            if (0 >= count) throw new ArgumentOutOfRangeException("fields", "fields table must contain at least one row");

            columnNameToIndexConverter = new ColumnNameToIndexConverter();

            var fieldNames = new List<string>();
            foreach (RFCStructure row in rows)
            {
                fieldNames.Add(row["FIELDNAME"].ToString());
            }
            columnNameToIndexConverter.Initialize(fieldNames);

            columnLengths = new int[count];
            columnOffsets = new int[count];
            abapTypes = new AbapType[count];


            // Code pages 1200 and 1201 use two bytes per character; every other encoding is
            // counted as one byte per character.
            switch (encoding.CodePage)
            {
                case 1200: // little endian
                case 1201: // big endian...
                    isUnicode = true;
                    break;
                default:
                    isUnicode = false;
                    break;
            }

            int factor = isUnicode ? 2 : 1;




            for (int i = 0; count > i; ++i)
            {
                RFCStructure row = rows[i];
                // In a two-byte encoding, offset 10 and length 4 become byte offset 20 and byte
                // length 8.
                columnOffsets[i] = (int)AbapString.ParseSignedInteger((string)row["OFFSET"]) * factor;
                columnLengths[i] = (int)AbapString.ParseSignedInteger((string)row["LENGTH"]) * factor;
                abapTypes[i] = AbapColumn.FromAbapTypeId((string)row["TYPE"]);
            }
            ColumnsCount = columnOffsets.Length;
        }

        /// <summary>
        /// Compares each field's string length, scaled to bytes, with the column length at the same
        /// position. A field of string length 20 in a two-byte encoding needs 40 bytes, so a
        /// 30-byte column flags it. Results are produced lazily.
        /// </summary>
        internal IEnumerable<TableField> GetTruncatedFields(IList<TableField> fields)
        {
            int count = fields.Count;
            int factor = isUnicode ? 2 : 1;
            // fields list may have fewer fields than fields table if table was partially intialized through SQL preview
            for (int i = 0; count > i; ++i)
            {
                TableField field = fields[i];
                int stringLength = field.StringLength * factor;
                int packageColumnLength = columnLengths[i];

                if (stringLength > packageColumnLength)
                    yield return field;
            }
        }

        internal void SetRfcRows(RFCStructureCollection rows)
        {
            rfcRows = rows ?? throw new ArgumentNullException("rows");
            RowsCount = rfcRows.Count;
            selectedRow = null;
            selectedRowIndex = null;
        }

        internal string GetValueRaw(int columnIndex)
        {
            if (!selectedRowIndex.HasValue) throw new InvalidOperationException("No row selected");
            if (0 > columnIndex || ColumnsCount <= columnIndex) throw new ArgumentOutOfRangeException("columnIndex", columnIndex, default);

            try
            {
                // Trailing spaces are padding of the fixed-width column and are removed; leading
                // spaces are kept.
                return encoding.GetString(selectedRow, columnOffsets[columnIndex], columnLengths[columnIndex])?.TrimEnd(' ');
            }
            catch (Exception e)
            {
                // Decoding failures are rethrown with the column and row index attached.
                throw new ValueAccessException(columnIndex, selectedRowIndex.Value, e);
            }
        }

        public object GetValue(int columnIndex)
        {
            string raw = GetValueRaw(columnIndex);

            try
            {
                return AbapString.Parse(raw, abapTypes[columnIndex]);
            }
            catch (Exception e)
            {
                throw new ValueAccessException(columnIndex, selectedRowIndex.Value, raw, e);
            }
        }

        /// <summary>
        /// The name is mapped through the converter built from the FIELDNAME values, in the order
        /// of the FIELDS table.
        /// </summary>
        public object GetValue(string columnName) => GetValue(columnNameToIndexConverter.Convert(columnName));

        public RfcReadTableResult ShallowCopy()
        {
            return new RfcReadTableResult(this);
        }

        IResultTable IResultTable.ShallowCopy() => ShallowCopy();
    }
}
