using System;
using System.Globalization;

namespace ERPConnect
{
    /// <summary>
    /// The .NET form a value of an RFC type takes in parameters and rows: text for character-like
    /// types and packed numbers, integers and floats for the numeric types, bytes for raw types.
    /// </summary>
    internal static class RFCValue
    {
        internal static object Default(RFCTYPE type) => type switch
        {
            RFCTYPE.INT => 0,
            RFCTYPE.INT1 => (byte)0,
            RFCTYPE.INT2 => (short)0,
            RFCTYPE.INT8 => 0L,
            RFCTYPE.FLOAT => 0d,
            RFCTYPE.DECF16 or RFCTYPE.DECF34 => 0m,
            RFCTYPE.UTCLONG => default(AbapTimestamp),
            RFCTYPE.BYTE or RFCTYPE.XSTRING => Array.Empty<byte>(),
            RFCTYPE.TABLE or RFCTYPE.STRUCTURE => null!,
            _ => string.Empty,
        };

        /// <summary>
        /// Converts an assigned value to the form of the type; null gives the type's default.
        /// </summary>
        /// <exception cref="ERPException">The value cannot be converted.</exception>
        internal static object Coerce(RFCTYPE type, object value)
        {
            if (value == null)
            {
                return Default(type);
            }

            try
            {
                switch (type)
                {
                    case RFCTYPE.INT: return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    case RFCTYPE.INT1: return Convert.ToByte(value, CultureInfo.InvariantCulture);
                    case RFCTYPE.INT2: return Convert.ToInt16(value, CultureInfo.InvariantCulture);
                    case RFCTYPE.INT8: return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    case RFCTYPE.FLOAT: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    case RFCTYPE.DECF16:
                    case RFCTYPE.DECF34: return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                    case RFCTYPE.UTCLONG: return value is AbapTimestamp ? value : AbapTimestamp.Parse(value.ToString()!);
                    case RFCTYPE.BYTE:
                    case RFCTYPE.XSTRING: return value is byte[] ? value : Convert.FromHexString(value.ToString()!);
                    case RFCTYPE.TABLE:
                    case RFCTYPE.STRUCTURE: return value is RFCTable or RFCStructure ? value : throw new InvalidCastException();
                    default: return Convert.ToString(value, CultureInfo.InvariantCulture)!;
                }
            }
            catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
            {
                throw new ERPException(string.Format(Messages.Pleasedonotassignavalueoftype_0_toaRFCparameteroftype_1, value.GetType().Name, type), e);
            }
        }
    }
}
