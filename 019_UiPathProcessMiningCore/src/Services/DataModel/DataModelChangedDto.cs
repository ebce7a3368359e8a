namespace UiPath.ProcessMining.Core.Services.DataModel;

/// <summary>
/// Whether applying the data model would change the app, and the columns missing from each table.
/// </summary>
public record DataModelChangedDto(bool Changed, Dictionary<string, List<string>> MissingFields);
