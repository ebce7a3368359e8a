/*
 * Describes a fixed-layout RFC table with OFFSET, LENGTH and DATATYPE columns and turns each of
 * its rows into an RfcColumnSegment. The constructor builds the column layout with every position,
 * width and the row length multiplied by lengthFactor. NewRfcColumnSegment reads one row back and
 * scales the parsed numbers by the same factor, so both sides stay consistent.
 */
using System;
using ERPConnect;

namespace Wellano.Extractors.Common
{
    public readonly struct Bapi6118DaLo
    {
        /// <summary>
        /// Multiplier applied to every byte position and width, so one instance describes the same
        /// layout at different character widths.
        /// </summary>
        private readonly int lengthFactor;

        private readonly RFCTableColumn offsetColumn;
        private readonly RFCTableColumn lengthColumn;
        private readonly RFCTableColumn dataTypeColumn;
        private readonly RFCTable rfcTable;

        public int LengthFactor => lengthFactor;

        public RFCTable RfcTable => rfcTable;

        public int RowsCount => RfcTable.Rows.Count;

        public RfcColumnSegment NewRfcColumnSegment(int rowIndex)
        {
            var row = RfcTable.Rows[rowIndex];

            var factor = LengthFactor;
            // OFFSET and LENGTH are held as numeric text; both are parsed and then scaled, so a
            // raw 10 becomes 20 when the factor is 2.
            int offset = factor * (int)AbapString.ParseSignedInteger((string)row[offsetColumn.Name]);
            int length = factor * (int)AbapString.ParseSignedInteger((string)row[lengthColumn.Name]);

            var abapType = AbapColumn.FromDdicType((string)row[dataTypeColumn.Name]);

            // Splits the scaled offset into whole rows and a remainder inside the row: with factor
            // 1 and offset 600, rowOffset is 2 and columnOffset is 100.
            var rowOffset = Math.DivRem(offset, 250 * factor, out var columnOffset);

            return new RfcColumnSegment(rowOffset, columnOffset, length, abapType);
        }

        public Bapi6118DaLo(string tableName, int lengthFactor)
        {
            offsetColumn = new RFCTableColumn("OFFSET", 6 * lengthFactor, 0, RFCTYPE.RFCTYPE_NUM) { Offset = 35 * lengthFactor };
            lengthColumn = new RFCTableColumn("LENGTH", 6 * lengthFactor, 0, RFCTYPE.RFCTYPE_NUM) { Offset = 41 * lengthFactor };
            dataTypeColumn = new RFCTableColumn("DATATYPE", 4 * lengthFactor, 0, RFCTYPE.RFCTYPE_CHAR) { Offset = 77 * lengthFactor };
            var collection = new RFCTableColumnCollection
            {
                offsetColumn,
                lengthColumn,
                dataTypeColumn
            };
            collection.RowLength = 81 * lengthFactor;

            this.lengthFactor = lengthFactor;
            rfcTable = new RFCTable(tableName, collection);
        }
    }
}
