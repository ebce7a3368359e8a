using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

/// <summary>
/// Provides a set of static methods as extensions for the extraction tables targeted for CData Sync.
/// </summary>
public static class CDataExtractionTableExtensions
{
    /// <summary>
    /// Determines whether the extraction table can be selected, based on the settings from the request.
    /// </summary>
    /// <param name="table">The extraction table.</param>
    /// <param name="sourceSettings">The source settings from the request.</param>
    public static bool IsIncluded(
        this ExtractionTable table,
        IReadOnlyDictionary<string, bool> sourceSettings
    ) =>
        string.IsNullOrEmpty(table.SettingName)
        || (sourceSettings.TryGetValue(table.SettingName, out var isSelected) && isSelected);

    /// <summary>
    /// Determines whether the extraction field can be selected, based on the settings from the request.
    /// </summary>
    /// <param name="field">The extraction field.</param>
    /// <param name="sourceSettings">The source settings from the request.</param>
    public static bool IsIncluded(
        this ExtractionField field,
        IReadOnlyDictionary<string, bool> sourceSettings
    ) =>
        string.IsNullOrEmpty(field.SettingName)
        || (sourceSettings.TryGetValue(field.SettingName, out var isSelected) && isSelected);
}
