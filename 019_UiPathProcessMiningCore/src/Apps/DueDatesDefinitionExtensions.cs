/*
 * Converts due-dates definitions between the DTO form, which holds field ids, and the model form,
 * which holds resolved fields; in both directions a null input gives null.
 */
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public static class DueDatesDefinitionExtensions
{
    /// <summary>
    /// Name, ActualDate, ExpectedDate and IsOnTime are resolved through GetField, while Type, Cost
    /// and Difference go through GetOptionalColumnField.
    /// </summary>
    public static DueDatesDefinition FromDto(this DueDatesDefinitionDto dto, IAppObjectResolver resolver) =>
        dto == null
            ? null
            :
            new DueDatesDefinition(
                resolver.GetField(dto.Name),
                resolver.GetOptionalColumnField(dto.Type),
                resolver.GetField(dto.ActualDate),
                resolver.GetField(dto.ExpectedDate),
                resolver.GetField(dto.IsOnTime),
                resolver.GetOptionalColumnField(dto.Cost),
                resolver.GetOptionalColumnField(dto.Difference));

    /// <summary>
    /// Type, Cost and Difference use ?. so that a missing field becomes a null id; the four
    /// required fields are dereferenced directly.
    /// </summary>
    public static DueDatesDefinitionDto ToDto(this DueDatesDefinition definition) =>
         definition == null
             ? null
             :
            new DueDatesDefinitionDto(
                definition.Name.Id,
                definition.Type?.Id,
                definition.ActualDate.Id,
                definition.ExpectedDate.Id,
                definition.IsOnTime.Id,
                definition.Cost?.Id,
                definition.Difference?.Id);
}
