using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration;

/// <summary>
/// Converts entitites retrieved from the database by performing data migrations as necessary.
/// </summary>
public interface IProcessAppMigrationConverter
{
    /// <summary>
    /// Migrator applied to JSON read from storage.
    /// </summary>
    IAppJsonMigrator Migrator { get; }
    /// <summary>
    /// Ids and JSON pass through these hooks in both directions, so read and write must stay
    /// inverse.
    /// </summary>
    AppId OnReadAppIdFromDb(Guid input);
    Guid OnWriteAppIdToDb(AppId appId);
    string OnReadJsonFromDb(string input);
    string OnWriteJsonToDb(string input);
}
