/*
 * Single flag telling whether a consumption retry request was accepted.
 */
namespace UiPath.ProcessMining.Core.Dto;

public record class RetryConsumptionResponseDto(bool Accepted);
