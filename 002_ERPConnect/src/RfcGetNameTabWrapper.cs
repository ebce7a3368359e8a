using System;
using System.Collections.Generic;
using System.Linq;

namespace ERPConnect
{
    // RFC_GET_NAMETAB provides the "data dictionary" for structures and tables
    readonly struct RfcGetNameTabWrapper
    {
        private const string RfcFunctionName = "RFC_GET_NAMETAB";
        private const string KeyTabName = "TABNAME";
        private const string KeyHeader = "HEADER";
        private const string KeyNameTab = "NAMETAB";

        // The actual RFC function that is wrapped
        private readonly RFCFunction rfcFunction;

        //"old" ( < 6.20 ) and "new" layout of RFC_GET_NAMETAB differentiate by a few bytes in the
        //structure definition. Thus we remember what version we are dealing with here.
        private readonly bool isNewVersion;

        public IR3Connection Connection { get; }

        // Sets parameter tabname (only applicative in case of a "old" RFC_GET_NAMETAB (before Basis 7.2))
        internal string TableName { set => rfcFunction.Exports[KeyTabName].ParamValue = value; }

        internal X030L Header
        {
            get
            {
                var header = (RFCStructure)rfcFunction.Imports[KeyHeader].ParamValue;
                return new X030L(in header);
            }
        }

        internal IList<X031L> NameTab { get; }

        internal void Execute()
        {
            rfcFunction.Execute();
            // Lambdas inside a struct cannot capture this, so the field is copied to a local
            // before the Select.
            bool tmpIsNewVersion = isNewVersion;

            // Clearing first makes each Execute replace the previous rows instead of appending.
            // The struct is readonly, but the list it references can still change.
            NameTab.Clear();

            foreach (var nameRecord in rfcFunction.Tables[KeyNameTab].Rows
                .Select(row => new X031L(in row, tmpIsNewVersion)))
            {
                NameTab.Add(nameRecord);
            }
        }

        internal RfcGetNameTabWrapper(in IR3Connection connection)
        {
            NameTab = new List<X031L>();

            Connection = connection;
            // sizeof(char) is 2, so TABNAME is 30 bytes, or 60 on a Unicode connection.
            int charSizeMultiplier = connection.IsUnicode ? 2 : 1;

            rfcFunction = new RFCFunction(connection, RfcFunctionName);

            // parameters used for old version of RFC_GET_NAMETAB
            rfcFunction.Exports.Add(KeyTabName, RFCTYPE.CHAR, sizeof(char) * 15 * charSizeMultiplier);

            // parameters used in current version of RFC_GET_NAMETAB
            isNewVersion = DetermineNewVersion(in connection);
            // isNewVersion must be set before these structures are built, since their layout
            // depends on it.
            rfcFunction.Imports.Add(KeyHeader, X030L.CreateStructure(connection.IsUnicode, isNewVersion));
            rfcFunction.Tables.Add(new RFCTable(KeyNameTab, X031L.CreateStructure(connection.IsUnicode, isNewVersion)));
        }

        private static bool DetermineNewVersion(in IR3Connection connection)
        {
            // ERP 6.0 may have Patch Level higher than 620, but these are still based on version 45B
            // Sometimes PartnerRelease is defined as 6.00, sometimes as 600.
            string partnerRelease = connection.PartnerRelease.Replace(".", "");

            // "6.20" becomes 620, while "6.00" becomes 600 and counts as old.
            if (int.TryParse(partnerRelease, out int released))
            {
                return released >= 620;
            }

            // A non-numeric release counts as new only when it is "72L", ignoring case and
            // surrounding whitespace.
            return string.Compare(partnerRelease.Trim(), "72L", StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Lengths 2 and 4 are read big-endian, e.g. {0x01, 0x00} gives 256. Lengths other than 1,
        /// 2 and 4 throw.
        /// </summary>
        internal static int BigEndianToShortOrInt(byte[] bytes)
        {
            return bytes.Length switch
            {
                1 => bytes[0],
                2 => BigEndianToShort(bytes),
                4 => BigEndianToInt(bytes),
                _ => throw new ArgumentOutOfRangeException(nameof(bytes), $"Byte arrays of length {bytes.Length} are not supported."),
            };
        }

        private static short BigEndianToShort(byte[] bytes)
        {
            // The checked cast throws OverflowException for values above 0x7FFF, e.g. {0x80,
            // 0x00}, instead of returning a negative short.
            return checked((short)((bytes[0] << 8) | bytes[1]));
        }

        private static int BigEndianToInt(byte[] bytes)
        {
            // Unchecked, so a first byte of 0x80 or more yields a negative int.
            return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
        }
    }
}
