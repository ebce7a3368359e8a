/*
 * A category, Deviation or Inefficiency, and one metric, CaseCount.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

public enum ProcessInsightsCategory
{
    Deviation,
    Inefficiency,
}

public enum ProcessInsightsMetric
{
    CaseCount
}
