using System.Collections.Generic;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Data model for the process mining application.
/// </summary>
public record AppData
{
    /// <summary>
    /// List of defined processes. Process contains all data necessary for process-discovery and process-mining.
    /// </summary>
    public IList<IProcessDto> Processes { get; init; }

    /// <summary>
    /// List of metrics exposed by applicaion in App-Registry.
    /// </summary>
    public ICollection<MetricDto> Metrics { get; init; } = new List<MetricDto>();

    /// <summary>
    /// List of tables exposed by applicaion in App-Registry.
    /// </summary>
    public ICollection<TableDto> Tables { get; init; } = new List<TableDto>();

    /// <summary>
    /// List of automations used in the application
    /// </summary>
    public IList<AutomationDto> Automations { get; set; } = new List<AutomationDto>();

    /// <summary>
    /// Default process identifier (required for automatic filter creation).
    /// </summary>
    public string? DefaultObject { get; set; }
}
