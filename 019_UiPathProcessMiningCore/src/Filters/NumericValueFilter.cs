/*
 * Value filter for nullable decimals that are sent to the query as floats, with a switch to text
 * comparison when the column's stored type isn't numeric.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Filters;

public class NumericValueFilter : ValueFilter<decimal?>
{
    public NumericValueFilter(IField dimension, IReadOnlyCollection<decimal?> values, bool invert) : base(dimension, values, new DataTypeFloat(), invert)
    {
    }

    /// <summary>
    /// A Text column, for example, gives true; Number and Float columns give false.
    /// </summary>
    protected override bool FallbackToTextCompare => Dimension.DatabaseType is not ColumnDataType.Number and not ColumnDataType.Float;
}
