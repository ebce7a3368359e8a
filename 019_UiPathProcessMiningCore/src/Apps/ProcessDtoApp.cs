/*
 * Describes a process as one object table plus a set of event tables, each with the columns mining
 * reads, and derives the per-process table names from a process id. Every table name includes the
 * id, so an id that formats as P1 gives P1MINED_NODES.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.DataPipeline;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// The optional column ids default to null, so callers set only those the object table has.
/// </summary>
public record ProcessV2ObjectDto(
    string Table,
    ColumnId DisplayId,
    ColumnId? IsCompletedColumn = null,
    ColumnId? PtsTraceStatusColumn = null,
    ColumnId? PtsPackageVersionColumn = null
);

public record ProcessV2EventDto(string Table, ColumnId ActivityColumn);

/// <summary>
/// Events is a HashSet, so entries with the same table and activity column count as equal by record
/// value equality and are kept once.
/// </summary>
public record ProcessV2Dto(ProcessId Id, string Display, MinerType Miner, ProcessV2ObjectDto Object, HashSet<ProcessV2EventDto> Events) : IProcessDto;

public static class MinerTypeExtensions
{
    public static Boolean IsDirectlyFollows(this MinerType self) => self is MinerType.DirectlyFollows;
    /// <summary>
    /// Returns false for DirectlyFollows and for any other value not listed.
    /// </summary>
    public static Boolean SupportsAcceptedDeviations(this MinerType self) => self is MinerType.Gpu or MinerType.Modern or MinerType.Legacy;
}

public record MultiProcessTables(ProcessId ProcessId) : IProcessTables
{
    /// <summary>
    /// Each name is built once from the constructor's ProcessId and stays fixed afterwards; Fqn
    /// names append the id after an underscore, while mined tables put it first.
    /// </summary>
    public String CasesTableFqn { get; } = $"{PmtParameters.Cases.Table.Value}_{ProcessId}";
    public String EventLogTableName { get; } = QueryConstants.InternalName(ProcessId.Value) + "_Events";
    public String EventLogTableFqn { get; } = $"{PmtParameters.EventLog.Table.Value}_{ProcessId}";
    public String VirtualEventsTableName { get; } = QueryConstants.InternalName($"Virtual_{PmtParameters.EventLog.Table.Value}_{ProcessId}");
    public String MinedNodes { get; } = $"{ProcessId}MINED_NODES";
    public String MinedCases { get; } = $"{ProcessId}MINED_CASES";
    public String MinedEvents { get; } = $"{ProcessId}MINED_EVENTS";
    public String MinedTransitions { get; } = $"{ProcessId}MINED_TRANSITIONS";
    public String Transitions { get; } = QueryConstants.QmPrefixed($"pmt_{ProcessId}MINED_TRANSITIONS");
    public String VariationDeviations { get; } = $"{ProcessId}VARIATION_DEVIATIONS";
    public String ModelOnlyEvents { get; } = $"{ProcessId}MINED_EVENTS_MODEL_ONLY";
    public String ModelOnlyTransitions { get; } = $"{ProcessId}MINED_TRANSITIONS_MODEL_ONLY";
    public String DirectlyFollowsRelations { get; } = $"{ProcessId}DIRECTLY_FOLLOWS_RELATIONS";
    /// <summary>
    /// Unlike the other names, this one is rebuilt on every read.
    /// </summary>
    public String IndirectlyFollowsRelations => $"{ProcessId}{InternalColumns.IndirectlyFollowsRelations.TableName}";
    public String Inefficiencies { get; } = $"{ProcessId}INEFFICIENCIES";
    public String InefficiencyCases { get; } = $"{ProcessId}INEFFICIENCY_CASES";
}
