/*
 * Generic wrapper that returns a read-only collection of items under Data.
 */
namespace UiPath.ProcessMining.Core.Dto;

public record ResultDto<T>(IReadOnlyCollection<T> Data);
