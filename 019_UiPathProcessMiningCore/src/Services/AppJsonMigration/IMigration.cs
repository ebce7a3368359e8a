/*
 * Declares one app JSON migration step with an id and order number; ShouldBeApplied tests the
 * input, and Migrate returns new JSON plus a MoveNext flag.
 */
using UiPath.ProcessMining.Services.AppTransformation;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration;

public interface IMigration
{
    string Id { get; }

    int OrderNumber { get; }

    bool ShouldBeApplied(string input);

    (string Json, bool MoveNext) Migrate(string input, MigrationContext migrationContext);

    Task SetContextAsync(IAppTransformationService appTransformationService, MigrationContext migrationContext, CancellationToken cancellationToken);
}
