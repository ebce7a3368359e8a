using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

/// <summary>A field that materialization added to an app table.</summary>
public record ExtraFieldDto(string Table, ColumnFieldDto Field)
{
    /// <summary>The table and column, the way ColumnField.DbId names them.</summary>
    public string DbId => $"{Table}.{Field.Column}";
}

/// <summary>An extra field with the database type of its column.</summary>
public record ExtraFieldInfo(ExtraFieldDto Dto, ColumnDataType DataType);
