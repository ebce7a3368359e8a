/*
 * Groups the event log's columns: case, node, event, activity, parent and left/right index fields.
 */
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.Apps;

public record ProcessEventLogModelOnlyDefinition(
    ColumnField CaseId,
    [AllowNull] ColumnField NodeId,
    [AllowNull] ColumnField EventId,
    [AllowNull] ColumnField Activity,
    [AllowNull] ColumnField NodeType,
    [AllowNull] ColumnField ParentNodeId,
    [AllowNull] ColumnField LeftIndex,
    [AllowNull] ColumnField RightIndex) : IDefinitionWithIndexes
{
    /// <summary>
    /// Taken from EventId, so it is null when EventId is null.
    /// </summary>
    public Table Table => EventId?.Table;
}
