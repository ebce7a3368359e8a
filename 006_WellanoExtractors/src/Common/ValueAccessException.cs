/*
 * Wraps an error raised while reading or converting one cell and keeps that cell's row and column
 * indexes. The message puts the row first, e.g. "row 3, column 1", although the constructors take
 * the column first.
 */
using System;

namespace Wellano.Extractors.Common;

public sealed class ValueAccessException : Exception
{
    public int ColumnIndex { get; }
    public int RowIndex { get; }

    public ValueAccessException(int columnIndex, int rowIndex, Exception innerException)
        : base("Error while accessing value of row " + rowIndex + ", column " + columnIndex, innerException)
    {
        ColumnIndex = columnIndex;
        RowIndex = rowIndex;
    }

    public ValueAccessException(int columnIndex, int rowIndex, string valueRaw, Exception innerException)
        : base("Error while converting value '" + valueRaw + "' of row " + rowIndex + ", column " + columnIndex, innerException)
    {
        ColumnIndex = columnIndex;
        RowIndex = rowIndex;
    }
}
