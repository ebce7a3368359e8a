/*
 * Message-bus event carrying the operation codes of a charging period that started.
 */
namespace UiPath.ProcessMining.Core.Dto.MessageBus;

public record ChargingPeriodStartedEvent(
    ICollection<string> OperationCodes);
