/*
 * Pairs automation data config file content with a numeric ETag.
 */
namespace UiPath.ProcessMining.Core.Common.Dto;

public record AutomationDataConfigWithEtagDto(AutomationDataConfigFileDto Content, long ETag);
