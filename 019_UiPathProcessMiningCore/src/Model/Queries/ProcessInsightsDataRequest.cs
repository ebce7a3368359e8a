/*
 * Turns a process-insights request DTO into a request bound to an app model, after checking it.
 * The public FromDto rejects a metric list that is empty or longer than ten, and any metric whose
 * expression is not numeric, date, time or duration. It then parses the filters and builds the
 * request with shared static query builder and formatter instances.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Unknown JSON properties in the request body make Newtonsoft deserialization fail instead of
/// being ignored.
/// </summary>
[Newtonsoft.Json.JsonObject(MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Error)]
public class ProcessInsightsDataRequestDto : DataRequestDtoBase
{
    public ProcessId ProcessId { get; set; }
    public IList<MetricDto> Metrics { get; init; } = new List<MetricDto>();
}

public record ProcessInsightsDataRequest(AppModel App,
                                         IDataQueryBuilder Builder,
                                         IRecordsToResponseFormatter Formatter)
    : DataRequestBase(App, Builder, Formatter)
{
    /// <summary>
    /// These are hardcoded builders and formatters since it's hard to generalise the query logic for
    /// different metrics the way that Orchestrator did (having all metrics returned for all processes)
    /// </summary>
    private static readonly ProcessInsightsDataRecordsToResponseFormatter ProcessInsightsDataFormatter = new();
    /// <summary>
    /// One instance of each is shared by every request that FromDto creates.
    /// </summary>
    private static readonly ProcessInsightsDataQueryBuilder ProcessInsightsDataQueryBuilder = new();

    public ProcessId ProcessId { get; set; }

    public IList<MetricDto> Metrics { get; private init; } = new List<MetricDto>();

    public static ProcessInsightsDataRequest FromDto(ProcessInsightsDataRequestDto req, AppModel appModel)
    {
        if (req.Metrics.Count == 0)
        {
            throw new BadRequestException(ErrorMessageKeys.NoMetricsInProcessInsights);
        }

        // Ten is the upper bound: a request with 10 metrics passes, and one with 11 is rejected.
        if (req.Metrics.Count > 10)
        {
            throw new BadRequestException(ErrorMessageKeys.TooManyMetricsInProcessInsights);
        }

        // Each metric is parsed against the app model only to check its data kind; the parsed
        // result is discarded, and the raw DTOs are what gets stored.
        foreach (var metricDto in req.Metrics)
        {
            var metric = Metric.FromDto(metricDto, appModel);
            if (metric.Expression.DataKind is not (DataKind.Numeric or DataKind.Date or DataKind.Time or DataKind.Duration))
            {
                // The error carries the id of the first failing metric.
                throw new BadRequestException(ErrorMessageKeys.ProcessInsightsMetricMustBeNumeric, new Dictionary<string, string> { ["metricId"] = metricDto.Id });
            }
        }

        // Filters are parsed only after every metric check passes, so metric errors are reported
        // first.
        return FromDto(req, appModel, FilterSpec.FromDto(req.Filters, appModel));
    }

    private static ProcessInsightsDataRequest FromDto(ProcessInsightsDataRequestDto req,
                                                      AppModel appModel,
                                                      FilterSpec filterSpec)
    {
        return new ProcessInsightsDataRequest(appModel, ProcessInsightsDataQueryBuilder, ProcessInsightsDataFormatter)
        {
            ProcessId = req.ProcessId,
            Filters = filterSpec,
            Metrics = req.Metrics
        };
    }

    /// <summary>
    /// Remember to update frontend constants map, and processinsights_query.sql when adding / removing
    /// </summary>
    public static string GetMetricName(ProcessInsightsMetric metric)
    {
        // The enum name is lowercased with the invariant culture, so the result does not vary with
        // the server locale, and is then passed through QueryConstants.InternalName.
        return QueryConstants.InternalName(metric.ToString().ToLower((CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// Nothing is checked here; the count and data-kind checks run in the public FromDto.
    /// </summary>
    public override void ValidateRequest()
    {
    }

    protected override IReadOnlyList<IField> GetGroupByFields()
    {
        // Any call throws, because this request type does not support it.
        throw new NotSupportedException();
    }

    protected override ISet<IField> GetOutputFields()
    {
        throw new NotSupportedException();
    }
}
