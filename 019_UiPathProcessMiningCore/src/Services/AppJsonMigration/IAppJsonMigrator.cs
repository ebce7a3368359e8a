/*
 * Declares a migrator for app JSON that returns the migrated text with its old and new version
 * numbers; context is prepared through SetContextAsync.
 */
using UiPath.ProcessMining.Services.AppTransformation;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration;

public interface IAppJsonMigrator
{
    (string Json, int OldVersion, int NewVersion) Migrate(string input, MigrationContext migrationContext);
    Task SetContextAsync(IAppTransformationService appTransformationService, MigrationContext migrationContext, CancellationToken cancellationToken);
}
