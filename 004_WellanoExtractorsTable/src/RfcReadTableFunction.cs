/*
 * Adds the module-specific part of the read-table signature. The function module name decides the
 * width of the DATA row and any extra export, and unknown names are rejected. The shared signature
 * and the DATA table follow. The check also requires DATA and types its first column as bytes,
 * which RfcReadTableResult relies on.
 */
using ERPConnect;

namespace Wellano.Extractors.Table
{
    internal sealed class RfcReadTableFunction : RfcReadTableBaseFunction
    {
        internal override string OutTableName => "DATA";

        internal RfcReadTableFunction(bool isUnicode) : base(isUnicode) { }

        protected override bool TryAddSignature(RFCFunction rfcFunction)
        {
            int outIncrement;
            // A null function or an unlisted name returns false before anything is added.
            switch (rfcFunction?.Name)
            {
                case "RFC_READ_TABLE":
                    outIncrement = 512;
                    rfcFunction.Exports.Add("GET_SORTED", RFCTYPE.RFCTYPE_CHAR, LengthFactor);
                    break;
                case "/SAPDS/RFC_READ_TABLE":
                case "/BODS/RFC_READ_TABLE":
                case "Z_AW_RFC_READ_TABLE":
                    outIncrement = 2048;
                    break;

                case "Z_XTRACT_IS_TABLE":
                    outIncrement = 8000;
                    rfcFunction.Exports.Add("ORDERBY", RFCTYPE.RFCTYPE_CHAR, 512 * LengthFactor);
                    break;
                default:
                    return false;
            }

            // If the shared signature fails, the DATA table is not added.
            if (!base.TryAddSignature(rfcFunction)) return false;

            rfcFunction.Tables.Add(new RFCTable(OutTableName, CreateDataColumns(outIncrement)));
            return true;
        }

        protected override bool CheckAndFixSignature(RFCFunction rfcFunction)
        {
            if (!base.CheckAndFixSignature(rfcFunction)) return false;

            if (!rfcFunction.Tables.Contains(OutTableName)) return false;

            // RfcReadTableResult casts this first column to byte[] when a row is selected.
            rfcFunction.Tables[OutTableName].Columns[0].Type = RFCTYPE.RFCTYPE_BYTE;
            return true;
        }
    }
}
