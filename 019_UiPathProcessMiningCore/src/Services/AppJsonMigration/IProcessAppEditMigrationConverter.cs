using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration;

/// <summary>
/// Converts <see cref="ProcessAppEdit"/> entitites retrieved from the database by performing data migrations as necessary.
/// </summary>
public interface IProcessAppEditMigrationConverter : IProcessAppMigrationConverter
{
    /// <summary>
    /// Edit versions are stored as plain ints and converted on each read and write.
    /// </summary>
    EditVersion OnReadEditVersionFromDb(int input);
    int OnWriteEditVersionToDb(EditVersion editVersion);
}
