/*
 * Pairs a string-values filter DTO with the model it produces. The DTO resolves its dimension
 * through the resolver and builds a text-typed value filter over the given values.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Filters;

public record StringValueFilterDto : ValueFilterDto<string>
{
    public override ValuesType Type => ValuesType.StringValues;

    public override StringValueFilter ToModel(IAppObjectResolver resolver)
        => new(resolver.GetField(Dimension), Values, Invert);
}

public class StringValueFilter(IField dimension, IReadOnlyCollection<string> values, bool invert)
    : ValueFilter<string>(dimension, values, new DataTypeText(), invert)
{
    /// <summary>
    /// The text-compare fallback is on for every field whose database column type is not Text.
    /// </summary>
    protected override bool FallbackToTextCompare => Dimension.DatabaseType != ColumnDataType.Text;
}
