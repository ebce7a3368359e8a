/*
 * Streams a table out of SAP by executing an RFC_STREAM_READ_TABLE module, which calls back into
 * this process through a PROCESS_PACKAGE function once per batch of rows. Run first fills the
 * module's export parameters, projections and selections through the shared
 * RfcStreamReadTableFunction. SetCallbacks then lays every selected field out as a fixed-width
 * slice of one character row and registers the callback, and only then does Execute run. The
 * callback wraps each package in a shallow copy of a single result template and hands it to the
 * consumer, optionally through currency conversion. Callback errors are stored and rethrown after
 * Execute returns, and cancellation is reported back to SAP through the EOP flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using ERPConnect;

using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;
using Wellano.Logging;

using static Wellano.Logging.LogExtensions;

namespace Wellano.Extractors.Table
{
    /// <summary>
    /// Extracts table data using the RFC_STREAM_READ_TABLE function modules.
    /// </summary>
    internal sealed class RfcStreamReadTableExtractor : RfcExtractorBase<TableExtractionDefinition>
    {
        /// <summary>
        /// Stored by Run so that the PROCESS_PACKAGE callback can check it once per package.
        /// </summary>
        private CancellationToken cancellationToken;
        private readonly RfcStreamReadTableFunction tableFunction;
        /// <summary>
        /// Assigned only when the definition adjusts currency decimals; the callback uses it only
        /// in that same case.
        /// </summary>
        private CurrencyConverter currencyConverter;
        private int receivedRowsCount;
        /// <summary>
        /// Set by the callback instead of throwing out of it; Run rethrows it once Execute has
        /// returned.
        /// </summary>
        private Exception extractionException;

        protected override string LogSource
        {
            get { return "RfcStreamReadTableExtractor"; }
        }

        private SAPEncodingInfo EncodingInfo { get; }

        /// <summary>
        /// Bytes per character in the response row: 2 for the UTF-16 code pages 1200 and 1201,
        /// otherwise 1.
        /// </summary>
        private int Factor { get; }
        

        internal RfcStreamReadTableExtractor(IR3Connection connection, TableExtractionDefinition definition, RfcStreamReadTableFunction tableFunction)
            : base(connection, definition)
        {
            this.tableFunction = tableFunction ?? throw new ArgumentNullException(nameof(tableFunction));
            EncodingInfo = connection.SAPEncodingInfo;
            this.Factor = EncodingInfo.GetEncoding().CodePage == 1200 || EncodingInfo.GetEncoding().CodePage == 1201 ? 2 : 1;
        }

        private void SetCallbacks(Action<IResultTable> processResult)
        {
            // Each tuple holds a field's starting character offset, its width in characters and
            // its ABAP type. RfcStreamReadTableResult multiplies these by its own byte factor to
            // slice a row. For example, a DATS field of length 8 followed by a packed field of
            // length 5 with decimals gives (0, 9) and (9, 7), leaving currPos at 16.
            IList<(int Begin, int Length, AbapType AbapType)> columnMetadata = new List<(int Begin, int Length, AbapType AbapType)>();
            int currPos = 0;
            StringBuilder truncatedOutputFields = new StringBuilder();
            StringBuilder unsupportedFields = new StringBuilder();

            foreach (var field in Definition.GetSingleTable().GetSelectedFields())
            {
                // STRING fields are rejected before any RFC call when the /SAPDS/ variant is in
                // use.
                if (tableFunction.RfcFunction.Name == "/SAPDS/RFC_STREAM_READ_TABLE" && field.AbapType == AbapType.STRING)
                {
                    throw new ArgumentException($"Extraction of fields with type \"STRING\" are not supported when using {tableFunction.RfcFunction.Name}. {Environment.NewLine}Please use /BODS/RFC_STREAM_READ_TABLE.");
                }
                // Zero-length fields are collected instead of thrown on at once, so that a single
                // error message lists all of them.
                if (field.Length == 0)
                {
                    unsupportedFields.Append(field.Name);
                    unsupportedFields.Append(',');
                }

                // Calculate correct number of characters and bytes to return from RSTR.
                int columnOutputCharacterLength = GetColumnOutputCharacterLength(field.DdicLength, field.AbapType, field.DecimalCount > 0);
                
                columnMetadata.Add((currPos, columnOutputCharacterLength, field.AbapType));
                // A field whose string length exceeds its allotted width only produces a warning;
                // extraction goes on.
                if (field.StringLength > columnOutputCharacterLength)
                {
                    truncatedOutputFields.Append(field.Name);
                    truncatedOutputFields.Append(',');
                }
                currPos += columnOutputCharacterLength;
            }

            if (unsupportedFields.Length > 0)
            {
                // Shortening the builder by one removes the trailing comma.
                --unsupportedFields.Length;
                throw new ArgumentException($"This function module does not support fields with unlimited length [{unsupportedFields}] . Please try a different function module or deselect unsupported fields.");
            }
            
            if (truncatedOutputFields.Length > 0)
            {
                --truncatedOutputFields.Length;
                Log(LogLevel.Warning, $"The following columns may contain truncated values: {truncatedOutputFields}. Please consider using a different function module.");
            }
            
            // The 30000 limit applies to the summed width in characters, before the byte factor is
            // applied.
            if (currPos > 30000)
            {
                throw new RfcStreamReadTableException("Result is too wide. Please try a different function module or select fewer columns. See online help for details or contact support.");
            }
            
            RFCTableColumnCollection responseColumns = new RFCTableColumnCollection();
            // The whole row arrives as one CHAR column. For example, 16 characters under UTF-16
            // make a 32-byte column.
            responseColumns.Add(new RFCTableColumn("C0000", currPos * Factor, RFCTYPE.RFCTYPE_CHAR));

            // The lambda captures these, so they persist across every PROCESS_PACKAGE invocation
            // during one Execute.
            RfcStreamReadTableResult resultTemplate = null;
            int packageNumber = 0;

            var callbackFunctions = tableFunction.RfcFunction.CallbackFunctions;
            // Clearing first means a repeated run does not register a second PROCESS_PACKAGE.
            callbackFunctions.Clear();

            var processPackage = new RFCCallbackFunction("PROCESS_PACKAGE", function =>
            {
                try
                {
                    // These checks run inside the callback on the first package. A failure
                    // therefore goes through the catch below, sets EOP and is rethrown by Run.
                    if (packageNumber == 0)
                    {
                        if (Definition.GetSelectedFields().Any(f => f.ConversionRoutineEnabled))
                        {
                            throw new InvalidOperationException("This function module doesn't support conversion routines. Please use /VALBETIA/READ_TABLE.");
                        }
                        
                        if (Definition.RunInBackgroundJob)
                        {
                            throw new InvalidOperationException($"{tableFunction.RfcFunction.Name} doesn't support background jobs.");
                        }
                    }

                    var table = responseColumns.Count > 0 ? function.Tables["E_TABLE"] : null;
                    int rowsCount = table?.RowCount ?? 0;

                    // An empty package returns without touching EOP or advancing packageNumber.
                    if (rowsCount == 0)
                    {
                        Log(LogLevel.Warning, "No more data available");
                        return;
                    }

                    Log(LogLevel.Debug, $"Received package #{packageNumber + 1:N0} ({rowsCount:N0} rows)");
                    receivedRowsCount += rowsCount;

                    // The template is built lazily, only once. Each package gets its own shallow
                    // copy, so a result already passed on keeps its own rows reference.
                    if (resultTemplate == null)
                    {
                        resultTemplate = new RfcStreamReadTableResult(columnMetadata, EncodingInfo.GetEncoding());
                    }

                    var rows = (RfcStreamReadTableResult)resultTemplate.ShallowCopy();
                    rows.SetRfcRows(table?.Rows);

                    if (rows.RowsCount > 0)
                    {
                        processResult(Definition.AdjustsCurrencyDecimals ? CurrencyConverter.WrapResult(currencyConverter, rows) : rows);
                    }

                    // This runs only after processResult has returned, so the consumer must finish
                    // with the package before the table is reused.
                    table?.NewRows();
                    // "X" asks SAP to stop sending packages and a blank asks it to continue, so
                    // cancellation takes effect at package granularity.
                    function.Exports["EOP"].ParamValue = cancellationToken.IsCancellationRequested ? "X" : " ";
                }
                catch (Exception ex)
                {
                    // Stopping the stream and storing the error, instead of throwing it inside the
                    // RFC callback, lets Run raise it after Execute; the return also skips the
                    // package increment.
                    function.Exports["EOP"].ParamValue = "X";
                    extractionException = new RfcStreamReadTableException($"An error occured in PROCESS_PACKAGE callback: \n {ex.Message}", ex);
                    return;
                }

                ++packageNumber;
            });

            processPackage.Tables.Add(new RFCTable("E_TABLE", responseColumns));
            processPackage.Exports.Add(new RFCParameter("EOP", RFCTYPE.RFCTYPE_CHAR, LengthFactor));

            callbackFunctions.Add(processPackage);
        }

        private void InitializeCurrencyConversion()
        {
            IList<TableField> fields = Definition.GetSelectedFields().ToList();

            // The second lambda maps a field to the index of its reference field within the
            // selected list, matched by table and field name. For example, a reference to WAERS
            // selected at position 1 returns 1; a reference field that is not selected returns
            // null.
            currencyConverter = CurrencyConverter.Create(Connection, fields,
                field => field.ShouldConvertCurrency,
                field =>
                {
                    for (int i = 0; i < fields.Count; ++i)
                    {
                        if (fields[i].Table.Name == field.ReferenceTableName && fields[i].Name == field.ReferenceFieldName)
                        {
                            return i;
                        }
                    }

                    return default(int?);
                }, RunLogger?.WithoutSource);
        }

        /// <summary>
        /// The order of steps matters. The converter must exist before the callback can use it, and
        /// the exports and projections must be filled before SetCallbacks and Execute. SetCallbacks
        /// can fail on validation before any RFC call is made.
        /// </summary>
        protected override void Run(Action<IResultTable> processResult, CancellationToken cancellationToken)
        {
            if (Definition.AdjustsCurrencyDecimals)
            {
                InitializeCurrencyConversion();
            }

            this.cancellationToken = cancellationToken;
            RFCFunction rfcFunction = tableFunction.RfcFunction;

            Log(LogLevel.Info, "Starting extraction - using function module " + rfcFunction.Name);

            var def = Definition;

            if (def.UpdatesMetadata)
            {
                throw new InvalidOperationException("UpdatesMetadata is set but not supported.");
            }

            RFCParameterCollection exports = rfcFunction.Exports;
            RFCParameter queryTable = exports["QUERY_TABLE"];
            RFCParameter callbackFm = exports["CALLBACK_FM"];
            RFCParameter batchSize = exports["BATCH_SIZE"];
            RFCParameter numberOfLines = exports["NUMB_OF_LINES"];

            string positiveWhereFilter = def.EffectiveWhereClause;

            queryTable.ParamValue = def.TechnicalName;
            callbackFm.ParamValue = "PROCESS_PACKAGE";
            // A value of 0 for either parameter only changes the log lines below.
            batchSize.ParamValue = def.RowsPerPackage;
            numberOfLines.ParamValue = def.RowLimit;

            tableFunction.SelectFields(def.GetSelectedFields());
            tableFunction.SetWhereClause(positiveWhereFilter);

            SetCallbacks(processResult);
            Log(LogLevel.Debug, string.IsNullOrEmpty(positiveWhereFilter) ? $"WHERE clause is empty" : (FormattableString)$"WHERE {positiveWhereFilter}");

            // The casts rely on ParamValue still holding the int values assigned above.
            if ((int)(numberOfLines.ParamValue) != 0)
            {
                Log(LogLevel.Warning, $"Extraction is limited to {(int)(numberOfLines.ParamValue):N0} rows in total");
            }
            
            Log(LogLevel.Debug, "Data will be extracted in dialog work process");

            Log(LogLevel.Debug, (int)(batchSize.ParamValue) == 0 ? $"Rows per package not set" : (FormattableString)$"Fetching packages ({batchSize.ParamValue:N0} rows per package)");

            try
            {
                // Execute blocks while SAP invokes PROCESS_PACKAGE for each package.
                rfcFunction.Execute();
            }
            catch (ABAPProgramException e)
            {
                // Known ABAP exception names become readable errors; any other name is rethrown
                // unchanged, with its original stack.
                switch (e.ABAPException)
                {
                    case "TABLE_NOT_AVAILABLE": throw new Exception("The table was not found on this system.", e);
                    case "NOT_AUTHORIZED": throw new NotAuthorizedException("You are not authorized to read table " + Definition.GetSingleTable().Name + ". Please contact your SAP administrator.", e);
                    case "TABLE_WITHOUT_DATA": throw new Exception("The table contains no data.", e);
                    case "FIELD_NOT_VALID": throw new Exception("The field does not exist in the table.", e);
                    default: throw;
                }
            }
            catch (ABAPRuntimeException e)
            {
                throw new InvalidOperationException("The function module crashed. Try another function module or remove some fields (e.g. RAWSTRING) from selection.", e);
            }

            // Errors from the callback surface here, after Execute has returned normally.
            if (extractionException != null)
            {
                throw extractionException;
            }
            
            // Checked after the callback error, so a stored error takes precedence over
            // cancellation, and a cancelled run never logs completion.
            cancellationToken.ThrowIfCancellationRequested();
            Log(LogLevel.Info, $"Extraction finished - received {receivedRowsCount:N0} rows in total");
        }

        // Get the number of output characters for RFC_STREAM_READ_TABLE.
        private static int GetColumnOutputCharacterLength(int baseLength, AbapType abapType, bool hasDecimals)
        {
            // Worked examples: packed of length 7 with decimals gives 9, UnicodeCharacter of
            // length 10 gives 20, DATS of length 8 gives 9. Any other type keeps its DDIC length.
            var rstrColumnLength = baseLength;
            switch (abapType)
            {
                case AbapType.Packed:
                case AbapType.Float:
                case AbapType.Decimal16:
                    {
                        // These three data types need one character for the sign and one character if decimals are present.
                        rstrColumnLength += 1;
                        rstrColumnLength += hasDecimals ? 1 : 0;
                        break;
                    }
                case AbapType.UnicodeCharacter:
                    {
                        // Unicode characters return twice as many bytes but same characters.
                        rstrColumnLength *= 2;
                        break;
                    }
                case AbapType.Date:
                case AbapType.Time:
                case AbapType.Numeric:
                    {
                        // Add zero-padding for DATS, TIMS and NUMC.
                        rstrColumnLength += 1;
                        break;
                    }
            }

            return rstrColumnLength;
        }
    }
}
