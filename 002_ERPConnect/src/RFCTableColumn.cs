namespace ERPConnect
{
    /// <summary>
    /// One field of a table row or structure: its type, its length in bytes and its offset in the
    /// row buffer.
    /// </summary>
    public class RFCTableColumn
    {
        public RFCTableColumn(string name, int length, RFCTYPE type)
            : this(name, length, 0, type)
        {
        }

        public RFCTableColumn(string name, int length, int decimals, RFCTYPE type)
        {
            Name = name;
            Length = length;
            Decimals = decimals;
            Type = type;
        }

        public string Name { get; }

        public int Length { get; set; }

        public int Decimals { get; set; }

        public RFCTYPE Type { get; set; }

        public int Offset { get; set; }

        /// <summary>
        /// Set for tables whose line type is a single field rather than a structure.
        /// </summary>
        public bool IsNonStructureLineType { get; set; }

        /// <summary>
        /// The fields of a table or structure column.
        /// </summary>
        public RFCTableColumnCollection? NestedColumns { get; set; }

        public RFCTableColumn Clone() => (RFCTableColumn)MemberwiseClone();

        public override string ToString() => $"{Name} {Type}({Length},{Decimals})@{Offset}";
    }
}
