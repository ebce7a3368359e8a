/*
 * Presents rows of cached strings as a typed result table. A caller selects a row through
 * SelectedRowIndex and then reads columns with GetValue, which converts the stored text back to
 * the column's result type. It reads the text forms ResultColumnCsvWriter produces and uses the
 * same timestamp format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Wellano.Common;
using Wellano.Extractors.Common;

namespace Wellano.Runtime.ResultCache
{
    using Extractors = Wellano.Extractors;
    public sealed class ResultCacheResultTable : IResultTable
    {
        /// <summary>
        /// Each row holds one string per column, in the same order as resultColumns; GetValue
        /// expects every row to have at least ColumnsCount entries.
        /// </summary>
        private readonly IList<string[]> rows;
        private readonly IList<ResultColumn> resultColumns;
        /// <summary>
        /// Null until a row is selected; GetValue throws while it is null.
        /// </summary>
        private int? selectedRowIndex;
        /// <summary>
        /// Invariant number format for double and decimal parsing, so a '.' decimal separator is
        /// expected whatever the current culture.
        /// </summary>
        private readonly NumberFormatInfo decimalFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();

        public int ColumnsCount
        {
            get
            {
                return resultColumns.Count;
            }
        }

        public int RowsCount
        {
            get
            {
                return rows.Count;
            }
        }

        public int? SelectedRowIndex
        {
            get
            {
                return selectedRowIndex;
            }

            set
            {
                if (value.HasValue)
                {
                    var rowIndex = value.Value;
                    // Valid indices run from 0 to RowsCount - 1: with 3 rows, 2 is accepted and 3
                    // throws. On an empty table, every non-null value throws.
                    if (0 > rowIndex || RowsCount <= rowIndex)
                    {
                        throw new ArgumentOutOfRangeException(nameof(value));
                    }

                    selectedRowIndex = rowIndex;
                }
                else
                {
                    // Null clears the selection.
                    selectedRowIndex = null;
                }
            }
        }

        public ResultCacheResultTable(IList<string[]> rows, IList<ResultColumn> resultColumns)
        {
            // Both lists are kept by reference, so later changes to them show through in the
            // table.
            this.rows = rows ?? throw new ArgumentNullException(nameof(rows));
            this.resultColumns = resultColumns ?? throw new ArgumentNullException(nameof(resultColumns));
        }

        public object GetValue(int columnIndex)
        {
            if (!selectedRowIndex.HasValue)
            {
                throw new InvalidOperationException("No row selected");
            }

            // Only the column index is checked here; the row index was checked when the row was
            // selected.
            if (0 > columnIndex || ColumnsCount <= columnIndex)
            {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, null);
            }

            int rowIndex = selectedRowIndex.Value;
            string value = rows[rowIndex][columnIndex];
            return ConvertValue(value, columnIndex);
        }

        /// <summary>
        /// Empty text becomes null for the numeric types, so a missing value survives writing and
        /// reading. For example, an Int32 cell of "42" yields a boxed 42, and "" yields null.
        /// </summary>
        private object? ConvertValue(string value, int columnIndex)
        {
            switch (resultColumns[columnIndex].ResultType)
            {
                case Extractors.Common.ResultType.Byte:
                    if (value == string.Empty)
                    {
                        return null;
                    }

                    return byte.Parse(value, CultureInfo.InvariantCulture);
                case Extractors.Common.ResultType.Int16:
                    if (value == string.Empty)
                    {
                        return null;
                    }

                    return short.Parse(value, CultureInfo.InvariantCulture);
                case Extractors.Common.ResultType.Int32:
                    if (value == string.Empty)
                    {
                        return null;
                    }

                    return int.Parse(value, CultureInfo.InvariantCulture);
                case Extractors.Common.ResultType.Int64:
                    if (value == string.Empty)
                    {
                        return null;
                    }

                    return long.Parse(value, CultureInfo.InvariantCulture);
                case Extractors.Common.ResultType.Double:
                    if (value == string.Empty)
                    {
                        return null;
                    }

                    return double.Parse(value, decimalFormat);
                case Extractors.Common.ResultType.Decimal:
                case Extractors.Common.ResultType.DecimalFp16:
                case Extractors.Common.ResultType.DecimalFp34:
                    if (value == string.Empty)
                    {
                        return null;
                    }

                    return decimal.Parse(value, decimalFormat);

                case Extractors.Common.ResultType.Char:
                case Extractors.Common.ResultType.String:
                case Extractors.Common.ResultType.HexFloat:
                case Extractors.Common.ResultType.HexDecFloat:
                case Extractors.Common.ResultType.Date:
                case Extractors.Common.ResultType.Time:
                    // Text-based types come back unchanged, so an empty string stays empty rather
                    // than becoming null.
                    return value;

                case Extractors.Common.ResultType.Byte8:
                case Extractors.Common.ResultType.Byte16:
                case Extractors.Common.ResultType.Byte32:
                    // Binary columns are stored as hex text and parsed back to bytes.
                    return StringHelper.ParseHexString(value);

                case Extractors.Common.ResultType.TimeStamp:
                    // Both null and empty text become null.
                    if (string.IsNullOrEmpty(value))
                    {
                        return null;
                    }

                    // Only the writer's exact timestamp format is accepted. RoundtripKind gives
                    // Unspecified kind here, because the format carries no offset.
                    if (!DateTime.TryParseExact(value, ResultColumnCsvWriter.ConvertedTimeStampTicksFormat, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var result))
                    {
                        throw new InvalidOperationException("Could not convert to DateTime (" + ResultColumnCsvWriter.ConvertedTimeStampTicksFormat + ") : " + value);
                    }

                    return result;
                default:
                    // Result types not listed above throw instead of being returned as text.
                    throw new NotSupportedException(nameof(ResultColumn.ResultType));
            }
        }

        /// <summary>
        /// Copying always throws NotSupportedException.
        /// </summary>
        public IResultTable ShallowCopy()
        {
            throw new NotSupportedException();
        }
    }
}
