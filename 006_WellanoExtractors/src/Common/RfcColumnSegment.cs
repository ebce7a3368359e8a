/*
 * Locates one field in RFC data by row offset, column offset, length and ABAP type. FromRfcDbFld
 * builds one from a field description structure, with row offset 0 and OFFSET and LENGTH scaled by
 * lengthFactor, while Bapi6118DaLo produces segments that can span rows.
 */
using ERPConnect;

namespace Wellano.Extractors.Common
{
    public readonly struct RfcColumnSegment
    {
        public int RowOffset { get; }
        public int ColumnOffset { get; }
        public int Length { get; }
        public AbapType AbapType { get; }

        internal RfcColumnSegment(in int rowOffset, in int columnOffset, in int length, in AbapType abapType)
        {
            RowOffset = rowOffset;
            ColumnOffset = columnOffset;
            Length = length;
            AbapType = abapType;
        }

        public static RfcColumnSegment FromRfcDbFld(in RFCStructure rfcDbFld, in int lengthFactor)
        {
            int rowOffset = 0;
            // OFFSET "10" with factor 2 gives a column offset of 20; LENGTH is scaled the same
            // way.
            int columnOffset = (int)AbapString.ParseSignedInteger((string)rfcDbFld["OFFSET"]) * lengthFactor;
            int length = (int)AbapString.ParseSignedInteger((string)rfcDbFld["LENGTH"]) * lengthFactor;
            var abapType = AbapColumn.FromAbapTypeId((string)rfcDbFld["TYPE"]);
            return new RfcColumnSegment(rowOffset, columnOffset, length, abapType);
        }
    }
}
