/*
 * Names, for each role an event can play in a process event log (case, activity, timing, cost,
 * tree indexes and the like), the column that holds it, and takes the log's table from the event
 * id column.
 */
using UiPath.ProcessMining.Database;
namespace UiPath.ProcessMining.Core.Apps;
/// <summary>
/// VariationId is the only column with a default, so callers may leave it out; it is then null.
/// </summary>
public record ProcessEventLogDefinition(ColumnField EventId,
        ColumnField CaseId,
        ColumnField Activity,
        ColumnField Order,
        ColumnField Start,
        ColumnField End,
        ColumnField User,
        ColumnField EventCost,
        ColumnField Automated,
        ColumnField CaseSequenceIndex,
        ColumnField NodeId,
        ColumnField NodeType,
        ColumnField ProcessingTime,
        ColumnField ThroughputTime,
        ColumnField CycleTime,
        ColumnField EventState,
        ColumnField LeftIndex,
        ColumnField RightIndex,
        ColumnField MinedEventId,
        ColumnField ParentEventId,
        ColumnField ParentNodeId,
        ColumnField PtsJobId,
        ColumnField ActionCenterTaskId,
        ColumnField IsMicro,
        ColumnField EventConformance,
        ColumnField ModelOnly,
        ColumnField VariationId = null) : IDefinitionWithIndexes
{
    /// <summary>
    /// Read from EventId on each access, so the result follows that column's table.
    /// </summary>
    public Table EventLogTable { get => EventId.Table; }
}
