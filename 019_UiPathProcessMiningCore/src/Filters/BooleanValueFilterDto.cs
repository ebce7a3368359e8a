/*
 * Builds a BooleanValueFilter from this transport record by resolving the dimension through the
 * resolver and passing Values and Invert through unchanged.
 */
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

public record BooleanValueFilterDto : ValueFilterDto<bool?>
{
    public override ValuesType Type => ValuesType.BooleanValues;

    public override BooleanValueFilter ToModel(IAppObjectResolver resolver) =>
        new(resolver.GetField(Dimension), Values, Invert);
}
