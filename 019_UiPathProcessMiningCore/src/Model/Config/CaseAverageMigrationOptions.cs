/*
 * Binds the AppJsonMigration:CaseAverage section to one flag, which is on by default.
 */
namespace UiPath.ProcessMining.Core.Model.Config;

public class CaseAverageMigrationOptions
{
    public const string SectionName = "AppJsonMigration:CaseAverage";

    public bool IsEnabled { get; set; } = true;
}
