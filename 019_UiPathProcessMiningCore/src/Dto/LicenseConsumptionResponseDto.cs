/*
 * Carries the result of a license consumption attempt: a status plus a failure reason, which
 * defaults to NotApplicable when the caller passes none.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Dto;

public record LicenseConsumptionResponseDto
{
    public LicenseConsumptionResponseDto(LicenseConsumptionStatus Status,
        LicenseConsumptionFailureReason FailureReason = LicenseConsumptionFailureReason.NotApplicable)
    {
        this.Status = Status;
        this.FailureReason = FailureReason;
    }

    public LicenseConsumptionStatus Status { get; init; }

    public LicenseConsumptionFailureReason FailureReason { get; init; }

    /// <summary>
    /// Lets callers unpack the record positionally, as in var (status, reason) = dto.
    /// </summary>
    public void Deconstruct(out LicenseConsumptionStatus Status, out LicenseConsumptionFailureReason FailureReason)
    {
        Status = this.Status;
        FailureReason = this.FailureReason;
    }
}
