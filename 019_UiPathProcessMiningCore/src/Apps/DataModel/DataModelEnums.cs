namespace UiPath.ProcessMining.Core.Apps.DataModel;

/// <summary>What a table stands for in the app; a table can carry several of these.</summary>
[Flags]
public enum TableAttributes
{
    None = 0,
    EventLogTable = 1,
    EventsInputTable = 2,
    TransitionsTable = 4,
    UnionPartTable = 8,
    VirtualEventsTable = 16,
}

/// <summary>The JSON "Type" of a data model table.</summary>
public enum DataModelTableType
{
    Object,
    Event,
    Process,
}
