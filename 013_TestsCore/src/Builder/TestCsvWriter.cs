/*
 * Writes the rows of an IResultTable to a stream as comma-separated text. WriteTable moves the
 * table's SelectedRowIndex from row to row, and WriteRow reads each column through GetValue.
 * Convert turns each value into a string according to the ResultColumns entry at the same
 * position, so that list must line up with the table's columns. WriteValue then quotes the field
 * where needed. RowsCount keeps growing across WriteTable calls until ResetRowsCount is called,
 * and FinalizeOutput adds the closing line break.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Wellano.Common;
using Wellano.Extractors.Common;
using Encoding = Wellano.Common.Encoding;

namespace Tests.Core.Builder;

public class TestCsvWriter
{
    /// <summary>
    /// Uses the platform newline, so rows end in "\r\n" on Windows and "\n" elsewhere; WriteValue
    /// also checks values for this string when deciding whether to quote.
    /// </summary>
    private static readonly string RowSeparator = Environment.NewLine;
    private const string DateFormat = "yyyy-MM-dd";
    private const string ColumnSeparator = ",";
    private const string QuoteSymbol = @"""";
    private const string EscapeCharacter = @"\";

    private readonly StringFilter stringFilter = new();
    /// <summary>
    /// The invariant NumberFormat is read-only, so it is cloned here to let the constructor set the
    /// separators.
    /// </summary>
    private readonly NumberFormatInfo decimalFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
    private bool disposed;
    private StreamWriter writer;

    protected IList<ResultColumn> ResultColumns { get; set; }

    public int RowsCount { get; protected set; }

    public TestCsvWriter(IList<ResultColumn> resultColumns, Stream s)
    {
        // This StreamWriter uses its default UTF-8 encoding and closes s when disposed, unlike the
        // writer that SetOutputStream creates.
        writer = new StreamWriter(s);
        ResultColumns = resultColumns;
        decimalFormat.CurrencyDecimalSeparator = ".";
        decimalFormat.NumberDecimalSeparator = ".";
        decimalFormat.PercentDecimalSeparator = ".";
    }

    private string Convert(int columnIndex, object value)
    {
        // Both null and DBNull become an empty string, which WriteValue writes as nothing between
        // two separators.
        if (value == null || value == DBNull.Value)
        {
            return string.Empty;
        }

        string str;
        var column = ResultColumns[columnIndex];
        try
        {
            switch (column.ResultType)
            {
                case ResultType.String:
                case ResultType.Char:
                case ResultType.String_Latin_1:
                    str = stringFilter.RemoveControlCharacters((string)value);
                    break;
                case ResultType.XmlText:
                    str = (string)value;
                    break;
                case ResultType.BinaryHex:
                case ResultType.BinaryBase64:
                case ResultType.BinaryGzip:
                    // All three binary types are written as hex, whatever their encoding name
                    // says.
                    str = StringHelper.ToHexString((byte[])value);
                    break;
                case ResultType.XmlZip:
                    str = (string)value;
                    break;
                case ResultType.Guid_08_04_04_04_12:
                    str = (string)value;
                    break;
                case ResultType.DateTime:
                    DateTime? nullable = (DateTime?)value;
                    str = nullable.Value.ToString(CultureInfo.InvariantCulture);
                    break;
                case ResultType.Decimal:
                    str = ((decimal)value).ToString(decimalFormat);
                    break;
                case ResultType.SInt32:
                    str = ((int)value).ToString(CultureInfo.InvariantCulture);
                    break;
                case ResultType.SInt16:
                    str = ((short)value).ToString(CultureInfo.InvariantCulture);
                    break;
                case ResultType.SInt64:
                    str = ((long)value).ToString(CultureInfo.InvariantCulture);
                    break;
                case ResultType.UInt8:
                    str = ((byte)value).ToString(CultureInfo.InvariantCulture);
                    break;
                case ResultType.Double:
                    // "E17" keeps full double precision: 1.5 is written as
                    // "1.50000000000000000E+000".
                    str = ((double)value).ToString("E17", decimalFormat);
                    break;
                default:
                    throw new NotSupportedException(column.ResultType.ToString());
            }
        }
        catch (Exception)
        {
            // Any cast failure, or the NotSupportedException from the default case, is replaced by
            // this exception, which names the value, its runtime type and the column.
            throw new InvalidCastException($"Error while converting value '{value}' ({value.GetType()}) of column {column.Name} ({column.ResultType})");
        }

        return str;
    }

    public void WriteTable(IResultTable table)
    {
        // An empty table writes nothing, not even a row separator.
        int rowsCount = table.RowsCount;
        if (rowsCount <= 0)
        {
            return;
        }

        // The table acts as a cursor: GetValue reads from the selected row, so the index has to be
        // set before each WriteRow.
        table.SelectedRowIndex = 0;
        WriteRow(table);
        for (int selectedRowIndex = 1; selectedRowIndex < rowsCount; selectedRowIndex++)
        {
            // The separator goes before every row after the first. Three rows give row0, newline,
            // row1, newline, row2, with no trailing newline until FinalizeOutput.
            WriteRowSeparator();
            table.SelectedRowIndex = selectedRowIndex;
            WriteRow(table);
            writer.Flush();
        }
    }

    private void WriteRow(IResultTable table)
    {
        try
        {
            // The first column is written outside the loop so that commas go only between fields.
            WriteValue(Convert(0, table.GetValue(0)));
            for (ushort columnIndex = 1; table.ColumnsCount > columnIndex; columnIndex++)
            {
                WriteColumnSeparator();
                WriteValue(Convert(columnIndex, table.GetValue(columnIndex)));
            }
        }
        catch (Exception)
        {
            // Wraps any failure with the row index. RowsCount is not incremented for a row that
            // fails.
            throw new InvalidDataException($"Error while processing row {table.SelectedRowIndex}");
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
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        var separator = ColumnSeparator;
        var quoteSymbol = QuoteSymbol;
        var escapeCharacter = EscapeCharacter;
        // For example, a,b becomes "a,b", say "hi" becomes "say ""hi""", and a value containing a
        // backslash is also quoted.
        var needsQuote = value.Contains(separator) || value.Contains(quoteSymbol) || value.Contains(RowSeparator) || !string.IsNullOrEmpty(escapeCharacter) && value.Contains(escapeCharacter);
        if (needsQuote)
        {
            writer.Write(quoteSymbol);
            // Only quote characters are doubled; backslashes and newlines are written unchanged
            // inside the quotes.
            writer.Write(value.Replace(quoteSymbol, quoteSymbol + quoteSymbol));
            writer.Write(quoteSymbol);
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

    public void FinalizeOutput()
    {
        WriteRowSeparator();
        writer.Flush();
    }

    public void SetOutputStream(Stream stream)
    {
        // The new writer uses UTF-8 without a byte-order mark and a 16384-character buffer, and
        // leaves the stream open when disposed.
        writer = new StreamWriter(stream ?? throw new ArgumentNullException(nameof(stream)), Encoding.Utf8NoPreamble.Instance, 16384, leaveOpen: true);
    }

    public void Dispose()
    {
        // The flag makes repeated Dispose calls dispose the writer only once.
        if (!disposed)
        {
            writer.Dispose();
            disposed = true;
        }
    }
}
