using System.Text;

namespace ERPConnect
{
    /// <summary>
    /// The character encoding and byte order of the data an SAP system sends.
    /// </summary>
    public sealed class SAPEncodingInfo
    {
        public static readonly SAPEncodingInfo DefaultLittleEndian = new("1100", 28591, false);
        public static readonly SAPEncodingInfo DefaultBigEndian = new("1100", 28591, true);
        public static readonly SAPEncodingInfo UTF16LittleEndian = new("4103", 1200, false);
        public static readonly SAPEncodingInfo UTF16BigEndian = new("4102", 1201, true);

        private readonly int codePage;

        private SAPEncodingInfo(string sapCodepage, int codePage, bool isBigEndian)
        {
            SapCodepage = sapCodepage;
            this.codePage = codePage;
            IsBigEndian = isBigEndian;
        }

        /// <summary>
        /// The SAP code page number, e.g. 4103 for UTF-16 little endian.
        /// </summary>
        public string SapCodepage { get; }

        public bool IsBigEndian { get; }

        public bool IsUnicode => codePage is 1200 or 1201;

        public Encoding GetEncoding() => Encoding.GetEncoding(codePage);

        /// <summary>
        /// Maps an SAP code page to its encoding; code pages other than 4102/4103 are read as
        /// Latin-1 in the given byte order.
        /// </summary>
        public static SAPEncodingInfo FromSapCodepage(string sapCodepage, bool isBigEndian) => sapCodepage?.Trim() switch
        {
            "4102" => UTF16BigEndian,
            "4103" => UTF16LittleEndian,
            _ => isBigEndian ? DefaultBigEndian : DefaultLittleEndian,
        };

        public override string ToString() => SapCodepage + (IsBigEndian ? " BE" : " LE");
    }
}
