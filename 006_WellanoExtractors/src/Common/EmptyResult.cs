/*
 * Result table with no rows, whose column count is fixed at construction and defaults to 0.
 */
using System;

namespace Wellano.Extractors.Common
{
    public class EmptyResult : BaseResult, IResultTableNamedColumns
    {
        private readonly int columnsCount;

        /// <summary>
        /// With RowsCount 0, SelectedRowIndex accepts only null, so both GetValue overloads throw
        /// "No row selected" unless the protected RowIndex field is set directly.
        /// </summary>
        public override int RowsCount => 0;

        public override int ColumnsCount => columnsCount;

        public EmptyResult()
        {
            columnsCount = 0;
        }

        public EmptyResult(int columnsCount)
        {
            this.columnsCount = columnsCount;
        }

        public override object GetValue(int columnIndex)
        {
            EnsureGetValueParameters(columnIndex);
            throw new InvalidOperationException("Result is empty");
        }

        public object GetValue(string columnName)
        {
            if (!SelectedRowIndex.HasValue)
            {
                throw new InvalidOperationException("No row selected");
            }
            throw new InvalidOperationException("Result is empty");
        }

        /// <summary>
        /// The copy keeps the column count but starts with no row selected.
        /// </summary>
        public override IResultTable ShallowCopy()
        {
            return new EmptyResult(ColumnsCount);
        }
    }
}
