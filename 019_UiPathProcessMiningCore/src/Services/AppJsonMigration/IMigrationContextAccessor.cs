/*
 * Exposes a settable, nullable MigrationContext, so it may be unset when read.
 */
namespace UiPath.ProcessMining.Core.Services.AppJsonMigration;

public interface IMigrationContextAccessor
{
    MigrationContext? Context { get; set; }
}
