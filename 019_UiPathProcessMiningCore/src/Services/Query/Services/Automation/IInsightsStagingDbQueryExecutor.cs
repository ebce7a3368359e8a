using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

/// <summary>
/// Runs queries on the insights staging database, where the automation data lands.
/// </summary>
public interface IInsightsStagingDbQueryExecutor : IInsightsQueryExecutor;
