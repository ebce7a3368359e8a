namespace UiPath.ProcessMining.Core.Services.AppJsonMigration;

/// <summary>
/// Holds the migration context of the current asynchronous flow; <see cref="Current"/> is the
/// accessor for code that has no injected one.
/// </summary>
public class MigrationContextAccessor : IMigrationContextAccessor
{
    private static readonly AsyncLocal<MigrationContext?> context = new();

    public static MigrationContextAccessor Current { get; } = new();

    public MigrationContext? Context
    {
        get => context.Value;
        set => context.Value = value;
    }
}
