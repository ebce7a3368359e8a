/*
 * Builds a call to the connection's table-reading function and sends the table name, row limit,
 * where clause and field list. After executing it, cuts each returned text line into fields at the
 * offsets and lengths found in FIELDS. Set TableName, WhereClause, RowCount and the fields before
 * calling Run. Result is replaced only when a run reaches its end, so a failing call leaves the
 * previous result in place.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ERPConnect.Utils
{
    /// <summary>
    /// Reads the selected fields of a table through the connection's table reading function
    /// (RFC_READ_TABLE by default) into a DataTable of text columns.
    /// </summary>
    public class ReadTable
    {
        private readonly IR3Connection connection;
        /// <summary>
        /// Names are sent as FIELDS rows in the order they were added; duplicates are sent as
        /// given.
        /// </summary>
        private readonly List<string> fields = new();

        public ReadTable(IR3Connection connection)
        {
            this.connection = connection;
        }

        public string TableName { get; set; } = string.Empty;

        public string WhereClause { get; set; } = string.Empty;

        /// <summary>
        /// At most this many rows; 0 reads all.
        /// </summary>
        public int RowCount { get; set; }

        public DataTable Result { get; private set; } = new();

        public void AddField(string fieldName) => fields.Add(fieldName);

        public void Run()
        {
            // Column lengths are in bytes. For example, QUERY_TABLE holds 30 characters, which is
            // 30 bytes, or 60 on a Unicode connection.
            int charSize = connection.IsUnicode ? 2 : 1;
            string name = string.IsNullOrEmpty(connection.ReadTableFunctionName) ? "RFC_READ_TABLE" : connection.ReadTableFunctionName;
            var function = new RFCFunction(connection, name);
            function.Exports.Add("QUERY_TABLE", RFCTYPE.CHAR, 30 * charSize).ParamValue = TableName;
            function.Exports.Add("ROWCOUNT", RFCTYPE.INT).ParamValue = RowCount;
            // The collection initializers call the column collection's Add, so each column is
            // placed directly after the previous one.
            var options = function.Tables.Add("OPTIONS", new RFCTableColumnCollection { { "TEXT", 72 * charSize, RFCTYPE.CHAR } });
            var fieldsTable = function.Tables.Add("FIELDS", new RFCTableColumnCollection
            {
                { "FIELDNAME", 30 * charSize, RFCTYPE.CHAR },
                { "OFFSET", 6 * charSize, RFCTYPE.NUM },
                { "LENGTH", 6 * charSize, RFCTYPE.NUM },
                { "TYPE", charSize, RFCTYPE.CHAR },
                { "FIELDTEXT", 60 * charSize, RFCTYPE.CHAR },
            });
            var data = function.Tables.Add("DATA", new RFCTableColumnCollection { { "WA", 512 * charSize, RFCTYPE.CHAR } });

            // The where clause goes in lines of at most 72 characters.
            for (int i = 0; i < WhereClause.Length; i += 72)
            {
                // For example, a 150-character clause gives rows of 72, 72 and 6 characters. An
                // empty clause adds no rows.
                options.AddRow()["TEXT"] = WhereClause.Substring(i, System.Math.Min(72, WhereClause.Length - i));
            }

            foreach (var field in fields)
            {
                fieldsTable.AddRow()["FIELDNAME"] = field;
            }

            connection.Execute(function);

            var result = new DataTable(TableName);
            // Before the call, only FIELDNAME was set on these rows. OFFSET and LENGTH are read
            // from what the executed function left in FIELDS, so the layout follows the reply, not
            // the request.
            var layout = fieldsTable.Select(row => (
                Name: ((string)row["FIELDNAME"]).Trim(),
                Offset: AbapString.ParseUnsignedInteger((string)row["OFFSET"]),
                Length: AbapString.ParseUnsignedInteger((string)row["LENGTH"]))).ToList();
            foreach (var column in layout)
            {
                result.Columns.Add(column.Name, typeof(string));
            }

            foreach (var row in data)
            {
                string line = (string)row["WA"];
                // Each DATA line becomes one DataTable row, with values in the same order as the
                // columns added above.
                result.Rows.Add(layout.Select(c => (object)Field(line, c.Offset, c.Length)).ToArray());
            }

            Result = result;
        }

        /// <summary>
        /// An offset past the line's end gives an empty string, and the length is cut to what
        /// remains. For example, a 10-character line with offset 8 and length 5 gives characters 8
        /// and 9. Trailing blanks are trimmed; leading blanks are kept.
        /// </summary>
        private static string Field(string line, int offset, int length) =>
            offset >= line.Length ? string.Empty : line.Substring(offset, System.Math.Min(length, line.Length - offset)).TrimEnd();
    }
}
