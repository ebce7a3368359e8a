using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;
using Wellano.Json;
using Wellano.Common;
using Wellano.Logging;

using Encoding = Wellano.Common.Encoding;

namespace Wellano.Connections
{
    /// <summary>
    /// Provides transformation of extracted tabular data into JSON output streams.
    /// </summary>
    public class JSONDestinationBase : IDestination
    {
        /// <summary>
        /// Gets the server resource count type for this <see cref="IDestination"/> implementation. <br/>
        /// </summary>
        public virtual DestinationResultType DestinationResultType => DestinationResultType.PullJson;

        /// <summary>
        /// The array of column names.
        /// </summary>
        private string[] ColumnNames { get; set; } = Array.Empty<string>();

        /// <summary>
        /// The array of column <see cref="ResultType"/>s.
        /// </summary>
        private ResultType[] ResultTypes { get; set; } = Array.Empty<ResultType>();

        /// <summary>
        /// The encoding to use for the target file.
        /// </summary>
        public System.Text.Encoding Encoding { get; set; } = Wellano.Common.Encoding.Utf8NoPreamble.Instance;

        /// <summary>
        /// The total number of rows that were converted.
        /// </summary>
        public int RowsCount { get; protected set; }

        /// <summary>
        /// A list of the columns to output.
        /// </summary>
        protected IList<ResultColumn> resultColumns;

        /// <summary>
        /// The writer for the output stream.
        /// </summary>
        protected StreamWriter streamWriter;

        /// <summary>
        /// <see cref="JsonWriter"/> to write to <see cref="streamWriter"/>.
        /// </summary>
        protected JsonWriter jsonWriter;

        /// <summary>
        /// String filter used to remove control characters from string values.
        /// </summary>
        private readonly StringFilter stringFilter = new();

        /// <summary>
        /// The output stream to write to.
        /// </summary>
        private readonly Stream outputStream;

        /// <summary>
        /// Logger object.
        /// </summary>
        protected readonly ILog log;

        /// <summary>
        /// Creates a new instance with output streamed to the given <paramref name="outputStream"/>.
        /// </summary>
        /// <param name="outputStream">The target stream.</param>
        /// <param name="logger">Logger object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="outputStream"/> is <see langword="null"/>.</exception>
        public JSONDestinationBase(Stream outputStream, ILog logger)
        {
            this.log = logger;
            this.outputStream = outputStream ?? throw new ArgumentNullException(nameof(outputStream));
            // This first writer closes the output stream when disposed; PrepareForResults replaces
            // it with one that leaves the stream open.
            this.streamWriter = new StreamWriter(this.outputStream, this.Encoding);
        }

        /// <summary>
        /// Creates the stream writer.
        /// </summary>
        private void CreateStreamWriter()
        {
            // leaveOpen is true so disposing the writer after each result set leaves the caller's
            // output stream open.
            this.streamWriter = new StreamWriter(this.outputStream, this.Encoding, 4096, true);
        }

        /// <summary>
        /// Closes and disposes the current stream writer.
        /// </summary>
        private void DisposeStreamWriter()
        {
            this.streamWriter?.Dispose();
            this.streamWriter = null;
        }

        /// <summary>
        /// Finishes output by closing the JSON array.
        /// </summary>
        protected virtual void FinalizeOutput()
        {
            // Closes the array opened in PrepareForResults; no-op if preparation never ran.
            this.jsonWriter?.WriteArrayEnd();
        }

        /// <inheritdoc/>
        public void PrepareForResults(IList<ResultColumn> columns)
        {
            this.resultColumns = columns ?? throw new ArgumentNullException(nameof(columns));

            int columnsCount = this.resultColumns.Count;

            // The row count restarts for each result set.
            this.RowsCount = 0;

            this.ColumnNames = new string[columnsCount];
            this.ResultTypes = new ResultType[columnsCount];

            for (int i = 0; i < columnsCount; i++)
            {
                var column = columns[i];
                this.ColumnNames[i] = column.Name;
                this.ResultTypes[i] = column.ResultType;
            }

            this.CreateStreamWriter();
            // The JSON array opens right away, so an empty result still writes a valid empty array
            // once completed.
            this.jsonWriter = new JsonWriter(this.streamWriter, false);
            this.jsonWriter.WriteArrayStart();
        }

        /// <inheritdoc/>
        public Task WriteResultTableAsync(IResultTable table, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // continue synchronously
            this.WriteResultTable(table);

            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public void WriteResultTable(IResultTable table)
        {
            if (this.jsonWriter == null)
            {
                throw new InvalidOperationException("jsonWriter is null");
            }

            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            // SelectedRowIndex must be set before GetValue, because values are read from the
            // selected row.
            for (int i = 0; i < table.RowsCount; i++)
            {
                table.SelectedRowIndex = i;
                // Writes the separator before every row but the first, keeping commas between
                // array elements.
                this.jsonWriter.WriteNewMemberOrElement();
                this.jsonWriter.WriteObjectStart();

                for (int j = 0; j < table.ColumnsCount; j++)
                {
                    this.Convert(j, table.GetValue(j));
                }

                this.jsonWriter.WriteObjectEnd();

                this.RowsCount++;
            }
        }

        /// <summary>
        /// Converts a value to JSON format using the converter for the given column
        /// and writes it to the destination file.
        /// </summary>
        /// <remarks>
        /// Output from other converters may be vastly different from SQL:<br/>
        /// * invalid SAP dates are '0001-01-01'; invalid SQL dates are '0000-00-00'
        /// * invalid timestamps are '0001-01-01-00.00.00.000000'; invalid SQL timestamps are '0000-00-00 00:00:00'
        /// * SQL converter basically only handles null bytes ( &lt; 32  &lt; 127); other converters can do more.
        /// * Decimals are converted without localization, and can contain '.'s and exponents (e.g. 1.00E+07).
        /// </remarks>
        private void Convert(int columnIndex, object value)
        {
            if (this.jsonWriter == null)
            {
                throw new InvalidOperationException("jsonWriter is null");
            }

            try
            {
                string key = this.ColumnNames[columnIndex];
                // Null values leave the key out of the row object instead of writing a JSON null.
                if (value == null)
                {
                    return;
                }

                switch (this.ResultTypes[columnIndex])
                {
                    case ResultType.Binary:
                    case ResultType.VariableBinary:
                        this.jsonWriter.Write(key, (string)value);
                        break;
                    case ResultType.Raw:
                    case ResultType.RawString:
                    case ResultType.RawRfc:
                        this.jsonWriter.Write(key, (byte[])value);
                        break;
                    case ResultType.Date:
                        this.jsonWriter.WriteDate(key, (DateTime?)value);
                        break;
                    case ResultType.Time:
                        string timeText = (string)value;
                        // Text that cannot be read as a time is written unchanged as a string, so
                        // no row is lost for a bad time.
                        TimeSpan? time = SapTimeConverter.ConvertToTimeSpan(ref timeText);
                        if (time.HasValue)
                        {
                            this.jsonWriter.WriteTime(key, time);
                        }
                        else
                        {
                            this.jsonWriter.Write(key, timeText);
                        }

                        break;
                    case ResultType.Long:
                        this.jsonWriter.Write(key, (long?)value);
                        break;
                    case ResultType.Decimal:
                    case ResultType.DecimalFloatingPointRfc:
                    case ResultType.DecimalFixedPointRfc:
                        this.jsonWriter.Write(key, (decimal?)value);
                        break;
                    case ResultType.Short:
                        this.jsonWriter.Write(key, (short?)value);
                        break;
                    case ResultType.Byte:
                        this.jsonWriter.Write(key, (byte?)value);
                        break;
                    case ResultType.Integer:
                        this.jsonWriter.Write(key, (int?)value);
                        break;
                    case ResultType.Double:
                        this.jsonWriter.Write(key, (double?)value);
                        break;
                    case ResultType.ClobString:
                    case ResultType.String:
                        // Control characters are always removed from string columns here, whatever
                        // RemovesControlCharacters says.
                        this.jsonWriter.Write(key, this.stringFilter.RemoveControlCharacters((string)value));
                        break;
                    case ResultType.Rfc:
                    case ResultType.TimestampOffsetRfc:
                    case ResultType.DateTimeOffsetRfc:
                        this.jsonWriter.Write(key, (string)value);
                        break;
                    default: throw new NotSupportedException(this.ResultTypes[columnIndex].ToString());
                }
            }
            catch (Exception ex)
            {
                // Any conversion failure, including an unsupported type, is wrapped with the value
                // and column name.
                throw new InvalidCastException(
                    $"Error while converting value '{value}' " +
                    $"of column {this.ColumnNames[columnIndex]}", ex);
            }
        }

        /// <summary>
        /// Called when extraction has finished.
        /// </summary>
        /// <remarks>
        /// Cleans up resources, closes the stream, flushes the buffers.
        /// </remarks>
        /// <exception cref="InvalidOperationException"><see cref="streamWriter"/> is <see langword="null"/>.</exception>
        public void CompleteResults(bool successful)
        {
            // Calling this twice throws, because the first call disposes the writer and sets it to
            // null.
            if (this.streamWriter == null)
            {
                throw new InvalidOperationException(nameof(this.streamWriter) + " is null");
            }

            // The array must be closed before flush and dispose, or the closing bracket never
            // reaches the stream.
            this.FinalizeOutput();
            this.streamWriter?.Flush();
            this.DisposeStreamWriter();
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Disposing only closes the writer; the output stream belongs to the caller.
            this.DisposeStreamWriter();
        }
    }
}
