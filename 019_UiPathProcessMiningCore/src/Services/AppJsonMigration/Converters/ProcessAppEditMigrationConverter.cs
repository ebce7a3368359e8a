/*
 * Adds edit-version conversion to the shared migration converter and points its migration flag at
 * the context's IsAppEditMigrationRequired, so app-edit JSON is tracked apart from app JSON.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.AppJsonMigration.Converters;

internal class ProcessAppEditMigrationConverter : MigrationConverter, IProcessAppEditMigrationConverter
{
    /// <summary>
    /// Holds the same accessor the base class uses, kept here because the base field is private.
    /// </summary>
    private readonly IMigrationContextAccessor _contextAccessor;

    public ProcessAppEditMigrationConverter(IAppJsonMigrator migrator, IMigrationContextAccessor contextAccessor) : base(migrator, contextAccessor)
    {
        _contextAccessor = contextAccessor;
    }

    [SuppressMessage("ReSharper", "ConstantNullCoalescingCondition", Justification = "False positive")]
    public EditVersion OnReadEditVersionFromDb(int input)
    {
        var result = new EditVersion(input);
        var migrationContext = _contextAccessor.Context;
        // Only the first edit version read within a context is stored; later reads don't overwrite
        // it.
        if (migrationContext is not null &&
            migrationContext.EditVersion == null)
        {
            migrationContext!.EditVersion = result;
        }

        return result;
    }

    [SuppressMessage("ReSharper", "ConstantNullCoalescingCondition", Justification = "False positive")]
    public int OnWriteEditVersionToDb(EditVersion editVersion) => editVersion.Value;

    protected override void RequireMigration(MigrationContext migrationContext, bool value)
    {
        if (migrationContext is not null)
        {
            migrationContext.IsAppEditMigrationRequired = value;
        }
    }
}
