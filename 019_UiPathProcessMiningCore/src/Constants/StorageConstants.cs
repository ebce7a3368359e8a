using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Constants;

/// <summary>
/// Where a stage's files are stored: blob paths under the stage's folder, and the names of the
/// configuration files inside its dbt project.
/// </summary>
public static class StorageConstants
{
    public const string DataModelFile = "data_model.json";
    public const string DataMappingFile = "data_mapping.json";
    public const string AutomationDataConfigurationFile = "automation_data_config.json";
    public const string SettingsFile = "settings.json";

    /// <summary>
    /// "{stageId}/{path}": the stage id is the folder.
    /// </summary>
    public static string GeneratePath(StageId stageId, string path) => $"{stageId}/{path}";
}
