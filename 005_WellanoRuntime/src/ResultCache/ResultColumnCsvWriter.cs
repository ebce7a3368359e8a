/*
 * Serializes result tables as comma-separated text, one line per row, into the stream passed to
 * SetOutputStream. WriteTable walks the rows by setting the table's selected row, WriteRow turns
 * each column into invariant text through Convert, and WriteValue quotes the text when needed.
 * SetOutputStream must come before any write, and FinalizeOutput adds the closing line break. The
 * text forms match what ResultCacheResultTable parses back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Wellano.Common;
using Wellano.Extractors.Common;

namespace Wellano.Runtime.ResultCache
{
    using Extractors = Wellano.Extractors;
    public class ResultColumnCsvWriter : IDisposable
    {
        private bool disposed;
        private const string DateFormat = "yyyy-MM-dd";
        private const string ColumnSeparator = ",";
        /// <summary>
        /// Platform line break, which also decides when a value needs quoting.
        /// </summary>
        private static readonly string RowSeparator = Environment.NewLine;
        private const string QuoteSymbol = "\"";
        /// <summary>
        /// A value containing a backslash is quoted, but the backslash itself is written unchanged.
        /// </summary>
        private const string EscapeCharacter = "\\";

        /// <summary>
        /// Millisecond timestamp format; it is public so the reader parses exactly what is written
        /// here.
        /// </summary>
        public const string ConvertedTimeStampTicksFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private IList<ResultColumn> ResultColumns { get; }

        /// <summary>
        /// Counts rows written completely since the last ResetRowsCount.
        /// </summary>
        private int RowsCount { get; set; }

        /// <summary>
        /// Null until SetOutputStream is called; a write before that call throws.
        /// </summary>
        private StreamWriter writer = null!;
        private readonly StringFilter stringFilter = new();
        private readonly NumberFormatInfo decimalFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();

        public ResultColumnCsvWriter(IList<ResultColumn> resultColumns)
        {
            ResultColumns = resultColumns;
            // The separators are set explicitly so decimals and doubles are always written with a
            // dot.
            decimalFormat.CurrencyDecimalSeparator = ".";
            decimalFormat.NumberDecimalSeparator = ".";
            decimalFormat.PercentDecimalSeparator = ".";
        }

        private string Convert(int columnIndex, object value)
        {
            // Null and DBNull both become empty text, which WriteValue writes as nothing between
            // separators.
            if (value == null || DBNull.Value == value)
            {
                return string.Empty;
            }

            var column = ResultColumns[columnIndex];
            var resultType = column.ResultType;
            try
            {
                switch (resultType)
                {
                    case Extractors.Common.ResultType.Char:
                    case Extractors.Common.ResultType.String:
                        // Control characters are stripped only from Char and String columns; the
                        // other text-typed columns pass through as they are.
                        return stringFilter.RemoveControlCharacters((string)value);
                    case Extractors.Common.ResultType.HexFloat:
                    case Extractors.Common.ResultType.HexDecFloat:
                    case Extractors.Common.ResultType.Date:
                    case Extractors.Common.ResultType.Time:
                        return (string)value;
                    case Extractors.Common.ResultType.Decimal:
                    case Extractors.Common.ResultType.DecimalFp16:
                    case Extractors.Common.ResultType.DecimalFp34:
                        return ((decimal)value).ToString(decimalFormat);
                    case Extractors.Common.ResultType.Int32:
                        return ((int)value).ToString(CultureInfo.InvariantCulture);
                    case Extractors.Common.ResultType.Int16:
                        return ((short)value).ToString(CultureInfo.InvariantCulture);
                    case Extractors.Common.ResultType.Int64:
                        return ((long)value).ToString(CultureInfo.InvariantCulture);
                    case Extractors.Common.ResultType.Byte:
                        return ((byte)value).ToString(CultureInfo.InvariantCulture);
                    case Extractors.Common.ResultType.Double:
                        // E17 writes doubles in scientific notation with 17 digits after the
                        // point, enough to parse back to the same value; for example, 0.5 becomes
                        // 5.00000000000000000E-001.
                        return ((double)value).ToString("E17", decimalFormat);
                    case Extractors.Common.ResultType.Byte8:
                    case Extractors.Common.ResultType.Byte16:
                    case Extractors.Common.ResultType.Byte32:
                        return StringHelper.ToHexString((byte[])value);
                    case Extractors.Common.ResultType.TimeStamp:
                        {
                            DateTime dt = (DateTime)value;
                            return dt.ToString(ConvertedTimeStampTicksFormat, CultureInfo.InvariantCulture);
                        }
                    default:
                        throw new NotSupportedException(column.ResultType.ToString());
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a wrong-type cast or an unsupported type, is rethrown as
                // InvalidCastException naming the value, its runtime type and the column.
                throw new InvalidCastException(FormattableString.Invariant($"Error while converting value '{value}' ({value.GetType()}) ") +
                                               FormattableString.Invariant($"of column {column.Name} ({column.ResultType})"), ex);
            }
        }

        public void WriteTable(IResultTable table)
        {
            // An empty table writes nothing, not even a line break.
            int rowsCount = table.RowsCount;
            if (0 >= rowsCount)
            {
                return;
            }

            // The first row gets no leading separator and each later row is preceded by one, so
            // rows stay unterminated until FinalizeOutput. Selecting rows moves the table's
            // cursor, which is left on the last row.
            table.SelectedRowIndex = 0;
            WriteRow(table);
            for (int i = 1; i < rowsCount; ++i)
            {
                WriteRowSeparator();
                table.SelectedRowIndex = i;
                WriteRow(table);
                // Flushing after each later row pushes text to the stream as it is produced; the
                // first row goes out with the second row's flush or with FinalizeOutput.
                writer.Flush();
            }
        }

        /// <summary>
        /// Writes column 0, then a separator before each further column. A failure in any column is
        /// wrapped with the selected row index, and RowsCount rises only for rows written
        /// completely.
        /// </summary>
        private void WriteRow(IResultTable table)
        {
            try
            {
                WriteValue(Convert(0, table.GetValue(0)));
                for (ushort columnIndex = 1; table.ColumnsCount > columnIndex; ++columnIndex)
                {
                    WriteColumnSeparator();
                    WriteValue(Convert(columnIndex, table.GetValue(columnIndex)));
                }
            }
            catch (Exception ex)
            {
                throw new InvalidDataException(FormattableString.Invariant($"Error while processing row {table.SelectedRowIndex}"), ex);
            }

            RowsCount++;
        }

        private void WriteColumnSeparator()
        {
            writer.Write(ColumnSeparator);
        }

        private void WriteRowSeparator()
        {
            writer.Write(RowSeparator);
        }

        private void WriteValue(string value)
        {
            // Empty values produce no output, so null and empty text can't be told apart in the
            // result.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // Quoted values have embedded quotes doubled: a"b becomes "a""b", and x,y becomes
            // "x,y".
            if (value.Contains(ColumnSeparator)
                || value.Contains(QuoteSymbol)
                || value.Contains(RowSeparator)
                || ((!string.IsNullOrEmpty(EscapeCharacter)) && value.Contains(EscapeCharacter)))
            {
                writer.Write(QuoteSymbol);
                writer.Write(value.Replace(QuoteSymbol, QuoteSymbol + QuoteSymbol));
                writer.Write(QuoteSymbol);
            }
            else
            {
                writer.Write(value);
            }
        }

        public void ResetRowsCount()
        {
            RowsCount = 0;
        }

        /// <summary>
        /// Ends the last row with a line break and flushes the buffered text to the stream.
        /// </summary>
        public void FinalizeOutput()
        {
            WriteRowSeparator();
            writer.Flush();
        }

        public void SetOutputStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            // Uses a 16384-character buffer and leaves the stream open, so disposing this writer
            // doesn't close the caller's stream.
            writer = new StreamWriter(stream, Wellano.Common.Encoding.Utf8NoPreamble.Instance, 1 << 14, true);
        }

        public void Dispose()
        {
            // A second Dispose call does nothing, and the null check covers the case where no
            // stream was ever set.
            if (!disposed)
            {
                writer?.Dispose();
                disposed = true;
            }
        }
    }
}
