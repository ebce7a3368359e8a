/*
 * Service status: current timestamp, service and API versions, and database timestamp.
 */
namespace UiPath.ProcessMining.Core.Dto;

public record ServiceStatusDto(
    DateTime Timestamp,
    string Version,
    string ApiVersion,
    DateTime DatabaseTimestamp
);
