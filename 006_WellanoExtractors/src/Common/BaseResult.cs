/*
 * Abstract base for row-at-a-time results: a caller picks a row through SelectedRowIndex, then
 * subclasses read cells by column index after calling EnsureGetValueParameters.
 */
using System;

namespace Wellano.Extractors.Common
{
	public abstract class BaseResult : IResultTable
	{
		public virtual int ColumnsCount { get; protected set; }
		public virtual int RowsCount { get; protected set; }

		public abstract object GetValue(int columnIndex);

		public abstract IResultTable ShallowCopy();

		protected int? RowIndex;

		public virtual int? SelectedRowIndex
		{
			get { return RowIndex; }
			set
			{
				if (value.HasValue)
				{
					int v = value.Value;
					// Valid rows run from 0 to RowsCount - 1, so with RowsCount 0 only null is
					// accepted.
					if (0 > v || RowsCount <= v)
					{
						throw new ArgumentOutOfRangeException(nameof(value));
					}
					RowIndex = v;
				}
				else
				{
					RowIndex = null;
				}
			}
		}

		protected void EnsureGetValueParameters(int columnIndex)
		{
			if (!SelectedRowIndex.HasValue)
			{
				throw new InvalidOperationException("No row selected");
			}
			if (0 > columnIndex || ColumnsCount <= columnIndex)
			{
				throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, null);
			}
		}
	}
}
