/*
 * Implements the /VALBETIA/READ_TABLE variant of the table function. It declares the call's
 * parameter and table layout, fills the request tables from the extractor's definition, and
 * supplies the callbacks the remote function invokes while it runs. Each Set or Select method
 * writes one request table (SELECTED_FIELDS, WHERE_PARTS, HAVING_PARTS, ORDER_BY_PARTS,
 * ORDER_BY_FIELDS or JOINS) and is called before the call is executed. The VERSION_INFO callback
 * records whether the remote version handles ORDER BY, and ProcessPackage checks that flag for
 * each package before the base class handles it. The error callbacks turn remote messages into
 * exceptions held in CallbackException.
 */
using System.Collections.Generic;
using ERPConnect;
using Wellano.Extractors.Common;
using System;
using System.Linq;
using System.Text;
using static System.Environment;
using static Wellano.Extractors.Common.AbapColumn;

namespace Wellano.Extractors.Table
{
    /// <summary>
    /// Signature and callbacks for /VALBETIA/READ_TABLE. Field lengths are multiplied by LengthFactor,
    /// so the same layout works on Unicode and non-Unicode systems.
    /// </summary>
    internal sealed class ValbetiaReadTableFunction : ValbetiaReadTableBaseFunction
    {
        protected override string LogSource { get; } = nameof(ValbetiaReadTableFunction);

        protected override string FlatPackageName { get; } = "FLAT";

        /// <summary>
        /// Starts false and is only set by the VERSION_INFO callback when the remote reports
        /// version 3.6 or newer; if that callback never runs, ProcessPackage refuses packages
        /// whenever ORDER_BY_FIELDS has rows.
        /// </summary>
        private bool VersionSupportsOrderBy { get; set; }

        public ValbetiaReadTableFunction(bool isUnicode)
            : base(isUnicode)
        {
        }

        /// <summary>
        /// Declares the signature by hand and applies only to the exact, case-sensitive name
        /// /VALBETIA/READ_TABLE; any other name returns false and is left to other handlers.
        /// </summary>
        protected override bool TryAddSignature(RFCFunction rfcFunction)
        {
            if (!"/VALBETIA/READ_TABLE".Equals(rfcFunction.Name, StringComparison.Ordinal))
            {
                return false;
            }

            var exports = rfcFunction.Exports;
            var tables = rfcFunction.Tables;

            // The integer exports keep their fixed size; of the exports only the character flag
            // RUN_AS_JOB is scaled by LengthFactor.
            exports.Add("ROWS_MAX", RFCTYPE.RFCTYPE_INT);
            exports.Add("ROWS_PER_PACKAGE", RFCTYPE.RFCTYPE_INT);
            exports.Add("RUN_AS_JOB", RFCTYPE.RFCTYPE_CHAR, LengthFactor);
            exports.Add("BKG_JOB_TIMEOUT", RFCTYPE.RFCTYPE_INT);

            // One row per selected field, filled by SelectFields. Widths are character counts
            // multiplied by LengthFactor, so with a factor of 2 TABLE_NAME takes 60.
            var selectedFields = new RFCTableColumnCollection
            {
                { "TABLE_NAME", 30 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "FIELD_NAME", 30 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "TYPE", 1 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "LENGTH", 6 * LengthFactor, 0, RFCTYPE.RFCTYPE_NUM },
                { "DECIMALS_COUNT", 6 * LengthFactor, 0, RFCTYPE.RFCTYPE_NUM },
                { "AGGREGATE_FUNC", 5 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "AGGREG_DISTINCT", 1 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "USE_CONVERSION_EXIT", 1 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "CONVERSION_EXIT", 5 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "OUTPUTLEN", 6 * LengthFactor, 0, RFCTYPE.RFCTYPE_NUM }
            };
            tables.Add(new RFCTable("SELECTED_FIELDS", selectedFields));

            // Filled by SetOrderByFields with one A/D direction per field.
            var orderByFields = new RFCTableColumnCollection
            {
                { "TABLE_NAME", 30 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "FIELD_NAME", 30 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "ORDER", 1 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
            };
            tables.Add(new RFCTable("ORDER_BY_FIELDS", orderByFields));

            // A single column collection instance is shared by the three clause tables, each of
            // which holds clause text in 72-character TEXT lines scaled by LengthFactor.
            var db_option = new RFCTableColumnCollection { { "TEXT", 72 * LengthFactor, RFCTYPE.RFCTYPE_CHAR } };
            tables.Add(new RFCTable("WHERE_PARTS", db_option));
            tables.Add(new RFCTable("HAVING_PARTS", db_option));
            tables.Add(new RFCTable("ORDER_BY_PARTS", db_option));

            var joins = new RFCTableColumnCollection
            {
                { "JOIN_TYPE", 5 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "LEFT_TABLE", 30 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "LEFT_FIELD", 30 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "RIGHT_TABLE", 30 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
                { "RIGHT_FIELD", 30 * LengthFactor, 0, RFCTYPE.RFCTYPE_CHAR },
            };
            tables.Add(new RFCTable("JOINS", joins));

            // Declared here, but the extractor treats VIEW_PARAMETERS as optional and only fills
            // it when the function's tables contain it.
            tables.Add(new RFCTable("VIEW_PARAMETERS", new RFCTableColumnCollection
            {
                { "VIEW_NAME", 30 * LengthFactor, RFCTYPE.RFCTYPE_CHAR },
                { "PARAM_NAME", 30 * LengthFactor, RFCTYPE.RFCTYPE_CHAR },
                { "VALUE", 40 * LengthFactor, RFCTYPE.RFCTYPE_CHAR },
            }));

            return true;
        }

        /// <summary>
        /// Returns true only when all seven listed exports and tables exist. It adds nothing and
        /// changes nothing in the signature.
        /// </summary>
        protected override bool CheckAndFixSignature(RFCFunction rfcFunction)
        {
            return rfcFunction.Exports.Contains("ROWS_PER_PACKAGE")
                && rfcFunction.Exports.Contains("ROWS_MAX")
                && rfcFunction.Tables.Contains("HAVING_PARTS")
                && rfcFunction.Exports.Contains("BKG_JOB_TIMEOUT")
                && rfcFunction.Tables.Contains("SELECTED_FIELDS")
                && rfcFunction.Tables.Contains("WHERE_PARTS")
                && rfcFunction.Tables.Contains("JOINS");
        }

        /// <summary>
        /// Rewrites SELECTED_FIELDS from scratch, and a null selection leaves it empty. LENGTH is
        /// the ABAP type's byte length for the connection's own Unicode setting. AGGREGATE_FUNC is
        /// the enum name, or empty for None. A null conversion routine is sent as an empty string.
        /// </summary>
        internal override void SelectFields(IEnumerable<TableField> selection)
        {
            var flatColumns = RfcFunction.Tables["SELECTED_FIELDS"];
            flatColumns.Clear();

            if (selection == null)
            {
                return;
            }

            var isUnicode = RfcFunction.Connection.IsUnicode;

            foreach (var field in selection)
            {
                var row = flatColumns.AddRow();

                row["TABLE_NAME"] = field.Table.Name;
                row["FIELD_NAME"] = field.Name;

                var abapType = field.AbapType;
                row["TYPE"] = abapType.ToAbapTypeId();
                row["LENGTH"] = abapType.ToByteLength(field.Length, isUnicode);
                row["DECIMALS_COUNT"] = field.DecimalCount;
                row["AGGREGATE_FUNC"] = field.AggregateFunction == AggregateFunction.None
                    ? string.Empty
                    : field.AggregateFunction.ToString();
                row["USE_CONVERSION_EXIT"] = field.ConversionRoutineEnabled ? "X" : " ";
                row["CONVERSION_EXIT"] = field.ConversionRoutine ?? string.Empty;
                row["OUTPUTLEN"] = field.FormattedLength;
            }
        }

        /// <summary>
        /// WHERE, HAVING and ORDER BY text all go through TableFunction.AppendDbOptions, which
        /// fills the rows of the matching TEXT-line table.
        /// </summary>
        internal override void SetWhereClause(string where)
        {
            TableFunction.AppendDbOptions(RfcFunction.Tables["WHERE_PARTS"].Rows, where);
        }

        internal override void SetHavingClause(string having)
        {
            TableFunction.AppendDbOptions(RfcFunction.Tables["HAVING_PARTS"].Rows, having);
        }

        /// <summary>
        /// Returns true in every case, so ValbetiaReadTableExtractor.SetOrderByClause always takes
        /// its logging branch rather than its warning.
        /// </summary>
        internal override bool SetOrderByClause(string orderBy)
        {
            TableFunction.AppendDbOptions(RfcFunction.Tables["ORDER_BY_PARTS"].Rows, orderBy);

            return true;
        }

        /// <summary>
        /// Rewrites ORDER_BY_FIELDS, and null leaves it empty. Ascending becomes 'A' and any other
        /// Order value becomes 'D'.
        /// </summary>
        internal override void SetOrderByFields(IEnumerable<OrderByField> orderByFields)
        {
            var columns = RfcFunction.Tables["ORDER_BY_FIELDS"];
            columns.Clear();

            if (orderByFields == null)
            {
                return;
            }

            foreach (var orderByField in orderByFields)
            {
                var row = columns.AddRow();

                row["TABLE_NAME"] = orderByField.TableName;
                row["FIELD_NAME"] = orderByField.FieldName;
                row["ORDER"] = orderByField.Order == Order.Ascending ? 'A' : 'D';
            }
        }

        /// <summary>
        /// Iterator: the callbacks are built only when the sequence is enumerated. Each error
        /// callback assigns CallbackException outright, so when several of them fire in one call,
        /// the exception from the last one is the one Run throws.
        /// </summary>
        protected override IEnumerable<RFCCallbackFunction> GetCallbackFunctions()
        {
            // Each callback stores its error in CallbackException so Run can throw it after the
            // remote call ends; if reading the import fails, the stored error is a
            // ValbetiaReadTableCallbackException instead.
            var versionInfoCallback = new RFCCallbackFunction("VERSION_INFO", callbackFunction =>
            {
                try
                {
                    // MAJOR and MINOR arrive as one-byte integers and are turned into ints via
                    // ToString and int.Parse; a parse failure goes to the catch below.
                    var valbetia = (RFCStructure)callbackFunction.Imports["VALBETIA"].ParamValue;
                    var abaVersion = (RFCStructure)callbackFunction.Imports["SAP_ABA"].ParamValue;
                    var unicodeFlag = AbapString.ParseBoolean((string)valbetia["IS_UNICODE"]) ? "Unicode" : "Non-Unicode";
                    var valbetiaVersion = int.Parse(valbetia["MAJOR"].ToString());
                    var valbetiaRelease = int.Parse(valbetia["MINOR"].ToString());

                    var valbetiaVersionInfo = $"/VALBETIA/READ_TABLE version {valbetiaVersion}.{valbetiaRelease} {valbetia["LEVEL"]} {unicodeFlag}";
                    Debug(valbetiaVersionInfo);
                    Debug($"SAP_ABA version {abaVersion["RELEASE"]} SP {abaVersion["SUPPORT_PACKAGE"]}");

                    // For example, 3.5 leaves the flag false, while 3.6 or 4.0 set it.
                    if (valbetiaVersion > 3 || (valbetiaVersion == 3 && valbetiaRelease >= 6))
                    {
                        VersionSupportsOrderBy = true; // Version 3.6 added support for SELECT .. ORDER BY
                    }
                }
                catch (Exception exception)
                {
                    // Unlike the other callbacks, this one also sets REQUEST_ABORT for the remote
                    // side and rethrows after storing the wrapped error.
                    callbackFunction.Exports["REQUEST_ABORT"].ParamValue = "X";
                    CallbackException = new ValbetiaReadTableCallbackException(callbackFunction.Name, exception);
                    throw;
                }
            });
            // Import layouts describe what the remote side sends: MAJOR and MINOR are fixed
            // one-byte integers, and only the character fields are scaled by LengthFactor.
            versionInfoCallback.Imports.Add("VALBETIA", new RFCTableColumnCollection
            {
                {"MAJOR", 1, RFCTYPE.RFCTYPE_INT1},
                {"MINOR", 1, RFCTYPE.RFCTYPE_INT1},
                {"LEVEL", 10 * LengthFactor, RFCTYPE.RFCTYPE_CHAR},
                {"IS_UNICODE", 1 * LengthFactor, RFCTYPE.RFCTYPE_CHAR},
            });
            versionInfoCallback.Imports.Add("SAP_ABA", new RFCTableColumnCollection
            {
                {"RELEASE", 10 * LengthFactor, RFCTYPE.RFCTYPE_CHAR},
                {"SUPPORT_PACKAGE", 10 * LengthFactor, RFCTYPE.RFCTYPE_CHAR},
            });
            versionInfoCallback.Exports.Add("REQUEST_ABORT", RFCTYPE.RFCTYPE_CHAR, LengthFactor);
            yield return versionInfoCallback;

            // From here on, each error callback stores an exception and returns normally; Run
            // throws it once Connection.Execute comes back. If reading MESSAGE fails, the stored
            // error is the wrapping callback exception instead of the specific one.
            var metadataErrorCallback = new RFCCallbackFunction("ERROR_METADATA", callbackFunction =>
            {
                try
                {
                    CallbackException = new MetadataMismatchException((string)callbackFunction.Imports["MESSAGE"].ParamValue);
                }
                catch (Exception exception)
                {
                    CallbackException = new ValbetiaReadTableCallbackException(callbackFunction.Name, exception);
                }
            });
            metadataErrorCallback.Imports.Add("MESSAGE", RFCTYPE.RFCTYPE_STRING);
            yield return metadataErrorCallback;

            var accessErrorCallback = new RFCCallbackFunction("NOT_AUTHORIZED", callbackFunction =>
            {
                try
                {
                    CallbackException = new AccessErrorException((string)callbackFunction.Imports["MESSAGE"].ParamValue);
                }
                catch (Exception exception)
                {
                    CallbackException = new ValbetiaReadTableCallbackException(callbackFunction.Name, exception);
                }
            });
            accessErrorCallback.Imports.Add("MESSAGE", RFCTYPE.RFCTYPE_STRING);
            yield return accessErrorCallback;

            var notSupportedCallback = new RFCCallbackFunction("NOT_SUPPORTED", callbackFunction =>
            {
                try
                {
                    // A remote "not supported" report reaches the caller as a
                    // NotSupportedException carrying the remote message.
                    CallbackException = new NotSupportedException((string)callbackFunction.Imports["MESSAGE"].ParamValue);
                }
                catch (Exception exception)
                {
                    CallbackException = new ValbetiaReadTableCallbackException(callbackFunction.Name, exception);
                }
            });
            notSupportedCallback.Imports.Add("MESSAGE", RFCTYPE.RFCTYPE_STRING);
            yield return notSupportedCallback;

            var errorCallback = new RFCCallbackFunction("ERROR_CODE_GENERATOR", callbackFunction =>
            {
                try
                {
                    // Joins the message with the SOURCE lines, each followed by a newline. For
                    // example, message M with lines L1 and L2 gives M, newline, L1, newline, L2,
                    // newline.
                    var source = new StringBuilder(512);
                    foreach (RFCStructure row in callbackFunction.Tables["SOURCE"].Rows)
                    {
                        source.AppendLine((string)row[0]);
                    }

                    CallbackException = new ValbetiaReadTableException(
                        (string)callbackFunction.Imports["MESSAGE"].ParamValue + NewLine + source);
                }
                catch (Exception exception)
                {
                    CallbackException = new ValbetiaReadTableCallbackException(callbackFunction.Name, exception);
                }
            });
            errorCallback.Imports.Add("MESSAGE", RFCTYPE.RFCTYPE_STRING);
            errorCallback.Tables.Add("SOURCE", new RFCTableColumnCollection
            {
                new RFCTableColumn("LINE", 80 * LengthFactor, RFCTYPE.RFCTYPE_CHAR)
                {
                    IsNonStructureLineType = true
                }
            });
            yield return errorCallback;

            var genericErrorCallback = new RFCCallbackFunction("ERROR_GENERIC", callbackFunction =>
            {
                try
                {
                    CallbackException = new ValbetiaReadTableException((string)callbackFunction.Imports["MESSAGE"].ParamValue);
                }
                catch (Exception exception)
                {
                    CallbackException = new ValbetiaReadTableCallbackException(callbackFunction.Name, exception);
                }
            });
            genericErrorCallback.Imports.Add("MESSAGE", RFCTYPE.RFCTYPE_STRING);
            yield return genericErrorCallback;

            var maxWorkerRuntimeCallback = new RFCCallbackFunction("WP_MAX_RUNTIME", callbackFunction =>
            {
                try
                {
                    // Only logs the remote worker-process runtime limit; nothing is stored unless
                    // reading the import fails.
                    var wpMaxRuntimeSeconds = callbackFunction.Imports["SECONDS"].ParamValue.ToString();
                    Debug("Maximum worker process runtime (rdisp/max_wprun_time): " + wpMaxRuntimeSeconds + " seconds");
                }
                catch (Exception exception)
                {
                    CallbackException = new ValbetiaReadTableCallbackException(callbackFunction.Name, exception);
                }
            });
            maxWorkerRuntimeCallback.Imports.Add("SECONDS", RFCTYPE.RFCTYPE_CHAR, 32 * 4 * LengthFactor);
            yield return maxWorkerRuntimeCallback;

            var dynamicInputSyntaxErrorCallback = new RFCCallbackFunction("DYNAMIC_INPUT_SYNTAX_ERROR", callbackFunction =>
            {
                try
                {
                    // Prefixes the remote message so the exception names the WHERE or HAVING input
                    // as the source of the syntax error.
                    var errorMessage = new StringBuilder("A syntax error in WHERE or HAVING clause occurred: \n");
                    errorMessage.AppendLine((string)callbackFunction.Imports["MESSAGE"].ParamValue);
                    CallbackException = new ValbetiaReadTableException(errorMessage.ToString());
                }
                catch (Exception exception)
                {
                    CallbackException = new ValbetiaReadTableCallbackException(callbackFunction.Name, exception);
                }
            });
            dynamicInputSyntaxErrorCallback.Imports.Add("MESSAGE", RFCTYPE.RFCTYPE_STRING);
            yield return dynamicInputSyntaxErrorCallback;
        }

        protected override RFCTableColumn TableFieldToRfcTableColumn(TableField field, int columnIndex, bool isUnicode)
        {
            return field.ToRfcTableColumn(columnIndex, isUnicode);
        }

        /// <summary>
        /// Rewrites JOINS with one row per field mapping. An inner join on two field pairs yields
        /// two INNER rows, and a join without mappings yields none. Outer is sent as LEFT. Any
        /// other operator throws ArgumentException, and rows already added for earlier joins stay
        /// in the table.
        /// </summary>
        internal override void SetJoins(IEnumerable<Join> joins)
        {
            var joinsTable = RfcFunction.Tables["JOINS"];
            joinsTable.Clear();

            if (joins == null)
            {
                return;
            }

            foreach (var join in joins)
            {
                string joinType;
                switch (join.JoinOperator)
                {
                    case JoinOperator.Inner:
                        joinType = "INNER";
                        break;
                    case JoinOperator.Outer:
                        joinType = "LEFT";
                        break;
                    default:
                        throw new ArgumentException("Invalid join type.", nameof(joins));
                }
                var leftTableName = join.LeftTable.Name;
                var rightTableName = join.RightTable.Name;

                foreach (var fieldMapping in join.FieldMappings)
                {
                    var row = joinsTable.AddRow();
                    row["JOIN_TYPE"] = joinType;
                    row["LEFT_TABLE"] = leftTableName;
                    row["LEFT_FIELD"] = fieldMapping.LeftField.Name;
                    row["RIGHT_TABLE"] = rightTableName;
                    row["RIGHT_FIELD"] = fieldMapping.RightField.Name;
                }
            }
        }

        protected override void ProcessPackage(RFCCallbackFunction callbackFunction)
        {
            // Runs for each received package. Without a 3.6-or-newer version report, any rows in
            // ORDER_BY_FIELDS make the package fail before the base class processes it.
            if (!VersionSupportsOrderBy && RfcFunction.Tables["ORDER_BY_FIELDS"].Rows.Any())
            {
                throw new InvalidOperationException("This version of /VALBETIA/READ_TABLE does not support ORDER BY. Please use version 3.6 or newer.");
            }

            base.ProcessPackage(callbackFunction);
        }
    }
}
