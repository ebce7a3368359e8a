using System;
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

/// <summary>Converter intended for Stage extraction source. We can safely replace .NET <see langword="null"/>
/// references with <see cref="DBNull.Value"/>, because no further processing will be needed, and
/// <see cref="DBNull.Value"/> is a less surprising value to return from <see cref="IResultTable"/>.</summary>
public sealed class NullAsDbNull : ValueConversionResult
{
    /// <summary>
    /// Meant to be the last converter in a chain, since the other converters test for null and not
    /// DBNull.
    /// </summary>
    public NullAsDbNull(in IResultTable innerTable, in IList<ResultColumn> resultColumns)
        : base(innerTable, resultColumns) { }

    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn) => new ResultColumn(resultColumn);

    /// <summary>
    /// Every null cell becomes DBNull.Value and every other value is returned unchanged.
    /// </summary>
    protected override object? ConvertValue(in ResultColumn resultColumn, in object? value) => value ?? DBNull.Value;
}
