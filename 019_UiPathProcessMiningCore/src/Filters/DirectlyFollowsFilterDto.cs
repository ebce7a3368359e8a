/*
 * Builds a DirectlyFollowsFilter model from this request and resolves the process and its tables
 * by ProcessId. The request gives either the Values and InvertedValues lists or one Edge. It is
 * rejected with a BadRequestException if it gives neither, or if it gives an Edge together with a
 * list.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using ErrorMessageKeys = UiPath.ProcessMining.Core.ExceptionHandling.ErrorMessageKeys;

namespace UiPath.ProcessMining.Core.Filters;

public record DirectlyFollowsFilterDto : NullableEdgeFilterDtoV1
{
    [JsonProperty("Type")]
    private readonly object? _deprecated;

    public override FilterKind Kind => FilterKind.DirectlyFollowsFilter;

    public override DirectlyFollowsFilter ToModel(IAppObjectResolver resolver)
    {
        if (Values.Count == 0 && InvertedValues.Count == 0 && Edge == null)
            throw new BadRequestException(ErrorMessageKeys.FilterValuesRequired);

        // When either list has entries, the lists and Invert are passed through unchanged.
        if (Values.Count > 0 || InvertedValues.Count > 0)
        {
            if (Edge != null)
            {
                throw new BadRequestException(ErrorMessageKeys.UsingDeprecatedProperty);
            }

            return new DirectlyFollowsFilter(
                resolver.GetProcess(ProcessId),
                resolver.GetProcessTables(ProcessId),
                Values,
                InvertedValues,
                Invert);
        }

        IProcessDefinition process = resolver.GetProcess(ProcessId);
        IProcessTables processTables = resolver.GetProcessTables(ProcessId);

        // Only reached when both lists are empty, so the first check ensures Edge is not null.
        // That edge becomes the only value: Edge("A","B") gives values [A→B] and no inverted
        // values.
        return new DirectlyFollowsFilter(
            process,
            processTables,
            [ this.Edge! ],
            [],
            Invert);
    }
}
