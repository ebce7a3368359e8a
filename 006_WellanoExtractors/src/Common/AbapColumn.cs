/*
 * Describes one column of an ABAP table or structure: its name, description, ABAP type, length,
 * decimal count and the primary-key and selection flags, with JSON reading and writing, deep
 * copying and merging. The static maps and converters translate a type between one-character type
 * ids, ERPConnect RFCTYPE values, DDIC type names, data element names and .NET types. Other static
 * converters turn a column length into byte, string, DDIC and formatted lengths and back. Each
 * instance keeps its values in nullable fields, where null means unset or default. The Length and
 * DecimalCount setters judge their input by the current AbapType, so the type must be set first;
 * the constructors and the JSON writer keep that order, while Merge and the copy constructor move
 * the raw fields without the setters.
 */
using System;
using System.Collections.Generic;
using ERPConnect;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Extractors.Common {

    /// <summary>
    /// The public properties read defaults when a field is null: AbapType gives None, Length gives
    /// the fixed length from ToLengthMap or 0, and DecimalCount gives 0, or 7 for AccpM.
    /// </summary>
    public class AbapColumn : JsonSerializableObject, IDeepCopyable, IHasName {

        #region Static

        #region Maps

        /// <summary>
        /// Lookup is case-sensitive, so 'b' and 'B' are different keys; a char missing here makes
        /// FromAbapTypeId return None.
        /// </summary>
        private static readonly Dictionary<char, AbapType> FromAbapTypeIdMap =
            new Dictionary<char, AbapType> {
                { 'b', AbapType.Int1 },
                { 'C', AbapType.Char },
                { 'D', AbapType.Date },
                { 'F', AbapType.Float },
                { 'e', AbapType.RawD4 },
                { 'a', AbapType.RawD3 },
                { 'g', AbapType.String },
                { 'I', AbapType.Int },
                { 'N', AbapType.Numc },
                { 'P', AbapType.Decf },
                { 's', AbapType.Int2 },
                { 'T', AbapType.Time },
                { 'X', AbapType.Byte },
                { 'y', AbapType.Xstring },
                { '8', AbapType.Int8 },
                { 'p', AbapType.AccpL }
            };

        /// <summary>
        /// This map has more entries than the reverse map and is many-to-one: AccpS and AccpM both
        /// give 'P', AccpN gives 'N' and Ggm1 gives 'y'. Converting those types to an id and back
        /// therefore yields Decf, Numc and Xstring.
        /// </summary>
        private static readonly Dictionary<AbapType, char> ToAbapTypeIdMap =
            new Dictionary<AbapType, char> {
                { AbapType.Byte, 'X' },
                { AbapType.Xstring, 'y' },
                { AbapType.Char, 'C' },
                { AbapType.String, 'g' },
                { AbapType.Date, 'D' },
                { AbapType.Float, 'F' },
                { AbapType.Int, 'I' },
                { AbapType.Numc, 'N' },
                { AbapType.Int1, 'b' },
                { AbapType.Decf, 'P' },
                { AbapType.Time, 'T' },
                { AbapType.Int2, 's' },
                { AbapType.Int8, '8' },
                { AbapType.RawD3, 'a' },
                { AbapType.RawD4, 'e' },
                { AbapType.AccpL, 'p' },
                { AbapType.AccpS, 'P' },
                { AbapType.AccpM, 'P' },
                { AbapType.AccpN, 'N' },
                { AbapType.Ggm1, 'y' }
            };

        /// <summary>
        /// RFCTYPE values missing here map to None through FromRfcType, and FromByteLength then
        /// throws for them.
        /// </summary>
        private static readonly Dictionary<RFCTYPE, AbapType> FromRfcTypeMap =
            new Dictionary<RFCTYPE, AbapType> {
                { RFCTYPE.RFCTYPE_BCD, AbapType.Decf },
                { RFCTYPE.RFCTYPE_BYTE, AbapType.Byte },
                { RFCTYPE.RFCTYPE_CHAR, AbapType.Char },
                { RFCTYPE.RFCTYPE_DATE, AbapType.Date },
                { RFCTYPE.RFCTYPE_FLOAT, AbapType.Float },
                { RFCTYPE.RFCTYPE_INT, AbapType.Int },
                { RFCTYPE.RFCTYPE_INT1, AbapType.Int1 },
                { RFCTYPE.RFCTYPE_INT2, AbapType.Int2 },
                { RFCTYPE.RFCTYPE_NUM, AbapType.Numc },
                { RFCTYPE.RFCTYPE_STRING, AbapType.String },
                { RFCTYPE.RFCTYPE_TIME, AbapType.Time },
                { RFCTYPE.RFCTYPE_XSTRING, AbapType.Xstring },
                { RFCTYPE.RFCTYPE_INT8, AbapType.Int8 },
                { RFCTYPE.RFCTYPE_DECF16, AbapType.RawD3 },
                { RFCTYPE.RFCTYPE_DECF34, AbapType.RawD4 },
                { RFCTYPE.RFCTYPE_UTCL, AbapType.AccpL },
            };

        /// <summary>
        /// AccpS and AccpM both map to RFCTYPE_BCD, AccpN to RFCTYPE_NUM and Ggm1 to
        /// RFCTYPE_XSTRING, so going through FromRfcType gives back Decf, Numc and Xstring instead
        /// of the original type.
        /// </summary>
        private static readonly Dictionary<AbapType, RFCTYPE> ToRfcTypeMap =
            new Dictionary<AbapType, RFCTYPE> {
                { AbapType.Byte, RFCTYPE.RFCTYPE_BYTE },
                { AbapType.Xstring, RFCTYPE.RFCTYPE_XSTRING },
                { AbapType.Char, RFCTYPE.RFCTYPE_CHAR },
                { AbapType.String, RFCTYPE.RFCTYPE_STRING },
                { AbapType.Date, RFCTYPE.RFCTYPE_DATE },
                { AbapType.Float, RFCTYPE.RFCTYPE_FLOAT },
                { AbapType.Int, RFCTYPE.RFCTYPE_INT },
                { AbapType.Numc, RFCTYPE.RFCTYPE_NUM },
                { AbapType.Int1, RFCTYPE.RFCTYPE_INT1 },
                { AbapType.Decf, RFCTYPE.RFCTYPE_BCD },
                { AbapType.Time, RFCTYPE.RFCTYPE_TIME },
                { AbapType.Int2, RFCTYPE.RFCTYPE_INT2 },
                { AbapType.Int8, RFCTYPE.RFCTYPE_INT8 },
                { AbapType.RawD3, RFCTYPE.RFCTYPE_DECF16 },
                { AbapType.RawD4, RFCTYPE.RFCTYPE_DECF34 },
                { AbapType.AccpL, RFCTYPE.RFCTYPE_UTCL },
                { AbapType.AccpS, RFCTYPE.RFCTYPE_BCD },
                { AbapType.AccpM, RFCTYPE.RFCTYPE_BCD },
                { AbapType.AccpN, RFCTYPE.RFCTYPE_NUM },
                { AbapType.Ggm1, RFCTYPE.RFCTYPE_XSTRING }
            };

        /// <summary>
        /// Keys are upper case because FromDdicType trims and upper-cases its input before the
        /// lookup; several DDIC names share one AbapType, for example CHAR, CLNT, CUKY, LANG and
        /// UNIT all give Char.
        /// </summary>
        private static readonly Dictionary<string, AbapType> FromDdicTypeMap = new Dictionary<string, AbapType> {
            { "ACCP", AbapType.AccpN },
            { "CHAR", AbapType.Char },
            { "CLNT", AbapType.Char },
            { "CUKY", AbapType.Char },
            { "CURR", AbapType.Decf },
            { "D16D", AbapType.Decf },
            { "D16N", AbapType.RawD3 },
            { "D16R", AbapType.RawD3 },
            { "D34D", AbapType.Decf },
            { "D34N", AbapType.RawD4 },
            { "D34R", AbapType.RawD4 },
            { "DATN", AbapType.Date },
            { "DATS", AbapType.Date },
            { "DEC", AbapType.Decf },
            { "FLTP", AbapType.Float },
            { "GGM1", AbapType.Ggm1 },
            { "INT1", AbapType.Int1 },
            { "INT2", AbapType.Int2 },
            { "INT4", AbapType.Int },
            { "INT8", AbapType.Int8 },
            { "LANG", AbapType.Char },
            { "LCHR", AbapType.Char },
            { "LRAW", AbapType.Byte },
            { "NUMC", AbapType.Numc },
            { "QUAN", AbapType.Decf },
            { "RAW", AbapType.Byte },
            { "RSTR", AbapType.Xstring },
            { "RAWSTRING", AbapType.Xstring },
            { "SSTR", AbapType.String },
            { "SSTRING", AbapType.String },
            { "STRG", AbapType.String },
            { "STRING", AbapType.String },
            { "TIMN", AbapType.Time },
            { "TIMS", AbapType.Time },
            { "UNIT", AbapType.Char },
            { "UTCL", AbapType.AccpL },
            { "UTCLONG", AbapType.AccpL }
        };

        //  SAP Data Elements

        private static AbapType FromDataElementType(in string dataElement) {
            // The match is exact and case-sensitive, and a null dataElement falls to the default
            // case. Only these two names override the type given by the DDIC type or type id.
            switch (dataElement) {
            case "TIMESTAMP": return AbapType.AccpS;
            case "TIMESTAMPL": return AbapType.AccpM;
            default: return AbapType.None;
            }
        }

        #endregion

        #region Types

        private static readonly Dictionary<AbapType, Type> ToDotNetTypeMap =
            new Dictionary<AbapType, Type> {
                { AbapType.Byte, typeof(string) },
                { AbapType.Xstring, typeof(string) },
                { AbapType.Char, typeof(string) },
                { AbapType.String, typeof(string) },
                { AbapType.Date, typeof(string) },
                { AbapType.Float, typeof(double) },
                { AbapType.Int, typeof(int) },
                { AbapType.Numc, typeof(string) },
                { AbapType.Int1, typeof(byte) },
                { AbapType.Decf, typeof(decimal) },
                { AbapType.Time, typeof(string) },
                { AbapType.Int2, typeof(short) },
                { AbapType.Int8, typeof(long) },
                { AbapType.RawD3, typeof(byte[]) },
                { AbapType.RawD4, typeof(byte[]) },
                { AbapType.AccpL, typeof(AbapTimestamp) },
                { AbapType.AccpS, typeof(decimal) },
                { AbapType.AccpM, typeof(decimal) },
                { AbapType.AccpN, typeof(string) },
                { AbapType.Ggm1, typeof(byte[]) }
            };

        #endregion

        #region Length

        /// <summary>
        /// Membership in this map marks a type as fixed-length: the AbapType setter clears the
        /// stored length when switching to such a type, the Length setter ignores values for it,
        /// and the Length getter returns the value stored here.
        /// </summary>
        private static readonly Dictionary<AbapType, int> ToLengthMap = new Dictionary<AbapType, int> {
            { AbapType.Date, 8 },
            { AbapType.Float, 8 },
            { AbapType.Int, 4 },
            { AbapType.Int1, 1 },
            { AbapType.Time, 6 },
            { AbapType.Int2, 2 },
            { AbapType.Int8, 8 },
            { AbapType.RawD3, 8 },
            { AbapType.RawD4, 16 },
            { AbapType.AccpL, 8 },
            { AbapType.AccpS, 15 },
            { AbapType.AccpM, 21 },
            { AbapType.AccpN, 6 }
        };

        /// <summary>
        /// The LengthUnit property indexes this map directly, so a type missing here makes that
        /// getter throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<AbapType, LengthUnit> ToLengthUnitMap =
            new Dictionary<AbapType, LengthUnit> {
                { AbapType.Byte, LengthUnit.Byte },
                { AbapType.Xstring, LengthUnit.Byte },
                { AbapType.Char, LengthUnit.Character },
                { AbapType.String, LengthUnit.Character },
                { AbapType.Date, LengthUnit.Character },
                { AbapType.Float, LengthUnit.Byte },
                { AbapType.Int, LengthUnit.Byte },
                { AbapType.None, LengthUnit.None },
                { AbapType.Numc, LengthUnit.Character },
                { AbapType.Int1, LengthUnit.Byte },
                { AbapType.Decf, LengthUnit.Digit },
                { AbapType.Time, LengthUnit.Character },
                { AbapType.Int2, LengthUnit.Byte },
                { AbapType.Int8, LengthUnit.Byte },
                { AbapType.RawD3, LengthUnit.Byte },
                { AbapType.RawD4, LengthUnit.Byte },
                { AbapType.AccpL, LengthUnit.Byte },
                { AbapType.AccpS, LengthUnit.Digit },
                { AbapType.AccpM, LengthUnit.Digit },
                { AbapType.AccpN, LengthUnit.Character },
                { AbapType.Ggm1, LengthUnit.Byte }
            };

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static int FromByteLength(AbapType abapType, int byteLength, bool isUnicodeSystem) {
            // Converts a byte length as read from a system into a column length in the unit given
            // by ToLengthUnitMap.
            if (0 > byteLength) {
                throw new ArgumentOutOfRangeException(nameof(byteLength), "cannot be negative");
            }
            switch (abapType) {
            case AbapType.Char:
            case AbapType.Numc:
                // A zero byte length for Char or Numc is reported as a length of 1 and is not
                // halved.
                if (0 == byteLength) return 1;
                // On a Unicode system each character takes two bytes, so 20 bytes give 10
                // characters; an odd count is truncated, so 21 bytes also give 10.
                return isUnicodeSystem ? byteLength / 2 : byteLength;
            case AbapType.Decf:
                // Decf byte length B gives 2B - 1 digits, for example 8 bytes give 15 digits;
                // checked arithmetic throws OverflowException instead of wrapping for very large
                // B.
                return checked(2 * byteLength - 1);
            case AbapType.Byte:
                return byteLength;
            default:
                // Fixed-length types ignore byteLength and return their ToLengthMap length;
                // String, Xstring, Ggm1 and None are not in that map and throw.
                if (ToLengthMap.TryGetValue(abapType, out var length)) return length;
                throw new ArgumentOutOfRangeException(nameof(abapType), abapType, "not supported");
            }
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static int FromByteLength(RFCTYPE rfcType, int byteLength, bool isUnicodeSystem) {
            // An RFCTYPE missing from FromRfcTypeMap becomes None and ends in the not-supported
            // exception.
            return FromByteLength(FromRfcType(rfcType), byteLength, isUnicodeSystem);
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static int ToByteLength(AbapType abapType, int columnLength, bool isUnicodeSystem) {
            // Inverse of FromByteLength: a column length becomes the number of bytes on the given
            // system type.
            if (0 > columnLength) {
                throw new ArgumentOutOfRangeException(nameof(columnLength), "cannot be negative");
            }
            switch (abapType) {
            case AbapType.Char:
            case AbapType.Numc:
                // On Unicode, 10 characters give 20 bytes; checked multiplication throws on
                // overflow.
                return isUnicodeSystem ? checked(2 * columnLength) : columnLength;
            case AbapType.Decf:
                // Shifting right by one is integer division by 2, so 15 digits give 7 + 1 = 8
                // bytes, which FromByteLength turns back into 15.
                return checked((columnLength >> 1) + 1);  //  columnLength / 2
            case AbapType.Byte:
                return columnLength;
            default:
                // Every other type has one fixed byte length per system kind; the two maps differ
                // only for Date, Time and AccpN, whose Unicode value is twice the non-Unicode one.
                if (isUnicodeSystem) {
                    if (ToUnicodeByteLengthMap.TryGetValue(abapType, out var unicodeLength)) {
                        return unicodeLength;
                    }
                }
                else {
                    if (ToNonUnicodeByteLengthMap.TryGetValue(abapType, out var length)) {
                        return length;
                    }
                }
                throw new ArgumentOutOfRangeException(nameof(abapType), abapType, "not supported");
            }
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static int FromStringLength(AbapType abapType, int stringLength, int decimalCount) {
            // Converts the length of a value's text form back into a column length, the inverse of
            // ToStringLength.
            if (0 > stringLength) {
                throw new ArgumentOutOfRangeException(nameof(stringLength), "cannot be negative");
            }
            switch (abapType) {
            case AbapType.Char:
            case AbapType.Numc:
            case AbapType.String:
                return stringLength;
            case AbapType.Decf:
                // Decf subtracts 2 when decimals are present and 1 when not, undoing
                // ToStringLength: length 15 with 2 decimals gives 17, and 17 gives back 15; a zero
                // string length stays 0 and a negative decimal count throws.
                return (0 < decimalCount) ? checked(0 == stringLength ? 0 : (stringLength - 2)) :
                    (0 > decimalCount) ? throw new ArgumentOutOfRangeException(nameof(decimalCount), "cannot be negative") :
                        checked(0 == stringLength ? 0 : (stringLength - 1));
            case AbapType.Byte:
            case AbapType.Xstring:
            case AbapType.Ggm1:
                // Byte-like types halve the string length, so a text of 8 characters gives 4
                // bytes, matching the doubling in ToStringLength.
                return stringLength >> 1;  //  stringLength / 2
            default:
                if (ToLengthMap.TryGetValue(abapType, out var length)) return length;
                throw new ArgumentOutOfRangeException(nameof(abapType), abapType, "not supported");
            }
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static int ToStringLength(AbapType abapType, int columnLength, int decimalCount) {
            // Computes how many characters a value of the type needs as text; StringLength uses it
            // with the column's own length and decimal count.
            if (0 > columnLength) {
                throw new ArgumentOutOfRangeException(nameof(columnLength), "cannot be negative");
            }
            switch (abapType) {
            // None is accepted here and passes the length through, whereas the other length
            // converters throw for None.
            case AbapType.None:
            case AbapType.Char:
            case AbapType.Numc:
            case AbapType.String:
                return columnLength;
            case AbapType.Decf:
                // For Decf, 15 digits give 16 characters without decimals or 17 with any positive
                // decimal count.
                return (0 < decimalCount) ? checked(columnLength + 2) :
                    (0 > decimalCount) ? throw new ArgumentOutOfRangeException(nameof(decimalCount), "cannot be negative") :
                        checked(columnLength + 1);
            case AbapType.Byte:
            case AbapType.Xstring:
            case AbapType.Ggm1:
                // Byte-like types take two characters per byte, so a column of 4 bytes gives 8.
                return checked(columnLength * 2);

            default:
                if (ToStringLengthMap.TryGetValue(abapType, out var length)) return length;
                throw new ArgumentOutOfRangeException(nameof(abapType), abapType, "not supported");
            }
        }

        /// <summary>
        /// Fixed text widths for types whose text length does not depend on the column length;
        /// ToStringLength throws for types not listed.
        /// </summary>
        private static readonly Dictionary<AbapType, int> ToStringLengthMap = new Dictionary<AbapType, int> {
            { AbapType.Date, 8 },
            { AbapType.Float, 24 },
            { AbapType.Int, 11 },
            { AbapType.Int1, 3 },
            { AbapType.Time, 6 },
            { AbapType.Int2, 6 },
            { AbapType.Int8, 20 },
            { AbapType.RawD3, 24 },
            { AbapType.RawD4, 46 },
            { AbapType.AccpL, 27 },
            { AbapType.AccpS, 16 },
            { AbapType.AccpM, 23 },
            { AbapType.AccpN, 6 }
        };

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static int FromDdicLength(AbapType abapType, int ddicLength) {
            // Variable-length types keep the DDIC length as it is, and fixed-length types replace
            // it with their ToLengthMap value.
            if (0 > ddicLength) {
                throw new ArgumentOutOfRangeException(nameof(ddicLength), "cannot be negative");
            }
            switch (abapType) {
            case AbapType.Char:
            case AbapType.Numc:
            case AbapType.String:
            case AbapType.Byte:
            case AbapType.Xstring:
            case AbapType.Decf:
            case AbapType.Ggm1:
                return ddicLength;
            default:
                if (ToLengthMap.TryGetValue(abapType, out var length)) return length;
                throw new ArgumentOutOfRangeException(nameof(abapType), abapType, "not supported");
            }
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static int ToDdicLength(AbapType abapType, int columnLength) {
            // Inverse of FromDdicLength; fixed types take their DDIC length from ToDdicLengthMap
            // instead of ToLengthMap, so for example Int is 4 as a column length but 10 here.
            if (0 > columnLength) {
                throw new ArgumentOutOfRangeException(nameof(columnLength), "cannot be negative");
            }
            switch (abapType) {
            case AbapType.Char:
            case AbapType.Numc:
            case AbapType.String:
            case AbapType.Byte:
            case AbapType.Xstring:
            case AbapType.Decf:
            case AbapType.Ggm1:
                return columnLength;
            default:
                if (ToDdicLengthMap.TryGetValue(abapType, out var length)) return length;
                throw new ArgumentOutOfRangeException(nameof(abapType), abapType, "not supported");
            }
        }

        /// <summary>
        /// DdicLength reads this map through ToDdicLength; None is absent, so DdicLength throws for
        /// a column without a type.
        /// </summary>
        private static readonly Dictionary<AbapType, int> ToDdicLengthMap = new Dictionary<AbapType, int> {
            { AbapType.Date, 8 },
            { AbapType.Float, 16 },
            { AbapType.Int, 10 },
            { AbapType.Int1, 3 },
            { AbapType.Time, 6 },
            { AbapType.Int2, 5 },
            { AbapType.Int8, 19 },
            { AbapType.RawD3, 15 },
            { AbapType.RawD4, 31 },
            { AbapType.AccpL, 27 },
            { AbapType.AccpS, 15 },
            { AbapType.AccpM, 21 },
            { AbapType.AccpN, 6 }
        };

        /// <summary>
        /// ToByteLength uses this map on Unicode systems for every type without its own case;
        /// String and Xstring appear here, so their byte length is 8 whatever the column length.
        /// </summary>
        private static readonly Dictionary<AbapType, int> ToUnicodeByteLengthMap = new Dictionary<AbapType, int> {
            { AbapType.Xstring, 8 },
            { AbapType.String, 8 },
            { AbapType.Date, 16 },
            { AbapType.Float, 8 },
            { AbapType.Int, 4 },
            { AbapType.Int1, 1 },
            { AbapType.Time, 12 },
            { AbapType.Int2, 2 },
            { AbapType.Int8, 8 },
            { AbapType.RawD3, 8 },
            { AbapType.RawD4, 16 },
            { AbapType.AccpL, 8 },
            { AbapType.AccpS, 8 },
            { AbapType.AccpM, 11 },
            { AbapType.AccpN, 12 },
            { AbapType.Ggm1, 8 }
        };

        /// <summary>
        /// Non-Unicode counterpart of the map above; only Date, Time and AccpN hold smaller values.
        /// </summary>
        private static readonly Dictionary<AbapType, int> ToNonUnicodeByteLengthMap = new Dictionary<AbapType, int> {
            { AbapType.Xstring, 8 },
            { AbapType.String, 8 },
            { AbapType.Date, 8 },
            { AbapType.Float, 8 },
            { AbapType.Int, 4 },
            { AbapType.Int1, 1 },
            { AbapType.Time, 6 },
            { AbapType.Int2, 2 },
            { AbapType.Int8, 8 },
            { AbapType.RawD3, 8 },
            { AbapType.RawD4, 16 },
            { AbapType.AccpL, 8 },
            { AbapType.AccpS, 8 },
            { AbapType.AccpM, 11 },
            { AbapType.AccpN, 6 },
            { AbapType.Ggm1, 8 }
        };

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static int ToFormattedLength(AbapType abapType, int columnLength, int decimalCount) {
            // Returns the displayed width of a value; Char, Numc and String pass the length
            // through, and byte-like types double it as in ToStringLength.
            if (0 > columnLength) {
                throw new ArgumentOutOfRangeException(nameof(columnLength), "cannot be negative");
            }
            switch (abapType) {
            case AbapType.Char:
            case AbapType.Numc:
            case AbapType.String:
                return columnLength;
            case AbapType.Decf:
                // Decf returns 0 whatever the length or decimal count.
                return 0;
            case AbapType.Byte:
            case AbapType.Xstring:
            case AbapType.Ggm1:
                return checked(columnLength * 2);
            default:
                if (ToFormattedLengthMap.TryGetValue(abapType, out var length)) return length;
                throw new ArgumentOutOfRangeException(nameof(abapType), abapType, "not supported");
            }
        }

        /// <summary>
        /// Widths for fixed types; each is at least as large as the corresponding ToStringLength
        /// value except Float, Int1... check callers before relying on any ordering between the two
        /// maps.
        /// </summary>
        private static readonly Dictionary<AbapType, int> ToFormattedLengthMap = new Dictionary<AbapType, int> {
            { AbapType.Date, 10 },
            { AbapType.Float, 22 },
            { AbapType.Int, 10 },
            { AbapType.Int1, 3 },
            { AbapType.Time, 8 },
            { AbapType.Int2, 5 },
            { AbapType.Int8, 20 },
            { AbapType.RawD3, 24 },
            { AbapType.RawD4, 46 },
            { AbapType.AccpL, 30 },
            { AbapType.AccpS, 19 },
            { AbapType.AccpM, 27 },
            { AbapType.AccpN, 7 }
        };

        #endregion

        /// <summary>
        /// Returns null for any type not handled, so callers must check for a missing length.
        /// </summary>
        public static int? LegacyLengthToColumnLength(int legacyLength, AbapType abapType) {

            // The dictionary is rebuilt on every call; its entries take precedence over the switch
            // below, and Xstring is forced to 0, which the Length setter stores as unset.
            var abapTypeSpecificOverride = new Dictionary<AbapType, int> {
                { AbapType.Xstring, 0 },
                { AbapType.Date, 8 },
                { AbapType.Float, 8 },
                { AbapType.Int, 4 },
                { AbapType.Int1, 1 },
                { AbapType.Time, 6 },
                { AbapType.Int2, 2 },
                { AbapType.Int8, 8 },
            };

            // Types listed above ignore legacyLength entirely.
            if (abapTypeSpecificOverride.TryGetValue(abapType, out var convertedLength)) {
                return convertedLength;
            }

            switch (abapType) {
            case AbapType.Char:
            case AbapType.Numc:
            case AbapType.String:
                return legacyLength;
            case AbapType.Decf:
                return legacyLength;
            case AbapType.Byte:
                // Byte halves the legacy length with a minimum of 1: 10 gives 5, while 1 gives 0
                // and is raised to 1.
                var result = legacyLength / 2;
                return result == 0 ? 1 : result;
            default:
                // Types such as RawD3, RawD4, Ggm1 and the Accp types reach this branch.
                return null;
            }
        }
        #endregion

        #region Conversions

        public static char? ToAbapTypeId(AbapType abapType) {
            // Returns null for types missing from ToAbapTypeIdMap, None among them.
            return ToAbapTypeIdMap.TryGetValue(abapType, out var abapTypeId) ? (char?)abapTypeId : null;
        }

        public static Type ToDotNetType(AbapType abapType) {
            return ToDotNetTypeMap.TryGetValue(abapType, out var dotNetType) ? dotNetType : null;
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static AbapType FromAbapTypeId(char abapTypeId) {
            // An unknown id gives None rather than throwing.
            return FromAbapTypeIdMap.TryGetValue(abapTypeId, out var abapType) ? abapType : AbapType.None;
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static AbapType FromAbapTypeId(string abapTypeId) {
            // Trimming first lets padded input such as " C " match; null stays null and becomes
            // None below.
            abapTypeId = abapTypeId?.Trim();
            // Only a single remaining character is looked up; an empty string or a longer text
            // gives None.
            return string.IsNullOrEmpty(abapTypeId) || 1 < abapTypeId.Length ? AbapType.None :
                FromAbapTypeId(abapTypeId[0]);
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static AbapType FromDdicType(string ddicType) {
            // Trimming and upper-casing make "char " and "CHAR" equal; unlike type ids, DDIC names
            // are case-insensitive here.
            ddicType = ddicType?.Trim().ToUpperInvariant();
            return string.IsNullOrEmpty(ddicType) ? AbapType.None :
                    FromDdicTypeMap.TryGetValue(ddicType, out var abapType) ? abapType : AbapType.None;
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static AbapType FromDataElementAndDdicType(in string dataElement, in string ddicType) {
            // A data element recognized by FromDataElementType wins, so "TIMESTAMP" gives AccpS
            // even when the DDIC type would give something else.
            var result = FromDataElementType(dataElement);
            return (result != AbapType.None) ? result : FromDdicType(ddicType);
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static AbapType FromDataElementAndTypeId(in string dataElement, in string typeId) {
            // Same precedence as above, but the fallback is the one-character type id.
            var result = FromDataElementType(dataElement);
            return (result != AbapType.None) ? result : FromAbapTypeId(typeId);
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static RFCTYPE? ToRfcType(AbapType abapType) {
            // Returns null, not None, for types missing from ToRfcTypeMap, None included.
            return ToRfcTypeMap.TryGetValue(abapType, out var rfcType) ? (RFCTYPE?)rfcType : null;
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static AbapType FromRfcType(RFCTYPE rfcType) {
            // RFCTYPE values not in FromRfcTypeMap give None.
            return FromRfcTypeMap.TryGetValue(rfcType, out var abapType) ? abapType : AbapType.None;
        }

        #endregion

        #region Properties

        #region Name

        /// <summary>
        /// The Name setter reads this to choose between its two normalizing helpers, so an override
        /// changes how every later name assignment is stored.
        /// </summary>
        protected virtual bool IsNameUpper { get { return true; } }

        private string name;

        public string Name {
            get { return name; }
            // The value goes through the helper before being stored, so Name may read back
            // differently from what was assigned.
            set { name = IsNameUpper ? value.ToUpperTrimNull() : value.TrimNull(); }
        }

        #endregion

        #region Description

        private string description;

        public string Description {
            get { return description; }
            // Empty text is stored as null, so "" and null compare equal in Equals and are written
            // to JSON as the same field.
            set { description = (string.IsNullOrEmpty(value) ? null : value); }
        }

        #endregion

        #region AbapType

        /// <summary>
        /// Null stands for None; the getter maps it back.
        /// </summary>
        private AbapType? abapType;

        public AbapType AbapType {
            // Setting None clears the type but leaves length and decimalCount as they were.
            get { return abapType ?? AbapType.None; }
            set {
                if (AbapType.None == value) {
                    abapType = null;
                }
                else {
                    // Switching to a fixed-length type drops any stored length so the getter falls
                    // back to ToLengthMap; switching to a variable type keeps the previous length,
                    // so Char of length 10 changed to String still reports 10.
                    if (ToLengthMap.ContainsKey(value)) {
                        length = null;
                    }
                    abapType = value;
                }
            }
        }

        #endregion

        #region Length

        private int? length;

        /// <exception cref="ArgumentException"/>
        public int Length {
            // An unset length on a variable type reads as 0; on a fixed type it reads as the map
            // value, for example 8 for Date.
            get { return length ?? (ToLengthMap.TryGetValue(AbapType, out var len) ? len : 0); }
            set {
                // Assignments to fixed-length types are ignored and clear the field, so a
                // constructor length passed for Date or Int has no effect.
                if (ToLengthMap.ContainsKey(AbapType)) {
                    length = null;
                    return;
                }
                switch (AbapType) {
                // For these variable-length types zero means unset and is stored as null; only
                // negative values are rejected.
                case AbapType.Xstring:
                case AbapType.String:
                case AbapType.Ggm1:
                    if (0 > value) {
                        throw new ArgumentException("Parameter cannot be negative", nameof(value));
                    }
                    // Storing null instead of 0 keeps the JSON output free of a zero length.
                    if (0 == value) {
                        length = null;
                        return;
                    }
                    break;
                default:
                    // Char, Numc, Decf, Byte and None need a positive length; because the check
                    // uses the current type, AbapType must be set before Length.
                    if (0 >= value) {
                        throw new ArgumentException("Parameter cannot be zero or negative", nameof(value));
                    }
                    break;
                }
                length = value;
            }
        }

        #endregion

        #region LengthUnit

        public LengthUnit LengthUnit {
            // Derived from the type alone; it throws KeyNotFoundException if the type is missing
            // from ToLengthUnitMap.
            get { return ToLengthUnitMap[AbapType]; }
        }

        #endregion

        #region Byte Length

        /// <summary>
        /// Combines the current type and the effective Length; String and Xstring always give 8
        /// through the byte-length maps, and None throws.
        /// </summary>
        public int GetByteLength(bool isUnicodeSystem) {
            return ToByteLength(AbapType, Length, isUnicodeSystem);
        }

        #endregion

        #region DDIC Length

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the type is None, because None is neither a case
        /// in ToDdicLength nor a key of ToDdicLengthMap.
        /// </summary>
        public int DdicLength {
            get { return ToDdicLength(AbapType, Length); }
        }

        #endregion

        #region String Length

        /// <summary>
        /// Uses the effective decimal count, so an AccpM column is measured with 7 decimals; a None
        /// column returns its raw Length.
        /// </summary>
        public int StringLength {
            get { return ToStringLength(AbapType, Length, DecimalCount); }
        }

        #endregion

        #region Decimal Count

        private int? decimalCount;

        /// <exception cref="ArgumentException"/>
        public int DecimalCount {
            // AccpM always reports 7 decimals, whatever was stored; every other type reports the
            // stored count or 0.
            get { return AbapType.AccpM == AbapType ? 7 : decimalCount ?? 0; }
            set {
                // Zero is stored as null, so the default does not appear in JSON.
                if (0 == value) {
                    decimalCount = null;
                }
                else if (AbapType.Decf == AbapType) {
                    // Only Decf keeps a nonzero count, and for it a negative value throws; because
                    // the type is checked here, AbapType must be set first.
                    if (0 > value) {
                        throw new ArgumentException("Parameter cannot be negative", nameof(value));
                    }
                    decimalCount = value;
                }
                else {
                    // Any nonzero value on a non-Decf type, negative ones included, is dropped
                    // without error.
                    decimalCount = null;
                }
            }
        }

        #endregion

        #region Primary Key

        /// <summary>
        /// Only true or null is stored, so false is never written to JSON.
        /// </summary>
        private bool? isPrimaryKey;

        public bool IsPrimaryKey {
            get { return isPrimaryKey != null; }
            // Protected so that outside code sets the flag only through the constructor, JSON
            // reading or Merge.
            protected set { isPrimaryKey = value ? (bool?)true : null; }
        }

        #endregion

        #region Selected

        private bool? isSelected;

        /// <summary>
        /// Virtual so that subclasses can change how selection is read or set; the field uses the
        /// same true-or-null encoding as isPrimaryKey.
        /// </summary>
        public virtual bool IsSelected {
            get { return isSelected ?? false; }
            set { isSelected = value ? (bool?)true : null; }
        }

        #endregion

        #endregion

        #region Constructors

        public AbapColumn() { }

        /// <summary>
        /// Copies the raw fields directly, so the copy keeps the source's stored name even if the
        /// new object's IsNameUpper would normalize it differently.
        /// </summary>
        protected AbapColumn(AbapColumn copyFrom) {
            if (copyFrom == null) {
                throw new ArgumentNullException(nameof(copyFrom));
            }
            // Description goes through its setter, which can only turn an empty string into null.
            name = copyFrom.name;
            Description = copyFrom.Description;
            abapType = copyFrom.abapType;
            length = copyFrom.length;
            decimalCount = copyFrom.decimalCount;
            isPrimaryKey = copyFrom.isPrimaryKey;
            isSelected = copyFrom.isSelected;
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        private AbapColumn(string name, string description, AbapType abapType)
        {
            // The name is checked before normalization, so a name of only spaces passes this
            // check.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullOrEmptyException(nameof(name));
            }
            // The order Name, Description, AbapType matters: the constructors chained from here
            // set Length and DecimalCount after the type, as their setters require.
            Name = name;
            Description = description;
            AbapType = abapType;
        }

        /// <exception cref="ArgumentNullOrEmptyException"></exception>
        private AbapColumn(string name, string description, AbapType abapType, int length) : this(name, description, abapType)
        {
            // For fixed-length types this assignment is ignored by the Length setter.
            Length = length;
        }

        /// <exception cref="ArgumentNullOrEmptyException"></exception>
        public AbapColumn(string name, string description, AbapType abapType, int length, int decimalCount) : this(name, description, abapType, length)
        {
            // Runs after Length, so the type is already known when the decimal count is validated.
            DecimalCount = decimalCount;
        }

        /// <exception cref="ArgumentNullOrEmptyException"></exception>
        public AbapColumn(string name, string description, AbapType abapType, int length, int decimalCount, bool isPrimaryKey) : this(name, description, abapType, length, decimalCount)
        {
            // Applied last; false leaves the flag unset.
            IsPrimaryKey = isPrimaryKey;
        }

        #endregion

        #region Factories

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewByteSequence(string name, string description, int length) {
            // Byte needs a positive length, so a length of 0 or less throws ArgumentException from
            // the Length setter.
            return new AbapColumn(name, description, AbapType.Byte, length);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewByteSequenceOfVariableLength(string name, string description) {
            // Variable-length types start with an unset length, which reads as 0.
            return new AbapColumn(name, description, AbapType.Xstring);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewCharacterString(string name, string description, int length) {
            return new AbapColumn(name, description, AbapType.Char, length);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewCharacterStringOfVariableLength(string name, string description) {
            return new AbapColumn(name, description, AbapType.String);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewDate(string name, string description) {
            return new AbapColumn(name, description, AbapType.Date);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewFloatingPoint(string name, string description) {
            return new AbapColumn(name, description, AbapType.Float);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewFourByteInteger(string name, string description) {
            return new AbapColumn(name, description, AbapType.Int);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewNumericCharacterString(string name, string description, int length) {
            return new AbapColumn(name, description, AbapType.Numc, length);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewOneByteInteger(string name, string description) {
            return new AbapColumn(name, description, AbapType.Int1);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewPackedNumber(string name, string description, int length, int decimalCount) {
            // The only factory that sets decimals; a negative count throws because the type is
            // already Decf when DecimalCount is assigned.
            return new AbapColumn(name, description, AbapType.Decf, length, decimalCount);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewTime(string name, string description) {
            return new AbapColumn(name, description, AbapType.Time);
        }

        /// <exception cref="ArgumentNullOrEmptyException"/>
        public static AbapColumn NewTwoByteInteger(string name, string description) {
            return new AbapColumn(name, description, AbapType.Int2);
        }

        #endregion

        #region Methods

        #region ObjectCopyDeep()

        /// <summary>
        /// Always creates a plain AbapColumn, so a subclass that does not override this loses its
        /// own type and fields in the copy.
        /// </summary>
        public virtual object ObjectCopyDeep() {
            return new AbapColumn(this);
        }

        #endregion

        /// <exception cref="ArgumentException"/>
        public void Merge(AbapColumn abapColumn) {
            // A null argument leaves this column unchanged.
            if (abapColumn == null) {
                return;
            }
            // Only an empty name is filled in, so the current name wins over the other column's
            // name.
            if (string.IsNullOrEmpty(name)) {
                name = abapColumn.name;
            }
            // All other fields are overwritten with the other column's raw values, nulls included,
            // without going through the setters and their checks.
            description = abapColumn.description;
            abapType = abapColumn.abapType;
            length = abapColumn.length;
            decimalCount = abapColumn.decimalCount;
            isPrimaryKey = abapColumn.isPrimaryKey;
            // The result is true when either column is selected and stays null otherwise, so
            // merging never clears a selection.
            isSelected = isSelected == true || (abapColumn.isSelected != true && isSelected == null) ?
                isSelected : abapColumn.isSelected;
        }

        #region GetHashCode()

        /// <summary>
        /// Combines the raw nullable fields; unchecked lets the multiply-and-XOR steps wrap on
        /// overflow instead of throwing.
        /// </summary>
        public override int GetHashCode() {
            // ReSharper disable NonReadonlyMemberInGetHashCode
            // ReSharper disable BaseObjectGetHashCodeCallInGetHashCode
            unchecked {
                // A null name contributes 0, and each later field is folded in by multiplying the
                // running value by 397 and XOR-ing the next hash.
                var hashCode = (name != null ? name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (description != null ? description.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ abapType.GetHashCode();
                hashCode = (hashCode * 397) ^ length.GetHashCode();
                hashCode = (hashCode * 397) ^ decimalCount.GetHashCode();
                hashCode = (hashCode * 397) ^ isPrimaryKey.GetHashCode();
                hashCode = (hashCode * 397) ^ isSelected.GetHashCode();
                return hashCode;
            }
            // ReSharper restore BaseObjectGetHashCodeCallInGetHashCode
            // ReSharper restore NonReadonlyMemberInGetHashCode
        }

        #endregion

        #region Equals()

        /// <summary>
        /// Compares through the properties rather than the fields, so defaults apply: an unset
        /// decimal count equals 0, and an unset length on a fixed type equals its map value.
        /// </summary>
        public override bool Equals(Object obj) {
            var other = (obj as AbapColumn);
            // LengthUnit is read for both sides, so comparing a column whose type is missing from
            // ToLengthUnitMap throws KeyNotFoundException.
            return (other != null)
                && string.Equals(other.Name, Name)
                && string.Equals(other.Description, Description)
                && other.AbapType == AbapType
                && other.Length == Length
                && other.LengthUnit == LengthUnit
                && other.DecimalCount == DecimalCount
                && other.IsPrimaryKey == IsPrimaryKey
                && other.IsSelected == IsSelected;
        }

        #endregion

        #region JSON

        /// <summary>
        /// Every member goes through its property setter, so read values are normalized and
        /// validated; because Length and DecimalCount depend on the type, "abapType" has to come
        /// before them in the input.
        /// </summary>
        public override void ReadJsonProperty(JsonReader reader, string member) {
            switch (member) {
            case "name":
                // Name normalization from the setter applies, including any subclass override of
                // IsNameUpper.
                Name = reader.ReadString();
                break;
            case "description":
                Description = reader.ReadString();
                break;
            case "abapType":
                // Reading a fixed-length type after a length has been read clears that length
                // again.
                AbapType = reader.ReadEnum<AbapType>();
                break;
            case "length":
                // Rejected values make the setter throw ArgumentException, which ends the read.
                Length = reader.ReadInt32();
                break;
            case "decimalCount":
                DecimalCount = reader.ReadInt32();
                break;
            case "isPrimaryKey":
                IsPrimaryKey = reader.ReadBoolean();
                break;
            case "isSelected":
                IsSelected = reader.ReadBoolean();
                break;
            default:
                base.ReadJsonProperty(reader, member);
                break;
            }
        }

        /// <summary>
        /// Writes the base fields first, then this column's raw fields, so unset values are written
        /// as null rather than as their defaults.
        /// </summary>
        public override void WriteJsonFields(JsonWriter writer) {
            base.WriteJsonFields(writer);
            // The stored name is written, which is already normalized by the setter.
            writer.Write("name", name);
            writer.Write("description", description);
            // The nullable field is passed as it is, so an unset type reaches the writer as null
            // rather than as None.
            writer.Write("abapType", abapType);
            // Type is written before length and decimal count, which is the order ReadJsonProperty
            // needs to validate them against the right type.
            writer.Write("length", length);
            writer.Write("decimalCount", decimalCount);
            writer.Write("isPrimaryKey", isPrimaryKey);
            writer.Write("isSelected", isSelected);
        }

        #endregion

        #endregion
    }
}
