using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

/// <summary>
/// A column as it stands in the database: its name, the app field id it is known by, and its type.
/// </summary>
public record DatabaseColumnDto(ColumnId Column, FieldId Id, ColumnDataType DataType);

/// <summary>
/// Database columns per table name, as stored for a stage's dbt output.
/// </summary>
public record DatabaseColumnsDto(IDictionary<string, IReadOnlyCollection<DatabaseColumnDto>> DatabaseColumns);
