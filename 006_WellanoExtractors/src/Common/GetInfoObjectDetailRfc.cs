/*
 * Wraps a remote call to the SAP function BAPI_IOBJ_GETDETAIL and turns its answer into an
 * InfoObjectDetails value. Create chooses how the function's parameter layout is obtained: either
 * from the connection, or built by hand in a Unicode or non-Unicode byte layout. Execute then runs
 * it through the base class and, by default, throws when the RETURN structure carries a non-zero
 * number. Details, ReturnNumber and ReturnMessage each check execution first, then read the
 * DETAILS and RETURN structures and the COMPOUNDS table; Details is built once and cached. The As*
 * helpers convert raw fields, turning missing keys and unparsable numbers into descriptive
 * exceptions.
 */
namespace Wellano.Extractors.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ERPConnect;
    using Wellano.Common;
    using Wellano.Extractors.Common.RfcWrappers;
    using Wellano.Logging;
    using Wellano.SyntacticSugar;

    public partial class GetInfoObjectDetailRfc : RfcWrapperBase
    {
        /// <summary>
        /// Name of the InfoObject, used in error and log messages and copied into the built
        /// details.
        /// </summary>
        private readonly string infoObjectName;
        /// <summary>
        /// Cache for Details; stays null until the first read after execution succeeds in building
        /// it.
        /// </summary>
        private InfoObjectDetails details;
        /// <summary>
        /// Optional; when null, CreateDetails writes no warnings.
        /// </summary>
        private readonly ILog logger;

        private const string FunctionName = "BAPI_IOBJ_GETDETAIL";
        private const string VersionExport = "VERSION";
        private const string InfoObject = "INFOOBJECT";
        private const string DetailsImport = "DETAILS";
        private const string HierarchyTableNameKey = "HIETAB";
        private const string FieldNameKey = "FIELDNM";
        private const string IsNotLanguageDependentFlag = "NOLANGU";
        private const string TextTableFlag = "TXTTABFL";
        private const string TextTableKey = "TXTTAB";
        private const string HasShortTextFlag = "TXTSHFL";
        private const string HasMediumTextFlag = "TXTMDFL";
        private const string HasLongTextFlag = "TXTLGFL";
        private const string IsTimeDependentFlag = "TIMDEPFL";
        private const string HasTimeDependentTextsFlag = "TXTTIMFL";
        private const string HasTimeDependentStructureFlag = "HIENDTFL";
        private const string UsesTemporalHierarchyJoinFlag = "HIETJOINFL";
        private const string CompoundsTable = "COMPOUNDS";
        private const string CompoundingInfoObjectKey = "IOBJCMP";
        private const string IntervalLengthKey = "INTLEN";
        private const string HasExtraLongTextFlag = "TXTXLFL";
        /// <summary>
        /// Flag value the boolean helpers compare against after trimming and upper-casing, so " x "
        /// counts as set.
        /// </summary>
        private const string True = "X";
        
        /// <summary>
        /// Name of the RETURN structure and the two of its fields this class reads.
        /// </summary>
        private const string ReturnImport = "RETURN";
        private const string ReturnNumberKey = "NUMBER";
        private const string ReturnMessageKey = "MESSAGE";

        /// <summary>
        /// Built lazily from the DETAILS structure and the COMPOUNDS table via ??=, so the first
        /// read parses and later reads return the same object. If parsing throws, nothing is cached
        /// and the next read tries again.
        /// </summary>
        public InfoObjectDetails Details
        {
            get
            {
                this.EnsureHasBeenExecuted();
                return this.details ??= CreateDetails(this.infoObjectName, this.RfcFunction.Imports[DetailsImport].ToStructure(), this.RfcFunction.Tables[CompoundsTable], this.logger);
            }
        }

        /// <summary>
        /// The NUMBER field of RETURN parsed with AsInt; Execute treats any value other than 0 as
        /// an error. Each read parses the structure again.
        /// </summary>
        public int ReturnNumber
        {
            get
            {
                this.EnsureHasBeenExecuted();
                return AsInt(this.RfcFunction.Imports[ReturnImport].ToStructure(), ReturnNumberKey);
            }
        }

        /// <summary>
        /// The raw MESSAGE text from RETURN, returned without trimming.
        /// </summary>
        public string ReturnMessage
        {
            get
            {
                this.EnsureHasBeenExecuted();

                return AsString(this.RfcFunction.Imports[ReturnImport].ToStructure(), ReturnMessageKey);
            }
        }

        /// <summary>
        /// The name is checked before anything touches the connection. With createDynamically set,
        /// the function object comes from connection.CreateFunction. Otherwise the parameter layout
        /// is built in this class, with the variant chosen by connection.IsUnicode.
        /// </summary>
        public static GetInfoObjectDetailRfc Create(in string infoObjectName, in IR3Connection connection, bool createDynamically = false, in ILog logger = null)
        {
            if (infoObjectName.IsNullOrEmpty())
            {
                throw new ArgumentNullOrEmptyException(nameof(infoObjectName));
            }

            RFCFunction rfcFunction;
            if (createDynamically)
            {
                rfcFunction = connection.CreateFunction(FunctionName);
                return new GetInfoObjectDetailRfc(infoObjectName, rfcFunction, logger);
            }
            else
            {
                // The byte layouts differ between the two system kinds, so picking the wrong one
                // would misplace every field read later.
                rfcFunction = connection.IsUnicode ? CreateFunctionUnicode(connection) : CreateFunctionNonUnicode(connection);
                return new GetInfoObjectDetailRfc(infoObjectName, rfcFunction, logger);
            }
        }

        /// <summary>
        /// Runs the call and returns this so calls can chain, for example Create(name,
        /// conn).Execute().Details. Passing false skips the RETURN check, so the caller can inspect
        /// ReturnNumber and ReturnMessage itself.
        /// </summary>
        public GetInfoObjectDetailRfc Execute(bool throwIfReturnIndicatesAnError = true)
        {
            base.Execute();
            
            // ReturnNumber is read only after base.Execute, since its getter requires the function
            // to have run. A RETURN number of 5 produces "Number: 5" followed by the message text.
            if (throwIfReturnIndicatesAnError && this.ReturnNumber != 0)
                throw new System.Exception($"SAP returned an error when retrieving Details for InfoObject {this.infoObjectName}: " +
                                    $"Number: {this.ReturnNumber}, Message: {this.ReturnMessage}");

            return this;
        }

        #region Helpers

        /// <summary>
        /// Hand-built layout for Unicode systems. Each CHAR and NUM column takes twice the byte
        /// length used in the non-Unicode layout (FIELDNM 60 vs 30, INTLEN 12 vs 6), while the INT
        /// column ROW stays 4 bytes. Only the DETAILS fields that CreateDetails reads are declared,
        /// each at a fixed byte offset inside the 2900-byte structure.
        /// </summary>
        protected static RFCFunction CreateFunctionUnicode(in IR3Connection connection)
        {
            var getInfoObjReturn = new RFCFunction(connection, FunctionName);
   
            getInfoObjReturn.Imports.Add(RfcFactory.CreateParameter(DetailsImport, RFCTYPE.RFCTYPE_STRUCTURE, 2900, 0,
                RfcFactory.CreateTableColumnCollection(
                    RfcFactory.CreateTableColumn(FieldNameKey, 60, RFCTYPE.RFCTYPE_CHAR, 76),
                    RfcFactory.CreateTableColumn(IsTimeDependentFlag, 2, RFCTYPE.RFCTYPE_CHAR, 580),
                    RfcFactory.CreateTableColumn(IsNotLanguageDependentFlag, 2, RFCTYPE.RFCTYPE_CHAR, 582),
                    RfcFactory.CreateTableColumn(HasShortTextFlag, 2, RFCTYPE.RFCTYPE_CHAR, 584),
                    RfcFactory.CreateTableColumn(HasMediumTextFlag, 2, RFCTYPE.RFCTYPE_CHAR, 586),
                    RfcFactory.CreateTableColumn(HasLongTextFlag, 2, RFCTYPE.RFCTYPE_CHAR, 588),
                    RfcFactory.CreateTableColumn(HasTimeDependentStructureFlag, 2, RFCTYPE.RFCTYPE_CHAR, 646),
                    RfcFactory.CreateTableColumn(IntervalLengthKey, 12, RFCTYPE.RFCTYPE_NUM, 658),
                    RfcFactory.CreateTableColumn(HasTimeDependentTextsFlag, 2, RFCTYPE.RFCTYPE_CHAR, 1194),
                    RfcFactory.CreateTableColumn(TextTableFlag, 2, RFCTYPE.RFCTYPE_CHAR, 1196),
                    RfcFactory.CreateTableColumn(TextTableKey, 60, RFCTYPE.RFCTYPE_CHAR, 1414),
                    RfcFactory.CreateTableColumn(HierarchyTableNameKey, 60, RFCTYPE.RFCTYPE_CHAR, 1474),
                    RfcFactory.CreateTableColumn(UsesTemporalHierarchyJoinFlag, 2, RFCTYPE.RFCTYPE_CHAR, 2038),
                    RfcFactory.CreateTableColumn(HasExtraLongTextFlag, 2, RFCTYPE.RFCTYPE_CHAR, 2562)
                ), 2900, "BAPI6108"));

            // RETURN declares its full column set, even though only NUMBER and MESSAGE are read in
            // this class.
            getInfoObjReturn.Imports.Add(RfcFactory.CreateParameter(ReturnImport, RFCTYPE.RFCTYPE_STRUCTURE, 1088, 0,
                RfcFactory.CreateTableColumnCollection(
                    RfcFactory.CreateTableColumn("TYPE", 2, RFCTYPE.RFCTYPE_CHAR, 0),
                    RfcFactory.CreateTableColumn("ID", 40, RFCTYPE.RFCTYPE_CHAR, 2),
                    RfcFactory.CreateTableColumn(ReturnNumberKey, 6, RFCTYPE.RFCTYPE_NUM, 42),
                    RfcFactory.CreateTableColumn(ReturnMessageKey, 440, RFCTYPE.RFCTYPE_CHAR, 48),
                    RfcFactory.CreateTableColumn("LOG_NO", 40, RFCTYPE.RFCTYPE_CHAR, 488),
                    RfcFactory.CreateTableColumn("LOG_MSG_NO", 12, RFCTYPE.RFCTYPE_NUM, 528),
                    RfcFactory.CreateTableColumn("MESSAGE_V1", 100, RFCTYPE.RFCTYPE_CHAR, 540),
                    RfcFactory.CreateTableColumn("MESSAGE_V2", 100, RFCTYPE.RFCTYPE_CHAR, 640),
                    RfcFactory.CreateTableColumn("MESSAGE_V3", 100, RFCTYPE.RFCTYPE_CHAR, 740),
                    RfcFactory.CreateTableColumn("MESSAGE_V4", 100, RFCTYPE.RFCTYPE_CHAR, 840),
                    RfcFactory.CreateTableColumn("PARAMETER", 64, RFCTYPE.RFCTYPE_CHAR, 940),
                    RfcFactory.CreateTableColumn("ROW", 4, RFCTYPE.RFCTYPE_INT, 1004),
                    RfcFactory.CreateTableColumn("FIELD", 60, RFCTYPE.RFCTYPE_CHAR, 1008),
                    RfcFactory.CreateTableColumn("SYSTEM", 20, RFCTYPE.RFCTYPE_CHAR, 1068)
                ), 1088, "BAPIRET2"));

            // INFOOBJECT is declared as a 60-byte CHAR parameter.
            getInfoObjReturn.Exports.Add(RfcFactory.CreateParameter(InfoObject, RFCTYPE.RFCTYPE_CHAR, 60, 0));

            getInfoObjReturn.Exports.Add(RfcFactory.CreateParameter(VersionExport, RFCTYPE.RFCTYPE_CHAR, 2, 0));
            // VERSION is preset to "A" on the hand-built function; the dynamic path in Create does
            // not set it.
            getInfoObjReturn.Exports[VersionExport].ParamValue = "A";

            // Each COMPOUNDS row is 132 bytes, with the compounding column starting at offset 70.
            getInfoObjReturn.Tables.Add(new RFCTable(CompoundsTable,
                RfcFactory.CreateTableColumnCollection(
                    RfcFactory.CreateTableColumn(InfoObject, 60, RFCTYPE.RFCTYPE_CHAR, 0),
                    RfcFactory.CreateTableColumn(CompoundingInfoObjectKey, 60, RFCTYPE.RFCTYPE_CHAR, 70)
                ), 132, "BAPI6108CM"));

            return getInfoObjReturn;
        }

        /// <summary>
        /// Same parameters as CreateFunctionUnicode, but with single-byte lengths and offsets. The
        /// two methods must stay in step, since CreateDetails reads the same keys from either
        /// layout.
        /// </summary>
        protected static RFCFunction CreateFunctionNonUnicode(in IR3Connection connection)
        {
            var getInfoObjReturn = new RFCFunction(connection, FunctionName);
            
            getInfoObjReturn.Imports.Add(RfcFactory.CreateParameter(DetailsImport, RFCTYPE.RFCTYPE_STRUCTURE, 1464, 0,
                RfcFactory.CreateTableColumnCollection(
                    RfcFactory.CreateTableColumn(FieldNameKey, 30, RFCTYPE.RFCTYPE_CHAR, 38),
                    RfcFactory.CreateTableColumn(IsTimeDependentFlag, 1, RFCTYPE.RFCTYPE_CHAR, 294),
                    RfcFactory.CreateTableColumn(IsNotLanguageDependentFlag, 1, RFCTYPE.RFCTYPE_CHAR, 295),
                    RfcFactory.CreateTableColumn(HasShortTextFlag, 1, RFCTYPE.RFCTYPE_CHAR, 296),
                    RfcFactory.CreateTableColumn(HasMediumTextFlag, 1, RFCTYPE.RFCTYPE_CHAR, 297),
                    RfcFactory.CreateTableColumn(HasLongTextFlag, 1, RFCTYPE.RFCTYPE_CHAR, 298),
                    RfcFactory.CreateTableColumn(HasTimeDependentStructureFlag, 1, RFCTYPE.RFCTYPE_CHAR, 327),
                    RfcFactory.CreateTableColumn(IntervalLengthKey, 6, RFCTYPE.RFCTYPE_NUM, 333),
                    RfcFactory.CreateTableColumn(HasTimeDependentTextsFlag, 1, RFCTYPE.RFCTYPE_CHAR, 605),
                    RfcFactory.CreateTableColumn(TextTableFlag, 1, RFCTYPE.RFCTYPE_CHAR, 606),
                    RfcFactory.CreateTableColumn(TextTableKey, 30, RFCTYPE.RFCTYPE_CHAR, 715),
                    RfcFactory.CreateTableColumn(HierarchyTableNameKey, 30, RFCTYPE.RFCTYPE_CHAR, 745),
                    RfcFactory.CreateTableColumn(UsesTemporalHierarchyJoinFlag, 1, RFCTYPE.RFCTYPE_CHAR, 1027),
                    RfcFactory.CreateTableColumn(HasExtraLongTextFlag, 1, RFCTYPE.RFCTYPE_CHAR, 1289)
                ), 1464, "BAPI6108"));

            getInfoObjReturn.Imports.Add(RfcFactory.CreateParameter(ReturnImport, RFCTYPE.RFCTYPE_STRUCTURE, 548, 0,
                RfcFactory.CreateTableColumnCollection(
                    RfcFactory.CreateTableColumn("TYPE", 1, RFCTYPE.RFCTYPE_CHAR, 0),
                    RfcFactory.CreateTableColumn("ID", 20, RFCTYPE.RFCTYPE_CHAR, 1),
                    RfcFactory.CreateTableColumn(ReturnNumberKey, 3, RFCTYPE.RFCTYPE_NUM, 21),
                    RfcFactory.CreateTableColumn(ReturnMessageKey, 220, RFCTYPE.RFCTYPE_CHAR, 24),
                    RfcFactory.CreateTableColumn("LOG_NO", 20, RFCTYPE.RFCTYPE_CHAR, 244),
                    RfcFactory.CreateTableColumn("LOG_MSG_NO", 6, RFCTYPE.RFCTYPE_NUM, 264),
                    RfcFactory.CreateTableColumn("MESSAGE_V1", 50, RFCTYPE.RFCTYPE_CHAR, 270),
                    RfcFactory.CreateTableColumn("MESSAGE_V2", 50, RFCTYPE.RFCTYPE_CHAR, 320),
                    RfcFactory.CreateTableColumn("MESSAGE_V3", 50, RFCTYPE.RFCTYPE_CHAR, 370),
                    RfcFactory.CreateTableColumn("MESSAGE_V4", 50, RFCTYPE.RFCTYPE_CHAR, 420),
                    RfcFactory.CreateTableColumn("PARAMETER", 32, RFCTYPE.RFCTYPE_CHAR, 470),
                    RfcFactory.CreateTableColumn("ROW", 4, RFCTYPE.RFCTYPE_INT, 504),
                    RfcFactory.CreateTableColumn("FIELD", 30, RFCTYPE.RFCTYPE_CHAR, 508),
                    RfcFactory.CreateTableColumn("SYSTEM", 10, RFCTYPE.RFCTYPE_CHAR, 538)
                ), 548, "BAPIRET2"));

            getInfoObjReturn.Exports.Add(RfcFactory.CreateParameter(InfoObject, RFCTYPE.RFCTYPE_CHAR, 30, 0));

            getInfoObjReturn.Exports.Add(RfcFactory.CreateParameter(VersionExport, RFCTYPE.RFCTYPE_CHAR, 1, 0));
            // Preset exactly as in the Unicode layout.
            getInfoObjReturn.Exports[VersionExport].ParamValue = "A";

            getInfoObjReturn.Tables.Add(new RFCTable(CompoundsTable,
                RfcFactory.CreateTableColumnCollection(
                    RfcFactory.CreateTableColumn(InfoObject, 30, RFCTYPE.RFCTYPE_CHAR, 0),
                    RfcFactory.CreateTableColumn(CompoundingInfoObjectKey, 30, RFCTYPE.RFCTYPE_CHAR, 35)
                ), 66, "BAPI6108CM"));

            return getInfoObjReturn;
        }

        /// <summary>
        /// Builds the details record from the executed call. The two integer flags are parsed
        /// defensively: a parse failure (an AggregateException from AsInt) is logged as a warning
        /// and treated as 0. For example, an unparsable TXTTABFL gives hasTextTable 0 and so no
        /// text table. A missing key still propagates, because AsInt rethrows KeyNotFoundException
        /// unchanged. All other fields are read strictly.
        /// </summary>
        private static InfoObjectDetails CreateDetails(string infoObjectName, RFCStructure detailsStructure, RFCTable compoundsTable, ILog logger = null)
        {   
            // The logger is wrapped with this class name as its source; with no logger, the ?.
            // calls below do nothing.
            LogWithSource? logSource = logger is null ? null : new LogWithSource(logger, nameof(GetInfoObjectDetailRfc));

            int hasTextTable = 0;
            try
            {
                hasTextTable = AsInt(detailsStructure, TextTableFlag);
            }
            catch (AggregateException ex)
            {
                logSource?.Warn($"Error parsing Text Table Flag of InfoObject {infoObjectName} - assuming that there is no Text Table: {ex.Message}");
            }

            int hasTimeDependantTexts = 0;
            try
            {
                hasTimeDependantTexts = AsInt(detailsStructure, HasTimeDependentTextsFlag);
            }
            catch (AggregateException ex)
            {
                logSource?.Warn($"Error parsing Time Dependant Texts Flag of InfoObject {infoObjectName} - assuming that texts are not time dependent: {ex.Message}");
            }

            return new InfoObjectDetails(infoObjectName,

                AsTrimmedUpperCaseString(detailsStructure, FieldNameKey),
                AsTrimmedUpperCaseString(detailsStructure, IsNotLanguageDependentFlag) != True,
                hasTextTable > 0,
                AsTrimmedUpperCaseString(detailsStructure, TextTableKey),
                AsBoolean(detailsStructure, HasShortTextFlag),
                AsBoolean(detailsStructure, HasMediumTextFlag),
                AsBoolean(detailsStructure, HasLongTextFlag),
                checked((uint)AsInt(detailsStructure, IntervalLengthKey)),

                GetCompoundsFromTable(compoundsTable),
                AsBoolean(detailsStructure, IsTimeDependentFlag),
                hasTimeDependantTexts > 0,
                AsBoolean(detailsStructure, HasTimeDependentStructureFlag),
                AsBoolean(detailsStructure, UsesTemporalHierarchyJoinFlag),
                AsBoolean(detailsStructure, HasExtraLongTextFlag),
                AsString(detailsStructure, HierarchyTableNameKey)
           );
        }

        /// <summary>
        /// Maps each row to (InfoObject, compounding InfoObject), and an empty table gives an empty
        /// sequence. Because Select is deferred, a missing column only surfaces when the result is
        /// enumerated.
        /// </summary>
        private static IEnumerable<(string, string)> GetCompoundsFromTable(RFCTable compoundsTable)
        {
            return compoundsTable.Rows.Select(row => (AsString(row, InfoObject), AsString(row, CompoundingInfoObjectKey)));
        }

        /// <summary>
        /// True only when the trimmed, upper-cased field equals trueValue; blank or any other text
        /// gives false.
        /// </summary>
        private static bool AsBoolean(RFCStructure detailsStructure, string key, string trueValue = True) => AsTrimmedUpperCaseString(detailsStructure, key) == trueValue;

        /// <summary>
        /// A direct cast to string, so a non-string field value throws InvalidCastException, which
        /// AsInt then wraps. A missing key is rethrown as KeyNotFoundException naming the key, with
        /// the original kept as the inner exception.
        /// </summary>
        private static string AsString(RFCStructure structure, string key)
        {
            try
            {
                return (string)structure[key];
            }
            catch (KeyNotFoundException ex)
            {
                throw new KeyNotFoundException($"Required property {key} of InfoObject does not seem to exist: {ex.Message}.", ex);
            }
            
            
        }

        /// <summary>
        /// For example, " abc " becomes "ABC".
        /// </summary>
        private static string AsTrimmedUpperCaseString(RFCStructure structure, string key) => AsString(structure, key).Trim().ToUpperInvariant();

        /// <summary>
        /// Parses through AbapString.ParseUnsignedInteger. KeyNotFoundException passes through
        /// unwrapped, so callers can tell a missing field from a bad value. Every other failure
        /// becomes an AggregateException, which is the type CreateDetails catches.
        /// </summary>
        private static int AsInt(RFCStructure structure, string key)
        {
            try
            {
                return AbapString.ParseUnsignedInteger(AsString(structure, key));
            }
            catch (KeyNotFoundException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The raw value is read again only to format the message: null prints as null, and
                // anything else appears in quotes, such as 'AB'.
                object value = structure[key];
                string valueAsString = value is null ? "null" : $"'{value}'";
                throw new AggregateException($"Error trying to parse property {key} with value {valueAsString} of InfoObject as unsigned integer: {ex.Message}.", ex);
            }
        }

        #endregion Helpers
    }
}
