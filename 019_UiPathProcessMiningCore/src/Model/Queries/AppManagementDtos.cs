/*
 * Immutable records that describe data-model tables and their fields, each field with its min/max
 * range, value presence and optional column type.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record FieldInfoDto(FieldId Id, object? Min, object? Max, bool HasValues, bool IsInternal, ColumnId? Column, ColumnDataType? ColumnDataType);

public record TableInfoDto(string Id, bool IsDeleted, FieldId? PrimaryKey, IEnumerable<FieldInfoDto> Fields, DataModelTableType? Type);
