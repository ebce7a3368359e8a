/*
 * Describes one output column: technical name, description, target ResultType, length, decimals
 * and key flags, with the visible name computed on demand by a ColumnNameConverter. The static New
 * factories turn an AbapType into a ResultType, set length and decimals for each type, then call
 * the full constructor. The With methods return altered copies through the copy constructor
 * instead of changing this instance. WriteJsonFields emits the converted name plus size, type and
 * primary-key fields.
 */
using System;
using ERPConnect;
using Wellano.Extractors.Conversion;
using Wellano.Json;

namespace Wellano.Extractors.Common
{
    public sealed class ResultColumn : JsonSerializableObject
    {
        /// <summary>
        /// Set once in a constructor; Name is always derived from it and the other name parts
        /// rather than stored.
        /// </summary>
        private readonly string technicalName;
        private readonly string namePrefix;
        /// <summary>
        /// FunctionName and the ColumnNameConverter property are the inputs to Name that can change
        /// after construction, so Name can change with them.
        /// </summary>
        private string functionName;

        /// <summary>
        /// Lets a caller render the name with a converter other than the column's own; the parts
        /// are passed as technical name, description, prefix, then function name.
        /// </summary>
        public string GetName(in ColumnNameConverter converter)
        {
            return converter.Convert(TechnicalName, Description, namePrefix, functionName);
        }

        /// <summary>
        /// Recomputed on every read from the current ColumnNameConverter, so changing that property
        /// or FunctionName changes the name that mappings and JSON see.
        /// </summary>
        public string Name
        {
            get
            {
                var converter = this.ColumnNameConverter;
                return this.GetName(in converter);
            }
        }

        public string TechnicalName
        {
            get
            {
                return this.technicalName;
            }
        }
        public string Description { get; }

        public ResultType ResultType { get; set; }

        /// <summary>
        /// Private setter, so only constructors and the object initializer in With(newType,
        /// newLength) can change the length.
        /// </summary>
        public int Length { get; private set; }

        public int DecimalsCount { get; }

        public bool IsSurrogateKey { get; set; }
        public bool IsPrimaryKey { get; set; }
        public ColumnNameConverter ColumnNameConverter { get; set; }

        public string FunctionName{ 
            get{ return functionName; }
            set { functionName = value; }
        }
        
        /// <summary>
        /// Both reference fields default to empty rather than null and are copied by the copy
        /// constructor.
        /// </summary>
        public string ReferenceField { get; set; } = string.Empty;
        public string ReferenceTable { get; set; } = string.Empty;
        

        /// <summary>
        /// Full constructor; only the converter is null-checked, so name, description, prefix and
        /// function name may be null and reach the converter as given.
        /// </summary>
        public ResultColumn(
            ColumnNameConverter columnNameConverter,
            string name,
            string description,
            string namePrefix,
            string functionName,
            ResultType resultType,
            int length,
            int decimalCount,
            bool isPrimaryKey,
            bool isSurrogateKey)
        {
            this.ColumnNameConverter = columnNameConverter ?? throw new ArgumentNullException(nameof(columnNameConverter));
            this.technicalName = name;
            Description = description;
            this.namePrefix = namePrefix;
            this.functionName = functionName;
            this.ResultType = resultType;
            Length = length;
            DecimalsCount = decimalCount;
            IsPrimaryKey = isPrimaryKey;
            this.IsSurrogateKey = isSurrogateKey;
        }

        /// <summary>
        /// Copy constructor behind the With methods; it copies every member, including
        /// ReferenceField and ReferenceTable, and shares the same ColumnNameConverter instance
        /// instead of cloning it.
        /// </summary>
        public ResultColumn(ResultColumn resultColumn)
        {
            Description = resultColumn.Description;
            this.Length = resultColumn.Length;
            this.functionName = resultColumn.functionName;
            this.namePrefix = resultColumn.namePrefix;
            this.technicalName = resultColumn.technicalName;
            DecimalsCount = resultColumn.DecimalsCount;
            ReferenceField = resultColumn.ReferenceField;
            ReferenceTable = resultColumn.ReferenceTable;
            ResultType = resultColumn.ResultType;
            ColumnNameConverter = resultColumn.ColumnNameConverter;
            IsPrimaryKey = resultColumn.IsPrimaryKey;
            IsSurrogateKey = resultColumn.IsSurrogateKey;
        }

        /// <summary>
        /// Returns a copy with a new type while Length and DecimalsCount stay as they were.
        /// </summary>
        public ResultColumn With(in ResultType newType)
        {
            return new(this) { ResultType = newType };
        }

        public ResultColumn With(in ResultType newType, in int newLength)
        {
            return new(this) { ResultType = newType, Length = newLength };
        }

        /// <summary>
        /// Returns a copy with FunctionName replaced; since Name depends on it, the copy can render
        /// a different name.
        /// </summary>
        public ResultColumn With(in string function)
        {
            return new(this) { FunctionName = function };
        }

        /// <summary>
        /// Central factory: the switch picks the ResultType and, where a type has a fixed size,
        /// overrides the caller's length or decimals. FunctionName always starts empty, and
        /// unsupported ABAP types throw ArgumentException.
        /// </summary>
        public static ResultColumn New(
            ColumnNameConverter columnNameConverter,
            string name,
            string description,
            string namePrefix,
            AbapType abapType,
            int length,
            int decimalCount,
            bool isPrimaryKey,
            bool isSurrogateKey = false)
        {
            ResultType resultType;
            switch (abapType)
            {
                // CHAR and NUMC keep the caller's length but drop decimals.
                case AbapType.Char:  //  CHAR
                    resultType = ResultType.StringLengthMax;
                    decimalCount = 0;
                    break;
                case AbapType.Numeric:  // NUMC
                    resultType = ResultType.NumericString;
                    decimalCount = 0;
                    break;
                // Length is forced to 8 for dates and to 6 for times and fiscal periods, whatever
                // was passed.
                case AbapType.Date:  //  DATE
                    resultType = ResultType.Date;
                    length = 8;
                    decimalCount = 0;
                    break;
                case AbapType.Time:  // TIME
                    resultType = ResultType.Time;
                    length = 6;
                    decimalCount = 0;
                    break;
                case AbapType.FiscalYearPeriod:
                    resultType = ResultType.PostingPeriod;
                    length = 6;
                    decimalCount = 0;
                    break;
                // DEC is the only case that keeps both the caller's length and the caller's
                // decimal count.
                case AbapType.BigIntNumeric:  // DEC
                    resultType = ResultType.Decimal;
                    break;
                // Timestamps get fixed sizes: length 14 with 0 decimals for seconds, length 21
                // with 7 decimals for ticks.
                case AbapType.DecimalTimeStampSeconds:// decimal time-stamp seconds
                    resultType = ResultType.DecimalTimeStampSeconds;
                    length = 14;
                    decimalCount = 0;
                    break;
                case AbapType.DecimalTimestampTicks:// decimal time-stamp ticks
                    resultType = ResultType.DecimalTimeStampTicks;
                    length = 21;
                    decimalCount = 7;
                    break;
                // Integer and floating types store length 0 and no decimals.
                case AbapType.Integer:  // INT4
                    resultType = ResultType.Int;
                    length = 0;
                    decimalCount = 0;
                    break;
                case AbapType.Short:  //	INT2
                    resultType = ResultType.Short;
                    length = 0;
                    decimalCount = 0;
                    break;
                case AbapType.Int1:  //   INT1
                    resultType = ResultType.Byte;
                    length = 0;
                    decimalCount = 0;
                    break;
                case AbapType.Float:  // FLTP
                    resultType = ResultType.Double;
                    length = 0;
                    decimalCount = 0;
                    break;
                case AbapType.ByteArray:  // RAW
                    resultType = ResultType.ByteArrayLengthExact;
                    decimalCount = 0;
                    break;
                // The length only chooses the type: 0 gives StringLengthMax, anything else
                // NumericString, and decimals are dropped. E.g. length 13 gives NumericString,
                // length 13, decimals 0.
                case AbapType.CurrencyAdjustedDecimals:  // decimals are adjusted for their real currency, so do not use the length but default to max
                    decimalCount = 0;
                    resultType = length == 0 ? ResultType.StringLengthMax : ResultType.NumericString;
                    break;
                // Both quantity kinds follow the same rule with the quantity-specific types.
                case AbapType.Quantity:  // quantity fields are also adjusted to local format, so default to max
                case AbapType.IndependentQuantity:
                    decimalCount = 0;
                    resultType = length == 0 ? ResultType.QuantityStringLengthMax : ResultType.QuantityNumericString;
                    break;
                case AbapType.Long:  // INT8
                    resultType = ResultType.Long;
                    length = 0;
                    decimalCount = 0;
                    break;
                case AbapType.NativeTimestamp:// native time-stamp
                    resultType = ResultType.NativeTimeStamp;
                    length = 0;
                    decimalCount = 0;
                    break;
                // Variable-length language-dependent fields map like RAW: exact-length byte arrays
                // keeping the caller's length.
                case AbapType.CharLangVar:// Language dependent char with variable length
                case AbapType.RawLangVar:// Language dependent byte field with variable length
                    resultType = ResultType.ByteArrayLengthExact;
                    decimalCount = 0;
                    break;
                // Any other AbapType value throws, naming the value in the message.
                default:
                    throw new ArgumentException(abapType.ToString() + " not supported", nameof(abapType));
            }
            return new(columnNameConverter, name, description, namePrefix, string.Empty, resultType, length, decimalCount, isPrimaryKey, isSurrogateKey);
        }

        /// <summary>
        /// Builds the system-generated surrogate key column, flagged both primary and surrogate
        /// key; the 32 passed as length is reset to 0 by the Long case.
        /// </summary>
        public static ResultColumn NewSurrogateKey(ColumnNameConverter columnNameConverter, string namePrefix)
        {
            return New(columnNameConverter, "VALBETIA_SURR_KEY", "Surrogate Key system generated column", namePrefix, AbapType.Long, 32, 0, true, true);
        }

        /// <summary>
        /// Shorthand for a column that is neither a primary nor a surrogate key.
        /// </summary>
        public static ResultColumn New(
            ColumnNameConverter columnNameConverter,
            string name,
            string description,
            string namePrefix,
            AbapType abapType,
            int length,
            int decimalCount)
        {

            return New(columnNameConverter, name, description, namePrefix, abapType, length, decimalCount, false, false);
        }

        /// <summary>
        /// Takes type, size, description and primary-key flag from the AbapColumn but lets the
        /// caller supply the technical name.
        /// </summary>
        public static ResultColumn New(
            ColumnNameConverter columnNameConverter,
            AbapColumn abapColumn,
            string namePrefix,
            string technicalName)
        {
            return New(columnNameConverter, technicalName, abapColumn.Description, namePrefix, abapColumn.AbapType, abapColumn.Length, abapColumn.DecimalCount, abapColumn.IsPrimaryKey, false);
        }

        /// <summary>
        /// Uses the AbapColumn's own Name as the technical name.
        /// </summary>
        public static ResultColumn New(
            ColumnNameConverter columnNameConverter,
            AbapColumn abapColumn,
            string namePrefix)
        {
            return New(columnNameConverter, abapColumn, namePrefix, abapColumn.Name);
        }

        /// <summary>
        /// This and the typed factories below skip the AbapType switch and pass length and decimals
        /// to the constructor unchanged.
        /// </summary>
        public static ResultColumn NewStringLengthMax(ColumnNameConverter columnNameConverter, string name, string description, string namePrefix, int length, bool isPrimaryKey)
        {
            return new ResultColumn(columnNameConverter, name, description, namePrefix, string.Empty, ResultType.StringLengthMax, length, 0, isPrimaryKey, false);
        }

        public static ResultColumn NewInt(ColumnNameConverter columnNameConverter, string name, string description, string namePrefix, bool isPrimaryKey)
        {
            return new ResultColumn(columnNameConverter, name, description, namePrefix, string.Empty, ResultType.Int, 0, 0, isPrimaryKey, false);
        }

        public static ResultColumn NewInt(ColumnNameConverter columnNameConverter, string name, string description, string namePrefix, string functionName)
        {
            return new ResultColumn(columnNameConverter, name, description, namePrefix, functionName, ResultType.Int, 0, 0, false, false);        
        }

        public static ResultColumn NewInt(ColumnNameConverter columnNameConverter, string name, string description, string namePrefix)
        {
            return new ResultColumn(columnNameConverter, name, description, namePrefix, string.Empty, ResultType.Int, 0, 0, false, false);
        }

        public static ResultColumn NewDate(ColumnNameConverter columnNameConverter, string name, string description, string namePrefix)
        {
            return new ResultColumn(columnNameConverter, name, description, namePrefix, string.Empty, ResultType.Date, 8, 0, false, false);
        }

        public static ResultColumn NewDouble(ColumnNameConverter columnNameConverter, string name, string description, string namePrefix, string functionName)
        {
            return new ResultColumn(columnNameConverter, name, description, namePrefix, functionName, ResultType.Double, 0, 0, false, false);
        }

        /// <summary>
        /// Adds 4 to the length and fixes decimals at 4, e.g. length 11 gives a Decimal of length
        /// 15 with 4 decimals; checked makes an overflow near int.MaxValue throw OverflowException
        /// instead of wrapping.
        /// </summary>
        public static ResultColumn NewCurrencyAdjustedDecimals(ColumnNameConverter columnNameConverter, string name, string description, string namePrefix, int length, bool isPrimaryKey)
        {
            return new ResultColumn(columnNameConverter, name, description, namePrefix, string.Empty, ResultType.Decimal, checked(length + 4), 4, isPrimaryKey, false);
        }

        public static ResultColumn NewDecimal(ColumnNameConverter columnNameConverter, string name, string description, string namePrefix, int length, int decimalCount, bool isPrimaryKey)
        {
            return new ResultColumn(columnNameConverter, name, description, namePrefix, string.Empty, ResultType.Decimal, length, decimalCount, isPrimaryKey, false);
        }

        /// <summary>
        /// Writes the converted Name, not TechnicalName, and leaves out FunctionName, the reference
        /// fields, IsSurrogateKey and the converter.
        /// </summary>
        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("name", this.Name);
            writer.Write("description", Description);
            writer.Write("length", Length);
            writer.Write("resultType", ResultType);
            writer.Write("decimalsCount", DecimalsCount);
            writer.Write("isPrimaryKey", IsPrimaryKey);
        }
    }
}
