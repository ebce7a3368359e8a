/*
 * Groups the columns of a transitions model: transition and case ids plus from/to node, event and
 * left/right index fields.
 */
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.Apps;

public record ProcessTransitionsModelOnlyDefinition(
    ColumnField TransitionId,
    ColumnField CaseId,
    [AllowNull] ColumnField FromNodeId,
    [AllowNull] ColumnField ToNodeId,
    [AllowNull] ColumnField FromEventId,
    [AllowNull] ColumnField ToEventId,
    [AllowNull] ColumnField FromLeftIndex,
    [AllowNull] ColumnField FromRightIndex,
    [AllowNull] ColumnField ToLeftIndex,
    [AllowNull] ColumnField ToRightIndex) : IDefinitionWithTransitionIndexes
{
    /// <summary>
    /// Taken from TransitionId, so it is null when TransitionId is null.
    /// </summary>
    public Table Table => TransitionId?.Table;
}
