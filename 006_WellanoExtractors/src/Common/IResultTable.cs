using System.Collections.Generic;

namespace Wellano.Extractors.Common
{
    /// <summary>
    /// A table of extracted values read row by row: select a row, then read its cells.
    /// </summary>
    public interface IResultTable
    {
        int ColumnsCount { get; }

        int RowsCount { get; }

        /// <summary>
        /// The row GetValue reads from; null when no row is selected.
        /// </summary>
        int? SelectedRowIndex { get; set; }

        object GetValue(int columnIndex);

        /// <summary>
        /// A copy sharing the data, with a row selection of its own.
        /// </summary>
        IResultTable ShallowCopy();
    }

    /// <summary>
    /// A result table whose cells can also be read by column name.
    /// </summary>
    public interface IResultTableNamedColumns : IResultTable
    {
        object GetValue(string columnName);
    }

    /// <summary>
    /// A result table that converts the values or columns of an inner table.
    /// </summary>
    public interface IConversionResult : IResultTable
    {
        IResultTable InnerTable { get; set; }

        /// <summary>
        /// The columns as they look after this conversion.
        /// </summary>
        IEnumerable<ResultColumn> ConvertColumns();
    }
}
