/*
 * Matches an integer dimension against a set of values, using the numeric data type;
 * ActivityFilter builds it for both of its lists.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Filters;

internal class IntValueFilter : ValueFilter<int>
{
    public IntValueFilter(IField dimension, IReadOnlyCollection<int> values, bool invert)
        : base(dimension, values, new DataTypeNumeric(), invert)
    {
    }

    /// <summary>
    /// Values are compared as text whenever the column's database type is not Number.
    /// </summary>
    protected override bool FallbackToTextCompare => Dimension.DatabaseType != ColumnDataType.Number;
}
