using JsonSubTypes;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>A process of an app: its case, event log and transition definitions.</summary>
public interface IProcessDefinition
{
    ProcessId Id { get; }
    string Display { get; }
    MinerType Miner { get; }
    ProcessCasesDefinition Cases { get; }
    ProcessEventLogDefinition EventLog { get; }
    ProcessTransitionsDefinition Transitions { get; }
    ProcessVariationDeviationsDefinition VariationDeviations { get; }
    ProcessEventLogModelOnlyDefinition EventLogModelOnly { get; }
    ProcessTransitionsModelOnlyDefinition TransitionsModelOnly { get; }
    HighLevelEventsDefinition HighLevelEvents { get; }
    HighLevelEventCasesDefinition HighLevelEventCases { get; }
    InefficienciesDefinition Inefficiencies { get; }
    InefficiencyCasesDefinition InefficiencyCases { get; }
    ColumnField CaseIdentifier { get; }
    IField EdgeFrom { get; }
    IField EdgeTo { get; }
    Table EdgeTable { get; }
}

/// <summary>A definition whose rows carry nested-set indexes (events).</summary>
public interface IDefinitionWithIndexes
{
    ColumnField LeftIndex { get; }
    ColumnField RightIndex { get; }
}

/// <summary>A definition whose rows carry the nested-set indexes of both ends (transitions).</summary>
public interface IDefinitionWithTransitionIndexes
{
    ColumnField FromLeftIndex { get; }
    ColumnField FromRightIndex { get; }
    ColumnField ToLeftIndex { get; }
    ColumnField ToRightIndex { get; }
}

/// <summary>The names of the tables one process's mining run writes.</summary>
public interface IProcessTables
{
    string CasesTableFqn { get; }
    string EventLogTableFqn { get; }
    string MinedNodes { get; }
    string MinedCases { get; }
    string MinedEvents { get; }
    string MinedTransitions { get; }
    string Transitions { get; }
    string VariationDeviations { get; }
    string ModelOnlyEvents { get; }
    string ModelOnlyTransitions { get; }
    string DirectlyFollowsRelations { get; }
    string IndirectlyFollowsRelations { get; }
    string Inefficiencies { get; }
    string InefficiencyCases { get; }
}

/// <summary>
/// A process as stored in the app's data model (version 1 or 2). JSON with an "Object" property
/// reads as the second format, JSON with an "EventLog" property as the first.
/// </summary>
[JsonConverter(typeof(JsonSubtypes))]
[JsonSubtypes.KnownSubTypeWithProperty(typeof(ProcessV2Dto), nameof(ProcessV2Dto.Object))]
[JsonSubtypes.KnownSubTypeWithProperty(typeof(ProcessDto), nameof(ProcessDto.EventLog))]
public interface IProcessDto
{
    ProcessId Id { get; }
    string Display { get; }
    MinerType Miner { get; }
}
