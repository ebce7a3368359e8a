/*
 * Names the fields for an inefficiency, its type and its parent node; each may be null.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

using Apps;

public record InefficienciesDto(
    FieldId? InefficiencyId,
    FieldId? Type,
    FieldId? Inefficiency,
    FieldId? ParentNodeId
);
