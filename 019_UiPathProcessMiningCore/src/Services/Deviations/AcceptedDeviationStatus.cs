/*
 * Status of an accepted deviation; the explicit values keep each number fixed if members are
 * reordered.
 */
namespace UiPath.ProcessMining.Core.Services.Deviations;

public enum AcceptedDeviationStatus
{
    Applied = 0,
    AppliedButDeleted = 1,
    NotApplied = 2
}
