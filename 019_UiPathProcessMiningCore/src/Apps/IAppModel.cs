namespace UiPath.ProcessMining.Core.Apps;

/// <summary>What callers read of an app model without needing the whole of it.</summary>
public interface IAppModel
{
    bool SupportsMultiProcess { get; }
}

/// <summary>Reads the tags definition of the app's process, or null when it has none.</summary>
public delegate TagsDefinition? TagsAccessor();

/// <summary>Reads the due dates definition of the app's process, or null when it has none.</summary>
public delegate DueDatesDefinition? DueDatesAccessor();
