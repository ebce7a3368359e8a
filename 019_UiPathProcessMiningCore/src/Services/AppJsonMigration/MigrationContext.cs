using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration;

/// <summary>
/// What one run of app JSON migrations knows and records: the app and edit version read from the
/// database, whether to pass JSON through unchanged, and whether the stored copies still need
/// migrating.
/// </summary>
public class MigrationContext
{
    public AppId? AppId { get; set; }

    public EditVersion? EditVersion { get; set; }

    public bool Passthrough { get; set; }

    public bool IsAppMigrationRequired { get; set; }

    public bool IsAppEditMigrationRequired { get; set; }
}
