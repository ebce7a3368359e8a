/*
 * Turns the DTO into an IndirectlyFollowsFilter, accepting either the Values/InvertedValues lists
 * or the deprecated single Edge, but not both.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

public record IndirectlyFollowsFilterDto : NullableEdgeFilterDtoV1
{
    public override FilterKind Kind => FilterKind.IndirectlyFollowsFilter;
    public override IndirectlyFollowsFilter ToModel(IAppObjectResolver resolver)
    {
        #pragma warning disable CS0612
        if (Values.Count == 0 && InvertedValues.Count == 0 && Edge == null)
            throw new BadRequestException(ErrorMessageKeys.FilterValuesRequired);

        if (Values.Count > 0 || InvertedValues.Count > 0)
        {
            if (Edge != null)
            {
                throw new BadRequestException(ErrorMessageKeys.UsingDeprecatedProperty);
            }
            
            return new IndirectlyFollowsFilter(Values, InvertedValues, resolver.GetProcess(ProcessId), Invert);
        }
        
        // The deprecated Edge becomes the only positive value with no inverted values, and Invert
        // still applies.
        return new IndirectlyFollowsFilter(new[] { Edge }.ToList(), [], resolver.GetProcess(ProcessId), Invert);
        #pragma warning restore CS0612
    }
}
