using System.Collections.ObjectModel;

namespace ERPConnect
{
    /// <summary>
    /// The rows of a table, all laid out by the table's columns.
    /// </summary>
    public class RFCStructureCollection : Collection<RFCStructure>
    {
        public RFCStructureCollection(RFCTableColumnCollection columns)
        {
            Columns = columns;
        }

        public RFCTableColumnCollection Columns { get; }

        /// <summary>
        /// The value of a column in a row.
        /// </summary>
        public object this[int row, int column] => this[row][column];

        public object this[int row, string column] => this[row][column];

        /// <summary>
        /// Appends an empty row, filled with each column's default, and returns it.
        /// </summary>
        public RFCStructure Add()
        {
            var row = new RFCStructure(Columns);
            Add(row);
            return row;
        }
    }
}
