using ERPConnect;

namespace Wellano.Extractors.Common
{
    /// <summary>
    /// The AbapColumn conversions in the form callers use on a type value.
    /// </summary>
    public static class AbapTypeExtensions
    {
        public static char? ToAbapTypeId(this AbapType abapType) => AbapColumn.ToAbapTypeId(abapType);

        public static int ToStringLength(this AbapType abapType, int columnLength, int decimalCount) =>
            AbapColumn.ToStringLength(abapType, columnLength, decimalCount);

        public static int ToByteLength(this AbapType abapType, int columnLength, bool isUnicodeSystem) =>
            AbapColumn.ToByteLength(abapType, columnLength, isUnicodeSystem);
    }
}
