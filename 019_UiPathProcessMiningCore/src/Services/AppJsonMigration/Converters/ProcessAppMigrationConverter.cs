/*
 * Migration converter for the app JSON itself; its RequireMigration writes IsAppMigrationRequired
 * on the context and leaves the app-edit flag alone.
 */
namespace UiPath.ProcessMining.Core.Services.AppJsonMigration.Converters;

internal class ProcessAppMigrationConverter : MigrationConverter
{
    public ProcessAppMigrationConverter(IAppJsonMigrator migrator, IMigrationContextAccessor contextAccessor) : base(migrator, contextAccessor)
    {
    }

    protected override void RequireMigration(MigrationContext migrationContext, bool value)
    {
        if (migrationContext is not null)
        {
            migrationContext.IsAppMigrationRequired = value;
        }
    }
}
