/*
 * Fills the module's FIELDS and JOINS tables from the selected fields and joins, and fills the
 * where and having exports from plain text. Error callbacks store an exception in
 * CallbackException instead of throwing. The version callback marks the module as version 2 or
 * later. The nullable isVersion1 is settled by whichever comes first, that callback or the first
 * package; in the version 1 case a request to run as a job is rejected. ORDER BY is refused
 * outright.
 */
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Wellano.Logging;

    using ERPConnect;

    /// <summary>
    /// Binds the Z_VALBETIA_READ_TABLE function module. It declares the module's interface, fills the
    /// FIELDS and JOINS tables and handles the callbacks the module raises while it sends packages.
    /// </summary>
    internal sealed class ValbetiaReadTableZFunction : ValbetiaReadTableBaseFunction
    {
        #region Properties

        protected override string LogSource => "ValbetiaReadTableZFunction";

        protected override string FlatPackageName => "PACKAGE";

        #endregion Properties

        /// <summary>
        /// Null until the version is known. It is set to false after PROCESS_VERSION succeeds, and
        /// to true if a package arrives first.
        /// </summary>
        private bool? isVersion1;

        #region Constructor

        /// <summary>
        /// isUnicode is passed to the base class unchanged.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "unicode",
            Justification = "There is no perfect name.")]
        public ValbetiaReadTableZFunction(bool isUnicode) : base(isUnicode)
        {
        }

        #endregion Constructor

        #region Public methods

        protected override bool TryAddSignature(RFCFunction rfcFunction)
        {
            // The null-conditional yields null for a missing function. A null function and a
            // function with any other name both return false without changes.
            if (!"Z_VALBETIA_READ_TABLE".Equals(rfcFunction?.Name, StringComparison.Ordinal)) { return false; }

            RFCParameterCollection exports = rfcFunction.Exports;
            RFCTableCollection tables = rfcFunction.Tables;

            // Lengths below are multiplied by LengthFactor. checked makes an overflow throw
            // OverflowException instead of wrapping.
            exports.Add("ROWS_PER_PACKAGE", RFCTYPE.INT);
            exports.Add("ROWS_MAX", RFCTYPE.INT);
            exports.Add("WHERE_CLAUSE", RFCTYPE.STRING);
            exports.Add("HAVING_CLAUSE", RFCTYPE.STRING);
            exports.Add("RUN_AS_JOB", RFCTYPE.CHAR, LengthFactor);

            RFCTableColumnCollection tableColumns = new RFCTableColumnCollection();
            // Example: if LengthFactor were 2, TABNAME would be 60 wide and INTTYPE 2.
            tableColumns.Add("TABNAME", checked(30 * LengthFactor), 0, RFCTYPE.CHAR);
            tableColumns.Add("FIELDNAME", checked(30 * LengthFactor), 0, RFCTYPE.CHAR);
            tableColumns.Add("INTTYPE", LengthFactor, 0, RFCTYPE.CHAR);
            tableColumns.Add("INTLEN", checked(6 * LengthFactor), 0, RFCTYPE.NUM);
            tableColumns.Add("DECIMALS", checked(6 * LengthFactor), 0, RFCTYPE.NUM);
            tableColumns.Add("ALIASNAME", checked(30 * LengthFactor), 0, RFCTYPE.CHAR);
            tableColumns.Add("AGGREFUNC", checked(15 * LengthFactor), 0, RFCTYPE.CHAR);
            tableColumns.Add("USE_CONVERSION_EXIT", LengthFactor, 0, RFCTYPE.CHAR);
            tables.Add(new RFCTable("FIELDS", tableColumns));

            // Each JOINS row carries one field pair, plus the operator and both table names.
            tableColumns = new RFCTableColumnCollection();
            tableColumns.Add("JOINOPERATOR", LengthFactor, 0, RFCTYPE.CHAR);
            tableColumns.Add("LTABNAME", checked(30 * LengthFactor), 0, RFCTYPE.CHAR);
            tableColumns.Add("LFIELDNAME", checked(30 * LengthFactor), 0, RFCTYPE.CHAR);
            tableColumns.Add("RTABNAME", checked(30 * LengthFactor), 0, RFCTYPE.CHAR);
            tableColumns.Add("RFIELDNAME", checked(30 * LengthFactor), 0, RFCTYPE.CHAR);
            tables.Add(new RFCTable("JOINS", tableColumns));

            return true;
        }

        protected override bool CheckAndFixSignature(RFCFunction rfcFunction)
        {
            // Only tests by name for the four exports and both tables, and returns false if any is
            // missing; the function is not modified.
            return
                rfcFunction.Exports.Contains("ROWS_PER_PACKAGE") &&
                rfcFunction.Exports.Contains("ROWS_MAX") &&
                rfcFunction.Exports.Contains("WHERE_CLAUSE") &&
                rfcFunction.Exports.Contains("HAVING_CLAUSE") &&
                rfcFunction.Tables.Contains("FIELDS") &&
                rfcFunction.Tables.Contains("JOINS");
        }

        internal override void SelectFields(IEnumerable<TableField> selection)
        {
            RFCTable fieldsTable = RfcFunction.Tables["FIELDS"];
            // FIELDS is cleared first so rows from an earlier selection do not remain. A null
            // selection leaves FIELDS empty.
            fieldsTable.Clear();

            if (selection == null) { return; }

            // Byte lengths depend on the connection's Unicode setting, not on the constructor's
            // flag.
            bool isUnicode = RfcFunction.Connection.IsUnicode;

            foreach (TableField field in selection)
            {
                RFCStructure fieldsTableRow = fieldsTable.AddRow();
                fieldsTableRow["TABNAME"] = field.Table.Name;
                fieldsTableRow["FIELDNAME"] = field.Name;
                AbapType abapType = field.AbapType;
                fieldsTableRow["INTTYPE"] = AbapColumn.ToAbapTypeId(abapType);
                // INTLEN is a byte length derived from the ABAP type, the field length and the
                // Unicode setting.
                fieldsTableRow["INTLEN"] = AbapColumn.ToByteLength(abapType, field.Length, isUnicode);
                // None sends an empty AGGREFUNC; any other value is sent as its enum member name.
                fieldsTableRow["AGGREFUNC"] = field.AggregateFunction == AggregateFunction.None ? string.Empty : field.AggregateFunction.ToString();
                // The flag is sent as "X" for true and as a blank for false.
                fieldsTableRow["USE_CONVERSION_EXIT"] = field.ConversionRoutineEnabled ? "X" : " ";
            }
        }

        /// <summary>
        /// The callbacks are yielded lazily in a fixed order of four. Each declares its import
        /// parameters so that values can be passed in.
        /// </summary>
        protected override IEnumerable<RFCCallbackFunction> GetCallbackFunctions()
        {
            // Callback function: PROCESS_METADATA_ERROR
            RFCCallbackFunction callbackFunction = new RFCCallbackFunction("PROCESS_METADATA_ERROR",
                f =>
                {
                    // Failures while reading MESSAGE are caught and wrapped, so this callback does
                    // not throw.
                    try 
                    { 
                        const string parameterName = "MESSAGE";
                        // The message becomes a MetadataMismatchException, which replaces any
                        // earlier CallbackException.
                        CallbackException = new MetadataMismatchException(
                            (string)f.Imports[parameterName].ParamValue); 
                    }
                    catch (Exception exception) 
                    { 
                        CallbackException = new ValbetiaReadTableException(
                            "An error occured in PROCESS_METADATA_ERROR callback", exception); 
                    }
                });
            callbackFunction.Imports.Add(new RFCParameter("MESSAGE", RFCTYPE.STRING));
            yield return callbackFunction;

            // Callback function: PROCESS_ACCESS_ERROR
            callbackFunction = new RFCCallbackFunction("PROCESS_ACCESS_ERROR",
                f =>
                {
                    try
                    {
                        const string parameterName = "MESSAGE";
                        // The same pattern applies, with AccessErrorException.
                        CallbackException = new AccessErrorException((string)f.Imports[parameterName].ParamValue);
                    }
                    catch (Exception exception)
                    {
                        CallbackException = new ValbetiaReadTableException(
                            "An error occured in PROCESS_ACESS_ERROR callback.", exception);
                    }
                });
            callbackFunction.Imports.Add(new RFCParameter("MESSAGE", RFCTYPE.STRING));
            yield return callbackFunction;

            // Callback function: PROCESS_EXCEPTION
            callbackFunction = new RFCCallbackFunction("PROCESS_EXCEPTION", 
                r =>
                {
                    try
                    {
                        string text = (string)r.Imports["TEXT"].ParamValue;
                        string description = (string)r.Imports["DESCRIPTION"].ParamValue;
                        string context = (string)r.Imports["CONTEXT"].ParamValue;

                        // TEXT becomes the exception message.
                        CallbackException = new ValbetiaReadTableException(text);
                    }
                    catch (Exception exception)
                    {
                        CallbackException = new ValbetiaReadTableException("An error occured in PROCESS_EXCEPTION.", exception);
                    }
                });
            callbackFunction.Imports.Add(new RFCParameter("TEXT", RFCTYPE.STRING));
            callbackFunction.Imports.Add(new RFCParameter("DESCRIPTION", RFCTYPE.STRING));
            callbackFunction.Imports.Add(new RFCParameter("CONTEXT", RFCTYPE.STRING));
            yield return callbackFunction;

            // VERSION is available since version 2.0.*
            callbackFunction = new RFCCallbackFunction("PROCESS_VERSION",
                f =>
                {
                    try
                    {
                        // The casts to byte match the INT1 declarations of these imports.
                        byte versionMajor = (byte)f.Imports["VERSION_MAJOR"].ParamValue;
                        byte versionMinor = (byte)f.Imports["VERSION_MINOR"].ParamValue;

                        Log(LogLevel.Protocol, $"Z_VALBETIA_READ_TABLE version {versionMajor}.{versionMinor}");
                        // Once this is false, ProcessPackage skips the version 1 branch for every
                        // package.
                        this.isVersion1 = false;
                    }
                    catch (Exception exception)
                    {
                        // Unlike the other callbacks, this one sets REQUEST_ABORT to X and
                        // rethrows after storing the exception.
                        f.Exports["REQUEST_ABORT"].ParamValue = "X";

                        CallbackException = new ValbetiaReadTableException("An error occured in PROCESS_VERSION.", exception);
                        throw;
                    }
                });
            callbackFunction.Imports.Add(new RFCParameter("VERSION_MAJOR", RFCTYPE.INT1));
            callbackFunction.Imports.Add(new RFCParameter("VERSION_MINOR", RFCTYPE.INT1));
            // REQUEST_ABORT is the only export that any callback declares; the catch block above
            // uses it.
            callbackFunction.Exports.Add(new RFCParameter("REQUEST_ABORT", RFCTYPE.CHAR, LengthFactor));
            yield return callbackFunction;
        }

        protected override RFCTableColumn TableFieldToRfcTableColumn(TableField field, int columnIndex, bool isUnicode)
        {
            return field.ToRfcTableColumnLegacy(columnIndex, isUnicode);
        }

        protected override void ProcessPackage(RFCCallbackFunction callbackFunction)
        {
            // For legacy version of Z_VALBETIA_READ_TABLE the first received package is used to set isVersion1 resp. the version number.
            if (!this.isVersion1.HasValue)
            {
                // The flag is set before the RUN_AS_JOB check, so the branch runs only once even
                // though the check may throw.
                this.isVersion1 = true;
                Log(LogLevel.Protocol, "Z_VALBETIA_READ_TABLE version 1.x");

                // A module that has not called PROCESS_VERSION before its first package is treated
                // as version 1. Running it as a job throws before that package reaches the base
                // class.
                if (AbapString.ParseBoolean((string)RfcFunction.Exports["RUN_AS_JOB"].ParamValue))
                {
                    throw new InvalidOperationException("The installed version of Z_VALBETIA_READ_TABLE doesn't support background jobs.");
                }
            }

            base.ProcessPackage(callbackFunction);
        }

        internal override void SetWhereClause(string where)
        {
            // Null becomes an empty string, so the export is always set.
            RfcFunction.Exports["WHERE_CLAUSE"].ParamValue = where ?? string.Empty;
        }

        internal override void SetHavingClause(string having)
        {
            RfcFunction.Exports["HAVING_CLAUSE"].ParamValue = having ?? string.Empty;
        }

        /// <summary>
        /// Always returns false and leaves the function untouched; no order-by export is declared.
        /// </summary>
        internal override bool SetOrderByClause(string orderBy) { return false; }

        internal override void SetOrderByFields(IEnumerable<OrderByField> orderByFields)
        {
            // Null or empty input is accepted silently, while any field at all throws.
            if (orderByFields != null && orderByFields.Any())
            {
                throw new NotSupportedException("ORDER BY is not supported in Z_VALBETIA_READ_TABLE function module.");
            }
        }

        internal override void SetJoins(IEnumerable<Join> joins)
        {
            RFCTable joinsTable = RfcFunction.Tables["JOINS"];
            // JOINS is cleared first so rows from an earlier call do not remain. Null joins leave
            // JOINS empty.
            joinsTable.Clear();

            if (joins == null) { return; }

            foreach (Join join in joins)
            {
                JoinOperator joinOperator = join.JoinOperator;
                string leftTableName = join.LeftTable.Name;
                string rightTableName = join.RightTable.Name;

                // Each field mapping gets one row that repeats the operator and both table names.
                // For example, a join with two mappings yields two rows, and a join without
                // mappings yields none.
                foreach (JoinFieldMapping mapping in join.FieldMappings)
                {
                    RFCStructure tableRow = joinsTable.AddRow();
                    tableRow["JOINOPERATOR"] = joinOperator;
                    tableRow["LTABNAME"] = leftTableName;
                    tableRow["LFIELDNAME"] = mapping.LeftField.Name;
                    tableRow["RTABNAME"] = rightTableName;
                    tableRow["RFIELDNAME"] = mapping.RightField.Name;
                }
            }
        }

        #endregion Public methods
    }
}
