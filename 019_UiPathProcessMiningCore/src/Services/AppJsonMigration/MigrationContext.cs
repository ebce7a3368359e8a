using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration;

/// <summary>
/// What the app JSON migrations of one read or write know: the app and edit read from the
/// database, the data model, and whether the migrated JSON must be written back.
/// </summary>
public class MigrationContext
{
    public AppId? AppId { get; set; }

    public EditVersion? EditVersion { get; set; }

    /// <summary>JSON passes unmigrated.</summary>
    public bool Passthrough { get; set; }

    public bool IsAppMigrationRequired { get; set; }

    public bool IsAppEditMigrationRequired { get; set; }

    public DataModelDto? DataModelDto { get; set; }
}

/// <summary>
/// Holds the migration context of the current async flow.
/// </summary>
public class MigrationContextAccessor : IMigrationContextAccessor
{
    private static readonly AsyncLocal<MigrationContext?> CurrentContext = new();

    public static MigrationContextAccessor Current { get; } = new();

    public MigrationContext? Context
    {
        get => CurrentContext.Value;
        set => CurrentContext.Value = value;
    }
}
