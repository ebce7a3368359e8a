using System.Linq;

namespace ERPConnect
{
    /// <summary>
    /// One row of field values laid out by a column collection: a table line or a structured
    /// parameter. Assigned values are converted to the column's type.
    /// </summary>
    public class RFCStructure
    {
        private readonly object[] values;

        public RFCStructure(RFCTableColumnCollection columns)
        {
            Columns = columns;
            values = columns.Select(NewValue).ToArray();
        }

        public RFCTableColumnCollection Columns { get; }

        /// <summary>
        /// Table and structure fields with nested columns start as an empty table or row.
        /// </summary>
        private static object NewValue(RFCTableColumn column) => column.NestedColumns switch
        {
            null => RFCValue.Default(column.Type),
            var nested when column.Type == RFCTYPE.TABLE => new RFCTable(column.Name, nested),
            var nested => new RFCStructure(nested),
        };

        public object this[int index]
        {
            get => values[index];
            set => values[index] = RFCValue.Coerce(Columns[index].Type, value);
        }

        public object this[string name]
        {
            get => values[Columns.GetIndex(name)];
            set => this[Columns.GetIndex(name)] = value;
        }

        public RFCStructure Clone()
        {
            var copy = new RFCStructure(Columns);
            values.CopyTo(copy.values, 0);
            return copy;
        }

        public override string ToString() => string.Join("|", values);
    }
}
