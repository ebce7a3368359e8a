using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.DataModel;

/// <summary>
/// The app after the data model was applied, the edit version it was saved as, and the fields
/// added to each table.
/// </summary>
public record DataModelApplyDto(AppModelDto App, EditVersion Version, Dictionary<string, List<string>> NewFields);
