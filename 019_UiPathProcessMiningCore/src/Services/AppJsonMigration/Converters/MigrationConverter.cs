/*
 * Converts app ids and app JSON as they move between the database and the entity model. It runs
 * the app JSON migrator over the JSON and records in the current migration context whether the
 * stored JSON still needs migrating. The accessor's context is shared state: reads seed its AppId,
 * and both JSON directions check its Passthrough flag before migrating. Subclasses choose which
 * context flag RequireMigration sets.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration.Converters;

internal abstract class MigrationConverter : IProcessAppMigrationConverter
{
    private readonly IMigrationContextAccessor contextAccessor;

    [SuppressMessage("ReSharper", "NotNullMemberIsNotInitialized", Justification = "Required by the DI")]
    protected MigrationConverter(IAppJsonMigrator migrator, IMigrationContextAccessor contextAccessor)
    {
        Migrator = migrator;
        this.contextAccessor = contextAccessor;
    }

    public IAppJsonMigrator Migrator { get; }

    /// <summary>
    /// Only the first app id read within a context is stored; later reads leave the context's AppId
    /// as it is.
    /// </summary>
    [SuppressMessage("ReSharper", "ConstantNullCoalescingCondition", Justification = "False positive")]
    public AppId OnReadAppIdFromDb(Guid input)
    {
        var result = new AppId(input);
        var migrationContext = contextAccessor.Context;
        if (migrationContext is not null &&
            migrationContext.AppId is null)
        {
            migrationContext!.AppId = result;
        }
        return result;
    }

    public Guid OnWriteAppIdToDb(AppId appId) => appId.Value;

    public string OnReadJsonFromDb(string input)
    {
        var migrationContext = contextAccessor.Context;

        // Without a context, or in passthrough mode, the JSON is returned unchanged and no flag is
        // touched.
        if (migrationContext is null ||
            migrationContext.Passthrough)
        {
            return input;
        }

        var (result, migratedCount, _) = Migrator.Migrate(input, migrationContext);
        // The migration flag is raised only when at least one migration ran and the text actually
        // changed; with two migrations applied and identical output, the flag stays as it was.
        if (migratedCount > 0 &&
            result != input)
        {
            RequireMigration(migrationContext, true);
        }
        return result;
    }

    public string OnWriteJsonToDb(string input)
    {
        var migrationContext = contextAccessor.Context;

        if (migrationContext is null ||
            migrationContext.Passthrough)
        {
            return input;
        }

        var (result, count, succeeded) = Migrator.Migrate(input, migrationContext);
        // The flag is cleared only when every applied migration succeeded; with three applied and
        // two succeeded, the flag is left set.
        if (count > 0 && count == succeeded)
        {
            RequireMigration(migrationContext, false);
        }
        return result;
    }

    /// <summary>
    /// Receives true after a read changed the JSON and false after a write where all migrations
    /// succeeded.
    /// </summary>
    protected abstract void RequireMigration(MigrationContext migrationContext, bool value);
}
