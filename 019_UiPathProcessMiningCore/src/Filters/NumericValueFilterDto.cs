/*
 * Serializable form of a numeric value filter. ToModel resolves the dimension reference into a
 * field and copies Values and Invert into a NumericValueFilter.
 */
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

public record NumericValueFilterDto : ValueFilterDto<decimal?>
{
    public override ValuesType Type => ValuesType.NumericValues;

    public override NumericValueFilter ToModel(IAppObjectResolver resolver) => new(resolver.GetField(Dimension), Values, Invert);
}
