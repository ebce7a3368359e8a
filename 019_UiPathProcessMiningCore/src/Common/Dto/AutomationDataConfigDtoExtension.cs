/*
 * Builds the file form of an automation data config, carrying over only its AutomationTables
 * value.
 */
namespace UiPath.ProcessMining.Core.Common.Dto;

public static class AutomationDataConfigDtoExtension
{
    public static AutomationDataConfigFileDto ToFileDto(this AutomationDataConfigDto dto)
    {
        return new AutomationDataConfigFileDto
        {
            AutomationTables = dto.AutomationTables
        };
    }
}
