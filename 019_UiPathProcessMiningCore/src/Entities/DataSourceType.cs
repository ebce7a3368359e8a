namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// Where a process app's data comes from; stored as int, Unknown (0) where none was recorded.
/// </summary>
public enum DataSourceType
{
    Unknown = 0,
    Custom,
    Transactions,
    Orchestrator,
    RealTime,
    Automation,
    AutomationOrchestration,
    ProcessOrchestration,
    AgenticAutomation
}
