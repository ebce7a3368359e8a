/*
 * Holds a heatmap animation data request for an app and checks it before a query is built. FromDto
 * builds a filter from the DTO's filters and hands it to the overload that takes an explicit
 * filter. ValidateRequest checks the split points first and then runs the base validation. The
 * group-by, output and all-fields overrides return the group-by fields, with the count field added
 * for output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Constants;
using System.Globalization;

namespace UiPath.ProcessMining.Core.Model.Queries;

public partial record AnimationHeatmapDataRequest(AppModel App, IDataQueryBuilder Builder, IRecordsToResponseFormatter Formatter)
    : DataRequestBase(App, Builder, Formatter)
{
    private static readonly AnimationHeatmapDataRecordsToResponseFormatter AnimationHeatmapDataFormatter = new();
    private static readonly AnimationHeatmapDataQueryBuilder AnimationHeatmapDataQueryBuilder = new();

    public IReadOnlyList<IField> GroupBy { get; init; } = Array.Empty<IField>();
    /// <summary>
    /// ValidateRequest accepts 1 to 100 entries, in non-decreasing order.
    /// </summary>
    public IList<DateTime> IntervalSplitPoints { get; init; } = new List<DateTime>();
    public IField CountField { get; init; } = null!;
    public IField StartTimeField { get; init; } = null!;
    public IField EndTimeField { get; init; } = null!;
    public HeatmapExecutionStrategy ExecutionStrategy { get; init; }
    
    public static AnimationHeatmapDataRequest FromDto(AnimationHeatmapDataRequestDto req, AppModel appModel)
    {
        // The filter is built from the DTO's own filters and is passed on as the default filter.
        var defaultFilter = FilterSpec.FromDto(req.Filters, appModel);
        
        return FromDto(req, appModel, defaultFilter);
    }
    
    public override void ValidateRequest()
    {
        // The limit is inclusive, so 100 points pass and 101 are rejected.
        if (IntervalSplitPoints.Count > 100)
        {
            throw new BadRequestException(ErrorMessageKeys.TooManySplitPoints, new Dictionary<string, string>
            {
                ["value"] = 100.ToString(),
            });
        }

        if (IntervalSplitPoints.Count < 1)
        {
            throw new BadRequestException(ErrorMessageKeys.TooFewSplitPoints);
        }

        // check that are sorted
        var idx = IntervalSplitPoints
            .Zip(IntervalSplitPoints.Skip(1), (prev, next) => new { prev, next })
            .Select((pair, index) => new { pair, index = index + 1 })
            .FirstOrDefault(item => item.pair.prev > item.pair.next);
        // The reported number is the index of the later value in the first pair that is out of
        // order. For [t1, t3, t2] with t1 < t2 < t3, the pair (t3, t2) fails and binNo is 2. Equal
        // neighbours pass because only a strictly greater predecessor fails.
        if (idx is not null)
        {
            throw new BadRequestException(ErrorMessageKeys.BinsNotSorted, new Dictionary<string, string>
            {
                ["binNo"] = idx.index.ToString(CultureInfo.InvariantCulture),
            });
        }
        
        // Base checks run only after the split points pass.
        base.ValidateRequest();
    }
    
    public static string GetHeatmapMetricName(HeatmapMetrics metric)
    {
        // The metric name is lowercased with the invariant culture so the result does not depend
        // on the thread culture.
        return QueryConstants.InternalName(metric.ToString().ToLower(CultureInfo.InvariantCulture));
    }


    protected override IReadOnlyList<IField> GetGroupByFields()
    {
        return GroupBy;
    }

    protected override ISet<IField> GetOutputFields()
    {
        // A set is used, so a count field that is also a group-by field appears only once.
        var fields = new HashSet<IField>(GroupBy);
        fields.UnionWith(new [] { CountField });
        
        return fields;
    }

    protected override IEnumerable<IField> GetAllFields()
    {
        // The start and end time fields are not among the fields returned here.
        return GetOutputFields();
    }
}
