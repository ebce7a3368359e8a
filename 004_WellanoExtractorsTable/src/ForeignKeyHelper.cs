/*
 * Reads the rows of DD08L whose TABNAME equals a given table's name and turns each row into a
 * ForeignKeyRelation holding the table, field and check table names. GetForeignKeyFieldsForTable
 * builds the where text, runs QuickReadTable.Read over three columns with a cap of 500 rows, and
 * copies the result rows in order. A null result gives an empty list.
 */
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
    using System;
    using System.Collections.Generic;

    using Wellano.Common;

    using ERPConnect;

    internal sealed class ForeignKeyRelation
    {
        public string TabName { get; private set; }
        
        public string FieldName { get; private set; }
        
        public string CheckTable { get; private set; }

        public ForeignKeyRelation(string tabName, string fieldName, string checkTable)
        {
            TabName = tabName;
            FieldName = fieldName;
            CheckTable = checkTable;
        }
    }

    internal static class ForeignKeyHelper
    {
        public static IList<ForeignKeyRelation> GetForeignKeyFieldsForTable(IR3Connection connection, Table table)
        {
            if (connection == null) { throw new ArgumentNullException(nameof(connection)); }
            if (table == null) { throw new ArgumentNullException(nameof(table)); }
            // The name is inserted into the where text, so an empty name is rejected before any
            // query is built.
            if (string.IsNullOrEmpty(table.Name)) { throw new ArgumentNullOrEmptyException(nameof(table.Name)); }

            const string tabName = "TABNAME";
            const string fieldName = "FIELDNAME";
            const string checkTable = "CHECKTABLE";
            const string dd08lTable = "DD08L";
            const int ddo8lMaxRows = 500;

            string[] columns = new string[] { tabName, fieldName, checkTable };
            // Single quotes are doubled, so a name like O'X becomes TABNAME = 'O''X' and stays one
            // literal.
            string where = tabName + " = \'" + table.Name.Replace("'", "''") + "\'";

            IResultTableNamedColumns queryResult = QuickReadTable.Read(connection, null, dd08lTable,
                columns, where, ddo8lMaxRows);
            
            if (queryResult == null) { return new List<ForeignKeyRelation>(0); }

            // The list capacity is sized to the row count.
            List<ForeignKeyRelation> list = new List<ForeignKeyRelation>(queryResult.RowsCount);
            for (int rowIndex = 0; rowIndex < queryResult.RowsCount; ++rowIndex)
            {
                // GetValue reads from the selected row, so the index must be set before the three
                // reads for that row.
                queryResult.SelectedRowIndex = rowIndex;
                ForeignKeyRelation relation = new ForeignKeyRelation((string)queryResult.GetValue(tabName),
                    (string)queryResult.GetValue(fieldName), (string)queryResult.GetValue(checkTable));
                list.Add(relation);
            }

            return list;
        }
    }
}
