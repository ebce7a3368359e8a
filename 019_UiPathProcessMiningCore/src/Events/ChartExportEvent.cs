namespace UiPath.ProcessMining.Core.Events;

/// <summary>
/// A request to export a chart's data.
/// </summary>
public sealed record ChartExportEvent;
