/*
 * Describes one column of an SAP table for extraction. A field is built from a DDIC DFIES row,
 * from JSON, or updated from a read-result field row. It is then turned into an RFC table column
 * that reads the data and into a result column that describes the output. Optional settings sit in
 * nullable backing fields whose setters store null for the default value, while the getters supply
 * or derive that default. The aggregate function and the conversion-routine flag together decide
 * the RFC type, the byte length and the result column type. The legacy and current variants differ
 * only for Max, Min and Sum.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;
using Wellano.Json;

namespace Wellano.Extractors.Table
{
    public sealed class TableField : AbapColumn, IReferencedField
    {
        // Optional fields (represented by Nullable<T>) introduce type safety.
        // They determine the derived default values lazily depending
        // on other column properties.  As a beneficial side effect,
        // this reduces the JSON table size, since only non-default values
        // are serialized.
        private string checkTable;
        /// <summary>
        /// Holds only true or null, because the setter maps false to null; a null copied or merged
        /// in reads as false.
        /// </summary>
        private bool? conversionRoutineEnabled;
        /// <summary>
        /// Null means the formatted length is derived from type, length and decimals, as
        /// FormattedLength shows.
        /// </summary>
        private int? formattedLength;
        /// <summary>
        /// IndexDirection.None is kept as null.
        /// </summary>
        private IndexDirection? indexDirection;

        // documentation is in the IReferencedField interface property declaration
        private string referenceTableName;

        // documentation is in the IReferencedField interface property declaration
        private string referenceFieldName;

        /// <summary>
        /// Holds only true or null, like conversionRoutineEnabled.
        /// </summary>
        private bool? isCurrency;
        /// <summary>
        /// Null stands for AggregateFunction.None, so ShouldConvertCurrency can test this field
        /// against null.
        /// </summary>
        private AggregateFunction? aggregateFunction;

        /// <summary>
        /// Owning table; its Name is passed to every result column this field creates, so the
        /// constructors reject null.
        /// </summary>
        public Table Table { [return: NotNull] get; set; }

        public string CheckTable
        {
            get => checkTable;
            // An empty check table is stored as null, so it counts as unset.
            set => checkTable = string.IsNullOrEmpty(value) ? null : value;
        }

        public string ReferenceTableName
        {
            get => referenceTableName;
            set => referenceTableName = string.IsNullOrEmpty(value) ? null : value;
        }

        public string ReferenceFieldName
        {
            get => referenceFieldName;
            set => referenceFieldName = string.IsNullOrEmpty(value) ? null : value;
        }

        public bool IsCurrency
        {
            get => isCurrency.GetValueOrDefault();
            set => isCurrency = value ? (bool?)true : null;
        }

        /// <summary>
        /// True only for a currency field read in its raw form: a field with a conversion routine
        /// or an aggregate function is left unconverted.
        /// </summary>
        public bool ShouldConvertCurrency =>
            IsCurrency && !ConversionRoutineEnabled && aggregateFunction == null;

        public IndexDirection IndexDirection
        {
            get => indexDirection.GetValueOrDefault();
            set => indexDirection = value != IndexDirection.None ? value : (IndexDirection?)null;
        }

        public bool ConversionRoutineEnabled
        {
            get => conversionRoutineEnabled.GetValueOrDefault();
            set => conversionRoutineEnabled = value ? (bool?)true : null;
        }

        public int FormattedLength
        {
            get
            {
                // An explicit value wins. Otherwise the length is recomputed from the current
                // AbapType, Length and DecimalCount on every read, so a later change to those also
                // changes this result.
                return formattedLength ?? ToFormattedLength(AbapType, Length, DecimalCount);
            }
            private set
            {
                // Zero and the derived value are both stored as null. The comparison uses
                // AbapType, Length and DecimalCount as they are at this moment, so a
                // formattedLength that ReadJsonProperty reads before those base properties is
                // compared against their earlier values.
                formattedLength = value != 0 && value != ToFormattedLength(AbapType, Length, DecimalCount) ?
                    value : (int?)null;
            }
        }

        public AggregateFunction AggregateFunction
        {
            get => aggregateFunction.GetValueOrDefault();
            set => aggregateFunction = value != AggregateFunction.None ? value : (AggregateFunction?)null;
        }

        /// <summary>
        /// Is it a client field?
        /// </summary>
        public bool IsClientField { get; private set; }

        /// <summary>
        /// The conversion routine ABAP name for 1:1 translation, e.g. UCUN03 from SAP to the
        /// user facing value, and UCUN01 from the user facing format to the one used by SAP.
        /// </summary>
        public string ConversionRoutine { get; private set; }

        /// <summary>
        /// Used when the rest of the column is filled in later, through JSON or UpdateFromRfcDbFld.
        /// </summary>
        internal TableField(Table table) : base()
        {
            Table = table ?? throw new ArgumentNullException(nameof(table));
        }

        /// <summary>
        ///     Creates a field of the specified table with the specified name.
        /// </summary>
        /// <param name="table">
        ///     The table.
        /// </param>
        /// <param name="name">
        ///     The name.
        /// </param>
        /// <exception cref="ArgumentNullException"></exception>
        public TableField(Table table, string name) : this(table)
        {
            Name = name;
        }

        public TableField(
            Table table,
            string name,
            string description,
            ERPConnect.AbapType abapType,
            int length,
            int decimalCount,
            bool isPrimaryKey,
            int formattedLength,
            string conversionRoutine
        )
            : base(name, description, abapType, length, decimalCount, isPrimaryKey)
        {
            Table = table ?? throw new ArgumentNullException(nameof(table));
            // Goes through the private setter, so a value of zero or one equal to the derived
            // length is not stored.
            FormattedLength = formattedLength;
            ConversionRoutine = conversionRoutine;
        }

        public TableField(
            Table table,
            string name,
            string description,
            ERPConnect.AbapType abapType,
            int length,
            int decimalCount,
            bool isPrimaryKey,
            int formattedLength
        )
            : base(name, description, abapType, length, decimalCount, isPrimaryKey)
        {
            Table = table ?? throw new ArgumentNullException(nameof(table));
            FormattedLength = formattedLength;
        }

        /// <summary>
        /// Copies the nullable backing fields directly, so unset values stay null and do not become
        /// explicit defaults; the Table reference is shared with the template.
        /// </summary>
        private TableField(TableField template) : base(template)
        {
            Table = template.Table;
            formattedLength = template.formattedLength;
            aggregateFunction = template.aggregateFunction;
            ConversionRoutineEnabled = template.ConversionRoutineEnabled;
            indexDirection = template.indexDirection;
            CheckTable = template.CheckTable;
            ConversionRoutine = template.ConversionRoutine;
            referenceTableName = template.referenceTableName;
            referenceFieldName = template.referenceFieldName;
            isCurrency = template.isCurrency;
            IsClientField = template.IsClientField;
        }

        /// <summary>
        /// Merge the specified field into this one.
        /// </summary>
        /// <param name="field">The field that gets merged into this one.</param>
        public void Merge(TableField field)
        {
            // A null field leaves this one unchanged.
            if (field == null)
            {
                return;
            }

            base.Merge(field);
            // The optional values of the other field replace these even when they are null, so a
            // setting the other field lacks is cleared here. CheckTable and IsClientField are not
            // taken over.
            formattedLength = field.formattedLength;
            aggregateFunction = field.aggregateFunction;
            indexDirection = field.indexDirection;
            referenceFieldName = field.referenceFieldName;
            referenceTableName = field.referenceTableName;
            isCurrency = field.isCurrency;
            // The one setting that is combined: it stays enabled if either field has it enabled.
            ConversionRoutineEnabled = field.ConversionRoutineEnabled || ConversionRoutineEnabled;
            ConversionRoutine = field.ConversionRoutine;
        }

        /// <summary>
        /// Deep copy through the private copy constructor; the owning Table is not copied.
        /// </summary>
        public override object ObjectCopyDeep() => new TableField(this);

        public string CreateGuiReferenceHint()
        {
            return $@"Reference field: '{ReferenceFieldName}', Reference table: '{ReferenceTableName}'";
        }

        private static string DetermineColumnDescription(ERPConnect.RFCStructure columnRow)
        {
            // Tried in the listed order; the first non-empty text is returned, and null if every
            // one is empty.
            string[] columnDescriptionFieldNames = { "FIELDTEXT", "SCRTEXT_L", "SCRTEXT_M", "SCRTEXT_S", "REPTEXT" };

            for (int i = 0, ic = columnDescriptionFieldNames.Length; i != ic; ++i)
            {
                string columnDescriptionFieldName = columnDescriptionFieldNames[i];
                string result = (string)columnRow[columnDescriptionFieldName];

                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a field from one DFIES row of the data dictionary. It returns null when the row
        /// has no output length and its type is not NUMC, CHAR or DEC, so callers must handle null.
        /// </summary>
        internal static TableField NewFromDfies(Table table, ERPConnect.RFCStructure dfies, bool isUnicode)
        {
            string dataElement = (string)dfies["ROLLNAME"];
            string ddicType = (string)dfies["DATATYPE"];
            // Both arguments go by ref, so dataElement and ddicType may hold adjusted values
            // afterwards.
            var abapType = AbapColumn.FromDataElementAndDdicType(ref dataElement, ref ddicType);
            int formattedLength = (int)ERPConnect.AbapString.ParseUnsignedInteger((string)dfies["OUTPUTLEN"]);
            int length;

            // Without an output length only NUMC, CHAR and DEC can still be sized from LENG.
            if (formattedLength == 0)
            {
                switch (abapType)
                {
                    case ERPConnect.AbapType.NUMC:
                    case ERPConnect.AbapType.CHAR:
                    case ERPConnect.AbapType.DEC:
                        length = (int)ERPConnect.AbapString.ParseUnsignedInteger((string)dfies["LENG"]);
                        break;

                    default:
                        return null;
                }
            }
            else if (abapType == ERPConnect.AbapType.I2 || abapType == ERPConnect.AbapType.INT1)
            {
                // I2 and INT1 take their length from LENG directly rather than deriving it from
                // the internal byte length.
                length = (int)ERPConnect.AbapString.ParseUnsignedInteger((string)dfies["LENG"]);
            }
            else
            {
                // Other types derive the length from the internal byte length INTLEN, and that
                // conversion depends on whether the system is Unicode.
                int byteLength = (int)ERPConnect.AbapString.ParseUnsignedInteger((string)dfies["INTLEN"]);
                length = AbapColumn.FromByteLength(abapType, byteLength, isUnicode);
            }

            return new TableField(
                table,
                name: (string)dfies["FIELDNAME"],
                description: DetermineColumnDescription(dfies),
                abapType: abapType,
                length: length,
                decimalCount: (int)ERPConnect.AbapString.ParseUnsignedInteger((string)dfies["DECIMALS"]),
                isPrimaryKey: ERPConnect.AbapString.ParseBoolean((string)dfies["KEYFLAG"]),
                formattedLength: formattedLength,
                conversionRoutine: (string)dfies["CONVEXIT"]
            )
            {
                // IsClientField and IsCurrency test the raw DATATYPE of the row, not the ddicType
                // local that FromDataElementAndDdicType may have changed. The empty-to-null
                // setters drop empty check and reference names.
                CheckTable = dfies["CHECKTABLE"].ToString(),
                IsClientField = "CLNT".Equals((string)dfies["DATATYPE"]),
                ReferenceTableName = (string)dfies["REFTABLE"],
                ReferenceFieldName = (string)dfies["REFFIELD"],
                IsCurrency = "CURR".Equals((string)dfies["DATATYPE"])
            };
        }

        /// <summary>
        /// Overwrites name, description, type and length from a field row. AbapType is set first
        /// because the length conversion depends on it. A LENGTH outside the int range throws
        /// OverflowException from the checked cast.
        /// </summary>
        internal void UpdateFromRfcDbFld(ERPConnect.RFCStructure rfcDbFld)
        {
            Name = (string)rfcDbFld["FIELDNAME"];
            Description = (string)rfcDbFld["FIELDTEXT"];
            AbapType = AbapColumn.FromAbapTypeId((string)rfcDbFld["TYPE"]);
            Length = AbapColumn.FromDdicLength(
                AbapType,
                checked((int)ERPConnect.AbapString.ParseSignedInteger((string)rfcDbFld["LENGTH"]))
            );
        }

        internal ERPConnect.RFCTableColumn ToRfcTableColumn(int columnIndex, bool isUnicode)
        {
            // Columns are named by position: index 7 gives C0007. The format only pads to at least
            // four digits, so index 12345 gives C12345.
            string fieldName = "C" + columnIndex.ToString("0000",
                CultureInfo.InvariantCulture);
            ERPConnect.RFCTYPE rfcType;
            int byteLength;

            // Count is read as a 4-byte integer and Mean as an 8-byte float, whatever the field
            // type.
            switch (AggregateFunction)
            {
                case AggregateFunction.Count:
                    rfcType = ERPConnect.RFCTYPE.INT;
                    byteLength = 4;
                    break;

                case AggregateFunction.Mean:
                    rfcType = ERPConnect.RFCTYPE.FLOAT;
                    byteLength = 8;
                    break;

                // Max, Min and Sum keep the field's own RFC type and byte length. A type without
                // an RFC mapping throws AbapToRfcTypeConversionException.
                case AggregateFunction.Max:
                case AggregateFunction.Min:
                case AggregateFunction.Sum:
                {
                    var maybeRfcType = AbapColumn.ToRfcType(AbapType);

                    rfcType = maybeRfcType ??
                        throw new AbapToRfcTypeConversionException(AbapType);
                    byteLength = AbapColumn.ToByteLength(AbapType, Length, isUnicode);
                    break;
                }

                default:
                {
                    // With a conversion routine the value arrives in its output form, so it is
                    // read as CHAR of FormattedLength; otherwise the native type and Length are
                    // used. The exception names the field's AbapType even when CHAR was the type
                    // tried.
                    var abapType = ConversionRoutineEnabled ? ERPConnect.AbapType.CHAR : AbapType;
                    var length = ConversionRoutineEnabled ? FormattedLength : Length;
                    var maybeRfcType = AbapColumn.ToRfcType(abapType);

                    rfcType = maybeRfcType ??
                        throw new AbapToRfcTypeConversionException(AbapType);
                    byteLength = AbapColumn.ToByteLength(abapType, length, isUnicode);
                    break;
                }
            }

            return new ERPConnect.RFCTableColumn(
                fieldName,
                byteLength,
                DecimalCount,
                (ERPConnect.RFCTYPE)rfcType
            );
        }

        /// <summary>
        /// Same as ToRfcTableColumn except that Max, Min and Sum are also read as 8-byte floats.
        /// </summary>
        internal ERPConnect.RFCTableColumn ToRfcTableColumnLegacy(int columnIndex, bool isUnicode)
        {
            string fieldName = "C" + columnIndex.ToString("0000",
                CultureInfo.InvariantCulture);
            ERPConnect.RFCTYPE rfcType;
            int byteLength;

            switch (AggregateFunction)
            {
                case AggregateFunction.Max:
                case AggregateFunction.Min:
                case AggregateFunction.Mean:
                case AggregateFunction.Sum:
                    // Leads to an unhandled exception in ERPConnect when using the RFCTYPE.BCD
                    // together with an ECC 6.0 SAP system (tested with Min so far).  The reason
                    // is probably that there are BCDs of length 8 that are not understood by the
                    // ERPConnect Version 8.5.061, and to which RFCTYPE.BCD are converted when
                    // using a ByteLength greater than 16 (which is the ECC 6.0 length).  For this
                    // reason the rfcType is changed to RFCTYPE.FLOAT for Max, Min, Mean, and Sum,
                    // which cannot address this problem for ABAP / CDS data objects having a data
                    // length greater than 16.
                    rfcType = ERPConnect.RFCTYPE.FLOAT;
                    byteLength = 8;
                    break;

                case AggregateFunction.Count:
                    rfcType = ERPConnect.RFCTYPE.INT;
                    byteLength = 4;
                    break;

                default:
                {
                    var abapType = ConversionRoutineEnabled ? ERPConnect.AbapType.CHAR : AbapType;
                    var length = ConversionRoutineEnabled ? FormattedLength : Length;
                    var maybeRfcType = AbapColumn.ToRfcType(abapType);

                    rfcType = maybeRfcType ??
                        throw new AbapToRfcTypeConversionException(AbapType);
                    byteLength = AbapColumn.ToByteLength(abapType, length, isUnicode);
                    break;
                }
            }

            return new ERPConnect.RFCTableColumn(
                fieldName,
                byteLength,
                DecimalCount,
                (ERPConnect.RFCTYPE)rfcType
            );
        }

        /// <summary>
        /// Result metadata matching ToRfcTableColumnLegacy: Max, Min and Sum are described as
        /// double columns, like the FLOAT columns that method declares.
        /// </summary>
        private ResultColumn CreateLegacyResultColumn(
            ColumnNameConverter columnNameConverter,
            bool adjustCurrencyDecimals
        )
        {
            // A conversion routine takes precedence over any aggregate function. The column
            // becomes a string sized by FormattedLength, like the CHAR column read for it.
            if (ConversionRoutineEnabled)
            {
                return ResultColumn.NewStringLengthMax(
                    columnNameConverter,
                    Name,
                    Description,
                    Table.Name,
                    FormattedLength,
                    IsPrimaryKey
                );
            }

            switch (AggregateFunction)
            {
                case AggregateFunction.None: // default case should not be specified

                    // Currency adjustment applies only when the caller asks for it and
                    // ShouldConvertCurrency holds.
                    if (adjustCurrencyDecimals && ShouldConvertCurrency)
                    {
                        return ResultColumn.NewCurrencyAdjustedDecimals(
                            columnNameConverter,
                            Name,
                            Description,
                            Table.Name,
                            Length,
                            IsPrimaryKey
                        );
                    }
                    else
                    {
                        return ResultColumn.New(columnNameConverter, this, Table.Name);
                    }

                case AggregateFunction.Count:
                    return ResultColumn.NewInt(columnNameConverter, Name, Description,
                        Table.Name, "Count");
                case AggregateFunction.Mean:
                    return ResultColumn.NewDouble(columnNameConverter, Name, Description,
                        Table.Name, "Mean");
                case AggregateFunction.Max:
                    return ResultColumn.NewDouble(columnNameConverter, Name, Description,
                        Table.Name, "Max");
                case AggregateFunction.Min:
                    return ResultColumn.NewDouble(columnNameConverter, Name, Description,
                        Table.Name, "Min");
                case AggregateFunction.Sum:
                    return ResultColumn.NewDouble(columnNameConverter, Name, Description,
                        Table.Name, "Sum");
            }

            // Reached only for a value outside the cases above, such as an undefined number cast
            // to AggregateFunction.
            throw new InvalidOperationException(
                FormattableString.Invariant($"Aggregate function {AggregateFunction} not supported")
            );
        }

        /// <summary>
        /// Result metadata matching ToRfcTableColumn. Max, Min and Sum are built like a plain field
        /// column and then passed through With with the aggregate name, so they keep the field's
        /// own type, as the native RFC column does.
        /// </summary>
        private ResultColumn CreateResultColumn(
            ColumnNameConverter columnNameConverter,
            bool adjustCurrencyDecimals
        )
        {
            if (ConversionRoutineEnabled)
            {
                return ResultColumn.NewStringLengthMax(
                    columnNameConverter,
                    Name,
                    Description,
                    Table.Name,
                    FormattedLength,
                    IsPrimaryKey
                );
            }

            switch (AggregateFunction)
            {
                case AggregateFunction.None: // default case should not be specified

                    if (adjustCurrencyDecimals && ShouldConvertCurrency)
                    {
                        return ResultColumn.NewCurrencyAdjustedDecimals(
                            columnNameConverter,
                            Name,
                            Description,
                            Table.Name,
                            Length,
                            IsPrimaryKey
                        );
                    }
                    else
                    {
                        return ResultColumn.New(columnNameConverter, this, Table.Name);
                    }

                case AggregateFunction.Count:
                    return ResultColumn.NewInt(columnNameConverter, Name, Description,
                        Table.Name, "Count");
                case AggregateFunction.Mean:
                    return ResultColumn.NewDouble(columnNameConverter, Name, Description,
                        Table.Name, "Mean");
                case AggregateFunction.Max:
                    return ResultColumn.New(
                        columnNameConverter,
                        this,
                        Table.Name
                    ).With("Max");
                case AggregateFunction.Min:
                    return ResultColumn.New(
                        columnNameConverter,
                        this,
                        Table.Name
                    ).With("Min");
                case AggregateFunction.Sum:
                    return ResultColumn.New(
                        columnNameConverter,
                        this,
                        Table.Name
                    ).With("Sum");
            }

            throw new InvalidOperationException(
                FormattableString.Invariant($"Aggregate function {AggregateFunction} not supported")
            );
        }

        public ResultColumn NewResultColumn(
            ColumnNameConverter columnNameConverter,
            bool currencyConversionEnabled,
            bool useLegacyAggregateMetadata
        )
        {
            ResultColumn result;

            // Selects the metadata that corresponds to ToRfcTableColumnLegacy or to
            // ToRfcTableColumn; the two differ in the type given to Max, Min and Sum.
            if (useLegacyAggregateMetadata)
            {
                result = CreateLegacyResultColumn(columnNameConverter, currencyConversionEnabled);
            }
            else
            {
                result = CreateResultColumn(columnNameConverter, currencyConversionEnabled);
            }

            // A reference is attached only when a reference field is set. The field name passes
            // through the same column name converter, with empty strings in the other text slots,
            // while the table name is stored as is.
            if (!string.IsNullOrEmpty(referenceFieldName))
            {
                result.ReferenceTable = referenceTableName;
                result.ReferenceField = columnNameConverter.Convert(referenceFieldName,
                    string.Empty,
                    referenceTableName,
                    string.Empty
                );
            }

            return result;
        }

        /// <summary>
        /// Uses the current, non-legacy aggregate metadata.
        /// </summary>
        public ResultColumn NewResultColumn(
            ColumnNameConverter columnNameConverter,
            bool currencyConversionEnabled
        ) => NewResultColumn(columnNameConverter, currencyConversionEnabled, false);

        /// <summary>
        /// Most keys go through the normalizing setters, so a default value read from JSON ends up
        /// null again.
        /// </summary>
        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "conversionRoutineEnabled":
                    ConversionRoutineEnabled = reader.ReadBoolean();
                    break;
                case "formattedLength":
                    FormattedLength = reader.ReadInt32();
                    break;
                case "checkTable":
                    CheckTable = reader.ReadString();
                    break;
                case "aggregateFunction":
                    AggregateFunction = reader.ReadEnum<AggregateFunction>();
                    break;
                // The JSON keys indexed and conversionExit map to IndexDirection and
                // ConversionRoutine.
                case "indexed":
                    IndexDirection = reader.ReadEnum<IndexDirection>();
                    break;
                case "conversionExit":
                    ConversionRoutine = reader.ReadString();
                    break;
                case "referenceTable":
                    ReferenceTableName = reader.ReadString();
                    break;
                case "referenceField":
                    // Assigned to the backing field directly, so an empty string is kept rather
                    // than turned into null; NewResultColumn treats both alike through
                    // IsNullOrEmpty.
                    referenceFieldName = reader.ReadString();
                    break;
                case "isCurrency":
                    IsCurrency = reader.ReadBoolean();
                    break;
                case "isClientField":
                    IsClientField = reader.ReadBoolean();
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        /// <summary>
        /// Writes the nullable backing fields rather than the properties, so unset values stay null
        /// instead of their derived defaults. The keys must stay in step with ReadJsonProperty.
        /// </summary>
        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("conversionRoutineEnabled", conversionRoutineEnabled);
            writer.Write("formattedLength", formattedLength);
            writer.Write("checkTable", checkTable);
            writer.Write("aggregateFunction", aggregateFunction);
            writer.Write("indexed", indexDirection);
            writer.Write("conversionExit", ConversionRoutine);
            writer.Write("referenceTable", referenceTableName);
            writer.Write("referenceField", referenceFieldName);
            writer.Write("isCurrency", isCurrency);
            writer.Write("isClientField", IsClientField);
        }
    }
}
