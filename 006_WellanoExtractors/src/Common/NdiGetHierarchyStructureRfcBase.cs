/*
 * Calls one of several remote function modules that return a hierarchy's node table and interval
 * table, and turns the returned rows into HierarchyStructureRow objects. The static Create factory
 * picks a concrete subclass from the function module names the caller reports as available. Each
 * subclass supplies an RFCFunction whose parameters are laid out by the protected builders here,
 * in Unicode and non-Unicode variants. Callers set HierarchyId and DateTo before Execute, because
 * both setters write into export structures and refuse once the call has run. Reading
 * StructureRows afterwards builds the row list once, joins each node to its interval by node id,
 * and records the largest node id seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Common;
using ERPConnect;
using Wellano.Extractors.Common.RfcWrappers;
using Wellano.SyntacticSugar;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
    /// <summary>
    /// Abstract base shared by the concrete hierarchy-structure wrappers. Subclasses give the
    /// function name and the RFCFunction. This class keeps the request-side values in sync with the
    /// export structures and owns the conversion of result rows. It also holds mutable state: the
    /// cached row list, the largest node id found while converting, and copies of the two values
    /// last written to the exports. A single instance is meant to serve one call, since both
    /// setters are blocked after execution.
    /// </summary>
    public abstract class NdiGetHierarchyStructureRfcBase
        : RfcWrapperBase
    {
        /// <summary>
        /// Names of the three export parameters this class sends: the hierarchy key structure, the
        /// single-character node-name flag and the selection structure. They are private, so
        /// subclasses reach these parameters only through the Create*Export builders below, which
        /// use the same names.
        /// </summary>
        private const string HierarchyKeyExport = "I_S_HIEKEY";
        private const string NodeNameTableExport = "I_NO_NODENM_TABLE";
        private const string HierarchySelectionExport = "I_S_HIESEL";
        /// <summary>
        /// Names of the two tables the function returns. They are protected so that a subclass
        /// overriding GetHierarchyStructure or GetHierarchyIntervalTable can look them up under the
        /// same keys the builders register.
        /// </summary>
        protected const string HierarchyStructureKey = "E_T_HIERSTRUC";
        protected const string IntervalsKey = "E_T_HIERINTVL";
        /// <summary>
        /// Field names used inside the structures and table rows. One name is shared across every
        /// layout variant, so the reading code in CreateStructureRow works regardless of which
        /// builder produced the table. NODEID appears in both returned tables and is the key that
        /// joins a node to its interval.
        /// </summary>
        private const string ObjectVersionKey = "OBJVERS";
        private const string HierarchyIdKey = "HIEID";
        private const string NodeIdKey = "NODEID";
        private const string LeafFromKey = "LEAFFROM";
        private const string LeafToKey = "LEAFTO";
        private const string IntervalKey = "INTERVL";
        private const string NodeNameKey = "NODENAME";
        private const string ParentIdKey = "PARENTID";
        private const string ChildIdKey = "CHILDID";
        private const string NextIdKey = "NEXTID";
        private const string DateFromKey = "DATEFROM";
        private const string DateToKey = "DATETO";
        private const string LinkKey = "LINK";
        private const string InfoObjectNameKey = "IOBJNM";
        private const string LevelKey = "TLEVEL";
        private const string HierarchyNameKey = "HIENM";
        private const string VersionKey = "VERSION";
        /// <summary>
        /// ABAP dictionary structure names passed to the builders as the row type name. Each must
        /// match the structure the server expects for that layout. The Unicode and non-Unicode
        /// builders of the same generation share one name; for example, both "3" interval tables
        /// use IntervalsAbapStructureName3.
        /// </summary>
        private const string IntervalsAbapStructureName4AndNew = "RSNDI_S_JTABSTR";
        private const string HierarchyStructureAbapStructureName4AndNew = "RSNDI_S_HTABSTR";
        /// <summary>
        /// Shared by both hierarchy key builders. The Unicode and non-Unicode key layouts differ
        /// only in field widths, not in structure name.
        /// </summary>
        private const string HierarchyKeyAbapStructureName = "RSNDI_S_HIEKEY";
        /// <summary>
        /// Row type names for the "Oldest" layouts. The structure-table variant of this generation
        /// puts DATETO before DATEFROM.
        /// </summary>
        private const string IntervalsAbapStructureNameOldest = "RSHIERINTVL";
        private const string HierarchyStructureAbapStructureNameOldest = "RSHIERSTRUC";
        private const string IntervalsAbapStructureName3 = "RSNDI_S_JTAB";
        private const string HierarchyStructureAbapStructureName3 = "RSNDI_S_HTAB";
        /// <summary>
        /// Row type name for the selection structure. Both the Unicode and non-Unicode selection
        /// builders use it.
        /// </summary>
        private const string HierarchySelectionExportAbapStructureName = "RSNDI_S_HIESEL";

        /// <summary>
        /// ABAP flag value for "set". The constructor writes it into the node-name flag, and
        /// CreateStructureRow compares the LINK and INTERVL fields against it. Any other content,
        /// including a blank field, counts as false in those comparisons.
        /// </summary>
        private const string True = "X";

        /// <summary>
        /// Stays null until StructureRows is first read. It also stays null when that first build
        /// throws, so the next read tries again instead of caching a partial list.
        /// </summary>
        private List<HierarchyStructureRow> structureRows = null;
        /// <summary>
        /// Raised only inside CreateStructureRow, so it keeps its initial 0 until StructureRows has
        /// been read. The field is never reset. This is sound only because the row list is built
        /// once per instance.
        /// </summary>
        private uint largestNodeId = 0;

        /// <summary>
        /// Copies of the values last written to the export structures, returned by the getters.
        /// They start as empty strings, which does not mean any value was sent.
        /// </summary>
        private string hierarchyId = string.Empty;
        private string dateTo = string.Empty;

        /// <summary>
        /// Each subclass returns the name of the function module it wraps. Create compares the
        /// caller's list against the static FuncName of each subclass, not against this property.
        /// </summary>
        public abstract string FunctionName { get; }

        /// <summary>
        /// The hierarchy to read. The setter must run before Execute. It stores the value in the
        /// HIEID field of the hierarchy key export, next to the OBJVERS value set by the
        /// constructor.
        /// </summary>
        public string HierarchyId
        {
            get
            {
                return hierarchyId;
            }
            set
            {
                // The guard runs before validation, so assigning after execution fails even for a
                // valid value. Setting the same value twice before execution is allowed; it simply
                // writes the export again.
                EnsureHasNotBeenExecuted();
                // Both null and the empty string are rejected here. DateTo is more lenient and
                // accepts the empty string.
                if (value.IsNullOrEmpty())
                {
                    throw new ArgumentNullOrEmptyException(nameof(HierarchyId));
                }

                // The export is written before the cached copy is updated. If the structure write
                // throws, the getter keeps returning the previous value and does not misreport
                // what will be sent.
                RfcFunction.Exports[HierarchyKeyExport].ToStructure()[HierarchyIdKey] = value;
                hierarchyId = value;
            }
        }

        /// <summary>
        /// Upper date bound for the hierarchy selection, written into the DATETO field of the
        /// selection structure. Of the fields in that structure, this class writes only DATETO;
        /// OBJVERS, HIENM, VERSION and IOBJNM are left as the RFCFunction provides them.
        /// </summary>
        public string DateTo
        {
            get
            {
                return dateTo;
            }
            set
            {
                // As with HierarchyId, the executed-state check comes first, so a late assignment
                // always fails regardless of its value.
                EnsureHasNotBeenExecuted();
                // Only null is refused. An empty string passes and is written to the export
                // unchanged, and no date format is checked.
                if (value is null)
                {
                    throw new ArgumentNullException(nameof(DateTo));
                }

                // Same ordering as the HierarchyId setter: the export field is written first and
                // the cached copy second.
                RfcFunction.Exports[HierarchySelectionExport].ToStructure()[DateToKey] = value;
                dateTo = value;
            }
        }


        /// <summary>
        /// Node rows of the executed call, in the order the returned table lists them. The list is
        /// built on first access and reused afterwards. The first read also fills LargestNodeId as
        /// a side effect.
        /// </summary>
        public IReadOnlyList<HierarchyStructureRow> StructureRows
        {
            get
            {
                // CreateStructureRows is an iterator, so its execution check and table reads only
                // run while the List constructor enumerates it. An unexecuted wrapper therefore
                // fails here at first access, and nothing is cached. With two rows whose node ids
                // are 3 and 7, the list gets both rows and largestNodeId ends at 7.
                return structureRows ?? (structureRows = new List<HierarchyStructureRow>(CreateStructureRows()));
            }
        }

        /// <summary>
        /// Highest NODEID seen while building StructureRows. Read StructureRows first: after
        /// Execute but before that read, this returns 0 without error.
        /// </summary>
        public uint LargestNodeId
        {
            get
            {
                // This check only covers execution. It cannot tell whether the rows have been
                // converted yet, so it does not prevent the zero result described above.
                EnsureHasBeenExecuted();
                return largestNodeId;
            }
        }

        /// <summary>
        /// Chooses a concrete wrapper from the function module names the caller reports as present.
        /// It tries them in a fixed order and returns the first match. The connection, the
        /// createDynamically flag and the logger are passed through to the chosen subclass's own
        /// Create method. When no name matches, the method throws instead of returning null.
        /// </summary>
        public static NdiGetHierarchyStructureRfcBase Create(IReadOnlyList<string> functionNames,
                                                             in IR3Connection connection,
                                                             bool createDynamically = false,
                                                             in ILog logger = null)
        {
            // The "3" variant is tried first and is the only branch taken without logging. Names
            // are compared with HasName, so matching is ordinal and case-sensitive.
            if (functionNames.Any(HasName(NdiGetHierarchyStructure3Rfc.FuncName)))
            {
                return NdiGetHierarchyStructure3Rfc.Create(connection, createDynamically, logger);
            }

            // Logged once for every fallback path, including the path that ends in the exception
            // below. It is skipped when logger is null. The 10.000 in the message is that row
            // count written with a dot separator.
            logger?.StaticWarn(nameof(NdiGetHierarchyStructureRfcBase),
                               $"Function modules {NdiGetHierarchyStructure3Rfc.FuncName} is not available. " +
                               "This may negatively impact extraction performance for Hierarchies with more " +
                               "than 10.000 rows.");
            // After the warning, the remaining variants are tried in this order: the plain
            // NdiGetHierarchyStructure module, then the RSDMD API module, then the "4" variant. If
            // several are present, the first one in this order wins, whatever order they appear in
            // functionNames.
            if (functionNames.Any(HasName(NdiGetHierarchyStructureRfc.FuncName)))
            {
                return NdiGetHierarchyStructureRfc.Create(connection, createDynamically, logger);
            }
            if (functionNames.Any(HasName(RsdmdApiHiStructureGetRfc.FuncName)))
            {
                return RsdmdApiHiStructureGetRfc.Create(connection, createDynamically, logger);
            }
            if (functionNames.Any(HasName(NdiGetHierarchyStructure4Rfc.FuncName)))
            {
                return NdiGetHierarchyStructure4Rfc.Create(connection, createDynamically, logger);
            }
            // Used only to build the error text. Its order lists the supported modules and does
            // not mirror the order in which they are tried above.
            string[] availableFunctionNames = new[]
            {
                RsdmdApiHiStructureGetRfc.FuncName,
                NdiGetHierarchyStructure4Rfc.FuncName,
                NdiGetHierarchyStructure3Rfc.FuncName,
                NdiGetHierarchyStructureRfc.FuncName,
            };
            // The message names every supported module and then either the caller's names joined
            // with commas or the word none when the list is empty. The exception is the general
            // Exception type, so callers cannot catch it by a narrower type.
            throw new Exception($"One of these Function Modules is required to extract Hierarchies: " +
                                $"{string.Join(", ", availableFunctionNames)}. " +
                                $"Available Function Modules: " +
                                $"{(functionNames.Any() ? string.Join(", ", functionNames) : " none" )}.");
        }

        /// <summary>
        /// Hides the base Execute and returns this, so a chain like
        /// Create(...).Execute().StructureRows works. Because it hides rather than overrides, a
        /// call made through a base-type reference runs the base method and does not come here.
        /// </summary>
        public new NdiGetHierarchyStructureRfcBase Execute()
        {
            base.Execute();
            return this;
        }

        /// <summary>
        /// Called by subclasses with an RFCFunction that already holds the hierarchy key export and
        /// the node-name flag export. Both are written here and indexed by name, so the RFCFunction
        /// must define them before this constructor runs.
        /// </summary>
        protected NdiGetHierarchyStructureRfcBase(in RFCFunction rfcFunction,
                                                  in IR3Connection connection,
                                                  in ILog logger = null)
            : base(rfcFunction, connection, logger)
        {
            // Fills the object version in the key structure now. HIEID stays empty until
            // HierarchyId is set, so the caller must set it before execution.
            RfcFunction.Exports[HierarchyKeyExport].ToStructure()[ObjectVersionKey] = "A";
            // Sets the node-name flag to "X" for every call. Its width is 2 in the Unicode builder
            // and 1 in the non-Unicode builder, and the single-character value fits either.
            RfcFunction.Exports[NodeNameTableExport].ParamValue = True;
        }

        /// <summary>
        /// Default lookup of the returned node table by name. It is virtual so that a subclass
        /// whose table is not found under Tables, such as one built as an ITAB parameter by the
        /// 4AndNew builders, can supply it another way. CreateStructureRows reads the table only
        /// through this method.
        /// </summary>
        protected virtual RFCTable GetHierarchyStructure()
        {
            return RfcFunction.Tables[HierarchyStructureKey];
        }

        /// <summary>
        /// Counterpart of GetHierarchyStructure for the interval table, with the same override
        /// point. CreateStructureRows turns the rows returned here into the lookup dictionary keyed
        /// by node id.
        /// </summary>
        protected virtual RFCTable GetHierarchyIntervalTable()
        {
            return RfcFunction.Tables[IntervalsKey];
        }

        /// <summary>
        /// Describes the interval table as an ITAB parameter rather than an RFCTable. Column
        /// offsets run 0, 50, 52 and 68 for HIEID (50), OBJVERS (2) and NODEID (16), so 50 + 2 + 16
        /// = 68. The two STRING columns then sit at 68 and 76, so each moves the offset by 8, and
        /// 76 + 8 gives the row length of 84. The declared 2666 does not enter that sum.
        /// </summary>
        protected static RFCParameter CreateIntervalsImportUnicode4AndNew()
        {
            return RfcFactory.CreateParameter(IntervalsKey,
                                              RFCTYPE.ITAB,
                                              84, // RFCParameter.GetLength
                                              0,
                                              RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                              {
                                                   RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                                50,
                                                                                RFCTYPE.CHAR,
                                                                                0,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                                2,
                                                                                RFCTYPE.CHAR,
                                                                                50,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(NodeIdKey,
                                                                                16,
                                                                                RFCTYPE.NUM,
                                                                                52,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(LeafFromKey,
                                                                                2666,
                                                                                RFCTYPE.STRING,
                                                                                68,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(LeafToKey,
                                                                                2666,
                                                                                RFCTYPE.STRING,
                                                                                76,
                                                                                false,
                                                                                0)
                                              },
                                              84,
                                              IntervalsAbapStructureName4AndNew));
        }
        /// <summary>
        /// Interval table layout with fixed-width CHAR leaf bounds of 120. The first three columns
        /// end at offset 68 as in the other Unicode layouts. LEAFFROM starts at 68, LEAFTO at 68 +
        /// 120 = 188, and the row ends at 188 + 120 = 308, the length passed here.
        /// </summary>
        protected static RFCTable CreateIntervalsTableUnicode3()
        {
            return new RFCTable(IntervalsKey,
                                RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                {
                                    RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                 50,
                                                                 RFCTYPE.CHAR,
                                                                 0,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                 2,
                                                                 RFCTYPE.CHAR,
                                                                 50,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 52,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LeafFromKey,
                                                                 120,
                                                                 RFCTYPE.CHAR,
                                                                 68,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LeafToKey,
                                                                 120,
                                                                 RFCTYPE.CHAR,
                                                                 188,
                                                                 false,
                                                                 0)
                                },
                                308,
                                IntervalsAbapStructureName3));
        }

        /// <summary>
        /// Same columns as the Unicode "3" interval layout, but with 64-character leaf bounds.
        /// LEAFFROM starts at 68, LEAFTO at 68 + 64 = 132, and the row length is 132 + 64 = 196.
        /// Leaf values longer than 64 cannot fit these columns.
        /// </summary>
        protected static RFCTable CreateIntervalsTableUnicodeOldest()
        {
            return new RFCTable(IntervalsKey,
                                RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                {
                                    RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                 50,
                                                                 RFCTYPE.CHAR,
                                                                 0,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                 2,
                                                                 RFCTYPE.CHAR,
                                                                 50,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 52,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LeafFromKey,
                                                                 64,
                                                                 RFCTYPE.CHAR,
                                                                 68,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LeafToKey,
                                                                 64,
                                                                 RFCTYPE.CHAR,
                                                                 132,
                                                                 false,
                                                                 0)
                                },
                                196,
                                IntervalsAbapStructureNameOldest));
        }

        /// <summary>
        /// Non-Unicode form of the "3" interval layout. Each width and offset is half of its
        /// Unicode counterpart: HIEID 25, OBJVERS 1 and NODEID 8 end at 34. LEAFFROM starts at 34,
        /// LEAFTO at 34 + 60 = 94, and the row length is 94 + 60 = 154, half of 308.
        /// </summary>
        protected static RFCTable CreateIntervalsTableNonUnicode3()
        {
            return new RFCTable(IntervalsKey,
                                RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                {
                                    RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                 25,
                                                                 RFCTYPE.CHAR,
                                                                 0,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                 1,
                                                                 RFCTYPE.CHAR,
                                                                 25,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 26,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LeafFromKey,
                                                                 60,
                                                                 RFCTYPE.CHAR,
                                                                 34,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LeafToKey,
                                                                 60,
                                                                 RFCTYPE.CHAR,
                                                                 94,
                                                                 false,
                                                                 0)
                                },
                                154,
                                IntervalsAbapStructureName3));
        }

        /// <summary>
        /// Non-Unicode form of the "Oldest" interval layout. After the shared 34-unit prefix, the
        /// 32-wide leaf bounds start at 34 and 66, giving a row length of 98. That is half of the
        /// Unicode 196, and the structure name is the same as in the Unicode variant.
        /// </summary>
        protected static RFCTable CreateIntervalsTableNonUnicodeOldest()
        {
            return new RFCTable(IntervalsKey,
                                RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                {
                                    RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                 25,
                                                                 RFCTYPE.CHAR,
                                                                 0,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                 1,
                                                                 RFCTYPE.CHAR,
                                                                 25,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 26,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LeafFromKey,
                                                                 32,
                                                                 RFCTYPE.CHAR,
                                                                 34,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LeafToKey,
                                                                 32,
                                                                 RFCTYPE.CHAR,
                                                                 66,
                                                                 false,
                                                                 0)
                                },
                                98,
                                IntervalsAbapStructureNameOldest));
        }

        /// <summary>
        /// Node table layout built as an ITAB parameter, the only structure layout here with a
        /// TLEVEL column. Its offsets are contiguous: IOBJNM (60) ends at 128, the STRING NODENAME
        /// moves 8 to 136, and TLEVEL (4) ends at 140. LINK (2) ends at 142, then PARENTID, CHILDID
        /// and NEXTID of 16 each reach 190, the two dates reach 222, and INTERVL gives 224.
        /// CreateStructureRow never reads TLEVEL.
        /// </summary>
        protected static RFCParameter CreateHierarchyStructureImportUnicode4AndNew()
        {
            return RfcFactory.CreateParameter(HierarchyStructureKey,
                                              RFCTYPE.ITAB,
                                              224, // RFCParameter.GetLength
                                              0,
                                              RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                              {
                                                   RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                                50,
                                                                                RFCTYPE.CHAR,
                                                                                0,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                                2,
                                                                                RFCTYPE.CHAR,
                                                                                50,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(NodeIdKey,
                                                                                16,
                                                                                RFCTYPE.NUM,
                                                                                52,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(InfoObjectNameKey,
                                                                                60,
                                                                                RFCTYPE.CHAR,
                                                                                68,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(NodeNameKey,
                                                                                2666,
                                                                                RFCTYPE.STRING,
                                                                                128,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(LevelKey,
                                                                                4,
                                                                                RFCTYPE.NUM,
                                                                                136,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(LinkKey,
                                                                                2,
                                                                                RFCTYPE.CHAR,
                                                                                140,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(ParentIdKey,
                                                                                16,
                                                                                RFCTYPE.NUM,
                                                                                142,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(ChildIdKey,
                                                                                16,
                                                                                RFCTYPE.NUM,
                                                                                158,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(NextIdKey,
                                                                                16,
                                                                                RFCTYPE.NUM,
                                                                                174,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(DateFromKey,
                                                                                16,
                                                                                RFCTYPE.DATE, // Data type DATE
                                                                                190,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(DateToKey,
                                                                                16,
                                                                                RFCTYPE.DATE, // Data type DATE
                                                                                206,
                                                                                false,
                                                                                0),
                                                   RfcFactory.CreateTableColumn(IntervalKey,
                                                                                2,
                                                                                RFCTYPE.CHAR,
                                                                                222,
                                                                                false,
                                                                                0)
                                              },
                                              224,
                                              HierarchyStructureAbapStructureName4AndNew));
        }
        /// <summary>
        /// Unicode "3" node table with a fixed 120-character NODENAME starting at 128. The next
        /// column, LINK, starts at 252. From there the offsets step by each column's width: 254,
        /// 270, 286, 302 and 318 for the ids and dates, 334 for INTERVL, and a row length of 336.
        /// There is no TLEVEL column.
        /// </summary>
        protected static RFCTable CreateHierarchyStructureTableUnicode3()
        {
            return new RFCTable(HierarchyStructureKey,
                                RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                {
                                    RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                 50,
                                                                 RFCTYPE.CHAR,
                                                                 0,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                 2,
                                                                 RFCTYPE.CHAR,
                                                                 50,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 52,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(InfoObjectNameKey,
                                                                 60,
                                                                 RFCTYPE.CHAR,
                                                                 68,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeNameKey,
                                                                 120,
                                                                 RFCTYPE.CHAR, // DataType CHAR
                                                                 128,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LinkKey,
                                                                 2,
                                                                 RFCTYPE.CHAR,
                                                                 252,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ParentIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 254,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ChildIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 270,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NextIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 286,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(DateFromKey,
                                                                 16,
                                                                 RFCTYPE.DATE, // Data type DATE
                                                                 302,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(DateToKey,
                                                                 16,
                                                                 RFCTYPE.DATE, // Data type DATE
                                                                 318,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(IntervalKey,
                                                                 2,
                                                                 RFCTYPE.CHAR,
                                                                 334,
                                                                 false,
                                                                 0)
                                },
                                336,
                                HierarchyStructureAbapStructureName3));
        }

        /// <summary>
        /// Oldest Unicode node table with a 64-character NODENAME at 128 and LINK at 196. It
        /// differs from the "3" layout in one more way: DATETO (246) comes before DATEFROM (262).
        /// Fields are read by name, so the swap does not change CreateStructureRow, but these
        /// offsets must match the server's structure. INTERVL sits at 278 and the row length is
        /// 280.
        /// </summary>
        protected static RFCTable CreateHierarchyStructureTableUnicodeOldest()
        {
            return new RFCTable(HierarchyStructureKey,
                                RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                {
                                    RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                 50,
                                                                 RFCTYPE.CHAR,
                                                                 0,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                 2,
                                                                 RFCTYPE.CHAR,
                                                                 50,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 52,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(InfoObjectNameKey,
                                                                 60,
                                                                 RFCTYPE.CHAR,
                                                                 68,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeNameKey,
                                                                 64,
                                                                 RFCTYPE.CHAR,
                                                                 128,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LinkKey,
                                                                 2,
                                                                 RFCTYPE.CHAR,
                                                                 196,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ParentIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 198,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ChildIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 214,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NextIdKey,
                                                                 16,
                                                                 RFCTYPE.NUM,
                                                                 230,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(DateToKey,
                                                                 16,
                                                                 RFCTYPE.DATE, // Data type DATE
                                                                 246,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(DateFromKey,
                                                                 16,
                                                                 RFCTYPE.DATE, // Data type DATE
                                                                 262,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(IntervalKey,
                                                                 2,
                                                                 RFCTYPE.CHAR,
                                                                 278,
                                                                 false,
                                                                 0)
                                },
                                280,
                                HierarchyStructureAbapStructureNameOldest));
        }

        /// <summary>
        /// Non-Unicode "3" node table. Every offset is half of the Unicode "3" one: LINK 126 versus
        /// 252, PARENTID 127 versus 254, DATEFROM 151 versus 302, INTERVL 167 versus 334. The row
        /// length is 168 versus 336. The structure name is shared with the Unicode variant.
        /// </summary>
        protected static RFCTable CreateHierarchyStructureTableNonUnicode3()
        {
            return new RFCTable(HierarchyStructureKey,
                                RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                {
                                    RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                 25,
                                                                 RFCTYPE.CHAR,
                                                                 0,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                 1,
                                                                 RFCTYPE.CHAR,
                                                                 25,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 26,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(InfoObjectNameKey,
                                                                 30,
                                                                 RFCTYPE.CHAR,
                                                                 34,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeNameKey,
                                                                 60,
                                                                 RFCTYPE.CHAR,
                                                                 64,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LinkKey,
                                                                 1,
                                                                 RFCTYPE.CHAR,
                                                                 126,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ParentIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 127,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ChildIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 135,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NextIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 143,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(DateFromKey,
                                                                 8,
                                                                 RFCTYPE.DATE, // Data type DATE
                                                                 151,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(DateToKey,
                                                                 8,
                                                                 RFCTYPE.DATE, // Data type DATE
                                                                 159,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(IntervalKey,
                                                                 1,
                                                                 RFCTYPE.CHAR,
                                                                 167,
                                                                 false,
                                                                 0)
                                },
                                168,
                                HierarchyStructureAbapStructureName3));
        }

        /// <summary>
        /// Non-Unicode "Oldest" node table, keeping the DATETO-before-DATEFROM order of its Unicode
        /// form. Offsets are again halved: LINK 98, PARENTID 99, DATETO 123, DATEFROM 131, INTERVL
        /// 139, and a row length of 140 against the Unicode 280.
        /// </summary>
        protected static RFCTable CreateHierarchyStructureTableNonUnicodeOldest()
        {
            return new RFCTable(HierarchyStructureKey,
                                RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                {
                                    RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                 25,
                                                                 RFCTYPE.CHAR,
                                                                 0,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                 1,
                                                                 RFCTYPE.CHAR,
                                                                 25,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 26,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(InfoObjectNameKey,
                                                                 30,
                                                                 RFCTYPE.CHAR,
                                                                 34,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NodeNameKey,
                                                                 32,
                                                                 RFCTYPE.CHAR,
                                                                 64,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(LinkKey,
                                                                 1,
                                                                 RFCTYPE.CHAR,
                                                                 98,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ParentIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 99,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(ChildIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 107,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(NextIdKey,
                                                                 8,
                                                                 RFCTYPE.NUM,
                                                                 115,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(DateToKey,
                                                                 8,
                                                                 RFCTYPE.DATE, // Data type DATE
                                                                 123,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(DateFromKey,
                                                                 8,
                                                                 RFCTYPE.DATE, // Data type DATE
                                                                 131,
                                                                 false,
                                                                 0),
                                    RfcFactory.CreateTableColumn(IntervalKey,
                                                                 1,
                                                                 RFCTYPE.CHAR,
                                                                 139,
                                                                 false,
                                                                 0)
                                },
                                140,
                                HierarchyStructureAbapStructureNameOldest));
        }

        /// <summary>
        /// Single-character flag export whose Unicode width is 2. The constructor fills it with
        /// "X".
        /// </summary>
        protected static RFCParameter CreateNodeNameTableExportUnicode()
        {
            return RfcFactory.CreateParameter(NodeNameTableExport,
                                              RFCTYPE.CHAR,
                                              2 /* RFCParameter.GetLength */, 0, null);
        }

        /// <summary>
        /// Non-Unicode width of the same flag, 1. Everything else matches the Unicode builder.
        /// </summary>
        protected static RFCParameter CreateNodeNameTableExportNonUnicode()
        {
            return RfcFactory.CreateParameter(NodeNameTableExport,
                                              RFCTYPE.CHAR,
                                              1 /* RFCParameter.GetLength */, 0, null);
        }

        /// <summary>
        /// Hierarchy key structure of HIEID (50) at 0 and OBJVERS (2) at 50, so its length is 50 +
        /// 2 = 52. The HierarchyId setter and the constructor write these two fields.
        /// </summary>
        protected static RFCParameter CreateHierarchyKeyExportUnicode()
        {
            return RfcFactory.CreateParameter(HierarchyKeyExport,
                                              RFCTYPE.STRUCTURE,
                                              52,
                                              0,
                                              RfcFactory.CreateTableColumnCollection(new RFCTableColumn[]
                                              {
                                                  RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                               50,
                                                                               RFCTYPE.CHAR, // Data type CHAR
                                                                               0,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                               2,
                                                                               RFCTYPE.CHAR,
                                                                               50,
                                                                               false,
                                                                               0),
                                              },
                                              52,
                                              HierarchyKeyAbapStructureName));
        }

        /// <summary>
        /// Non-Unicode key structure, 25 + 1 = 26 long. A HierarchyId longer than the HIEID width
        /// cannot be carried in full by this layout.
        /// </summary>
        protected static RFCParameter CreateHierarchyKeyExportNonUnicode()
        {
            return RfcFactory.CreateParameter(HierarchyKeyExport,
                                              RFCTYPE.STRUCTURE,
                                              26,
                                              0,
                                              RfcFactory.CreateTableColumnCollection(new RFCTableColumn[] {
                                                  RfcFactory.CreateTableColumn(HierarchyIdKey,
                                                                               25,
                                                                               RFCTYPE.CHAR, // Data type CHAR
                                                                               0,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                               1,
                                                                               RFCTYPE.CHAR,
                                                                               25,
                                                                               false,
                                                                               0),
                                              },
                                              26,
                                              HierarchyKeyAbapStructureName));
        }

        /// <summary>
        /// Selection structure with contiguous fields: OBJVERS 2 at 0, HIENM 60 at 2, VERSION 6 at
        /// 62, DATETO 16 at 68 and IOBJNM 60 at 84, giving 84 + 60 = 144. Only DATETO is written by
        /// this class, through the DateTo setter.
        /// </summary>
        protected static RFCParameter CreateHierarchySelectionExportUnicode()
        {
            return RfcFactory.CreateParameter(HierarchySelectionExport,
                                              RFCTYPE.STRUCTURE,
                                              144,
                                              0,
                                              RfcFactory.CreateTableColumnCollection(new RFCTableColumn[] {
                                                  RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                               2,
                                                                               RFCTYPE.CHAR,
                                                                               0,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(HierarchyNameKey,
                                                                               60,
                                                                               RFCTYPE.CHAR, // Data type CHAR
                                                                               2,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(VersionKey,
                                                                               6,
                                                                               RFCTYPE.CHAR, // Data type CHAR
                                                                               62,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(DateToKey,
                                                                               16,
                                                                               RFCTYPE.DATE, // Data type DATE
                                                                               68,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(InfoObjectNameKey,
                                                                               60,
                                                                               RFCTYPE.CHAR, // Data type CHAR
                                                                               84,
                                                                               false,
                                                                               0)
                                              },
                                              144,
                                              HierarchySelectionExportAbapStructureName));
        }

        /// <summary>
        /// Non-Unicode selection structure, with each offset half of the Unicode one: 0, 1, 31, 34
        /// and 42. The total length is 72.
        /// </summary>
        protected static RFCParameter CreateHierarchySelectionExportNonUnicode()
        {
            return RfcFactory.CreateParameter(HierarchySelectionExport,
                                              RFCTYPE.STRUCTURE,
                                              72,
                                              0,
                                              RfcFactory.CreateTableColumnCollection(new RFCTableColumn[] {
                                                  RfcFactory.CreateTableColumn(ObjectVersionKey,
                                                                               1,
                                                                               RFCTYPE.CHAR,
                                                                               0,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(HierarchyNameKey,
                                                                               30,
                                                                               RFCTYPE.CHAR, // Data type CHAR
                                                                               1,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(VersionKey,
                                                                               3,
                                                                               RFCTYPE.CHAR, // Data type CHAR
                                                                               31,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(DateToKey,
                                                                               8,
                                                                               RFCTYPE.DATE, // Data type DATE
                                                                               34,
                                                                               false,
                                                                               0),
                                                  RfcFactory.CreateTableColumn(InfoObjectNameKey,
                                                                               30,
                                                                               RFCTYPE.CHAR, // Data type CHAR
                                                                               42,
                                                                               false,
                                                                               0)
                                              },
                                              72,
                                              HierarchySelectionExportAbapStructureName));
        }

        /// <summary>
        /// Builds a predicate for Enumerable.Any that tests each available name against one
        /// candidate. The comparison is ordinal, so a name that differs only in letter case does
        /// not match.
        /// </summary>
        private static Func<string, bool> HasName(string possibleName)
        {
            return (string name) => name.Equals(possibleName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Iterator behind StructureRows. The body, starting with the execution check, only runs
        /// once enumeration begins.
        /// </summary>
        private IEnumerable<HierarchyStructureRow> CreateStructureRows()
        {
            // Runs at the first MoveNext, which for StructureRows is during the List construction
            // inside the getter.
            EnsureHasBeenExecuted();

            RFCTable tableStructures = GetHierarchyStructure();
            // The whole interval table is read into a dictionary before the first node row is
            // produced. Two interval rows with the same NODEID make ToDictionary throw
            // ArgumentException, and then no row is produced at all. An empty interval table gives
            // an empty dictionary, which switches off interval handling for every node.
            Dictionary<uint, HierarchyIntervalRow> intervals = GetHierarchyIntervalTable()
                                                                  .Rows
                                                                  .Select(IntervalRowToRecord)
                                                                  .ToDictionary(x => x.NodeId, x => x);

            // Rows are yielded in the table's own order without sorting. Each conversion also
            // updates largestNodeId as it goes.
            foreach (RFCStructure structureRow in tableStructures.Rows)
            {
                yield return CreateStructureRow(structureRow, intervals);
            }
        }

        /// <summary>
        /// Converts one node row by reading its fields by name. It attaches the matching interval
        /// bounds only when the node is flagged and an interval exists for it, and raises
        /// largestNodeId as a side effect.
        /// </summary>
        private HierarchyStructureRow CreateStructureRow(RFCStructure structureRow,
                                                         IReadOnlyDictionary<uint, HierarchyIntervalRow> intervals)
        {
            // Parsed through AsUint, so a value that cannot be parsed or does not fit in a uint
            // throws. That aborts the whole StructureRows build.
            uint nodeId = AsUint(structureRow, NodeIdKey);

            // Update largestNodeId
            if (nodeId > largestNodeId)
            {
                // Only ever raised, never lowered. With node ids 4, 9 and 2 in that order, the
                // field goes 4, then 9, and stays 9.
                largestNodeId = nodeId;
            }

            // A node counts as having intervals only when its INTERVL field is "X" and the
            // interval table returned at least one row. A flagged node in a call that returned no
            // intervals therefore gets false here.
            bool hasIntervals = intervals.Count > 0 && AsString(structureRow, IntervalKey) == True;

            // Argument order follows the HierarchyStructureRow constructor. The sixth and tenth
            // arguments are always string.Empty and 0u, and IsLink is set afterwards from LINK.
            // For example, a flagged node 5 with interval row (5, "1000", "1999") gets "1000" and
            // "1999" as its last two values. A flagged node with no matching interval row gets two
            // empty strings while hasIntervals stays true.
            var row = new HierarchyStructureRow(
                nodeId,
                AsUint(structureRow, ParentIdKey),
                AsUint(structureRow, ChildIdKey),
                AsUint(structureRow, NextIdKey),
                AsString(structureRow, NodeNameKey),
                string.Empty,
                AsString(structureRow, InfoObjectNameKey),
                AsString(structureRow, DateFromKey),
                AsString(structureRow, DateToKey),
                0u,
                hasIntervals,
                hasIntervals && intervals.ContainsKey(nodeId) ? intervals[nodeId].From : string.Empty,
                hasIntervals && intervals.ContainsKey(nodeId) ? intervals[nodeId].To : string.Empty
            )
            {
                IsLink = AsString(structureRow, LinkKey) == True,
            };
            // Returned as soon as it is built. No check is made here that the parent, child or
            // next ids refer to rows that exist.
            return row;
        }

        /// <summary>
        /// Maps one interval row to its node id and leaf bounds. Numeric parsing follows the same
        /// rules as for node rows, and the bounds are kept as the raw strings the field holds.
        /// </summary>
        private static HierarchyIntervalRow IntervalRowToRecord(RFCStructure row)
        {
            return new HierarchyIntervalRow(AsUint(row, NodeIdKey),
                                            AsString(row, LeafFromKey),
                                            AsString(row, LeafToKey));
        }

        /// <summary>
        /// Plain cast of the field value, so the code relies on every field read this way,
        /// including the DATE columns, holding a string. A field value of another type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        private static string AsString(RFCStructure structure, string key)
        {
          return (string)structure[key];
        }

        /// <summary>
        /// Parses the field's string with AbapString.ParseUnsignedInteger. The checked cast makes a
        /// value outside the uint range throw OverflowException instead of wrapping to a small id
        /// that could collide with real node ids.
        /// </summary>
        private static uint AsUint(RFCStructure structure, string key)
        {
          return checked((uint)AbapString.ParseUnsignedInteger(AsString(structure, key)));
        }
    }
}
