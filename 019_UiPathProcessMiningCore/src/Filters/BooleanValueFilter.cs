/*
 * Matches a dimension against a set of nullable booleans through ValueFilter, using the boolean
 * data type for the values.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class BooleanValueFilter : ValueFilter<bool?>
{
    public BooleanValueFilter(IField dimension, IReadOnlyCollection<bool?> values, bool invert)
        : base(dimension, values, new DataTypeBoolean(), invert)
    {
    }

    /// <summary>
    /// A comparison on the text form is used whenever the column's database type is not Boolean.
    /// </summary>
    protected override bool FallbackToTextCompare => Dimension.DatabaseType != ColumnDataType.Boolean;
}
