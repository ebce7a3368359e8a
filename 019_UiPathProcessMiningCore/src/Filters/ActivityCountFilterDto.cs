/*
 * Serializable activity-count filter that ToModel turns into an ActivityCountFilter, looking up
 * the inherited process id through the resolver and passing the activity, range and invert flag
 * unchanged.
 */
using System;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Filters;

public record ActivityCountFilterDto : ProcessFilterDto
{
    public override FilterKind Kind => FilterKind.ActivityCountFilter;
 
    public string Activity { get; init; } = string.Empty;
    /// <summary>
    /// The default range is built from two nulls and false, so ToModel never receives a null range
    /// when none is set.
    /// </summary>
    public FilterRange<int, DataTypeNumeric> Range { get; init; } = new FilterRange<int, DataTypeNumeric>(null, null, false);

    public override ActivityCountFilter ToModel(IAppObjectResolver resolver)
        => new ActivityCountFilter(
            resolver.GetProcess(ProcessId),
            Activity,
            Range,
            Invert);
}
