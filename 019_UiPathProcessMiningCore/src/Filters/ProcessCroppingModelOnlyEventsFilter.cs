/*
 * Runs the inherited event cropping condition against the model-only event log, and fails when
 * that log has no table.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Filters;

public class ProcessCroppingModelOnlyEventsFilter(Edge edge, IProcessDefinition process, bool invert)
    : ProcessCroppingEventsFilter(edge, process, invert)
{
    public override Table Table => Process.EventLogModelOnly.Table ??
                                   throw new InvalidOperationException(
                                       "EventLogModelOnly cannot be null when ProcessCroppingModelOnlyEventFilter is applied");

    /// <summary>
    /// Only the indexes change here, while the variation id is still resolved from the event log or
    /// the cases table.
    /// </summary>
    protected override IDefinitionWithIndexes DefinitionWithIndexes => Process.EventLogModelOnly;
}
