/*
 * Wraps an extraction status as a string, so the status is carried by name rather than as the
 * enum.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Dto;

public readonly record struct ExtractionStatusDto
{
    public ExtractionStatusDto(ExtractionStatus extractionStatus)
    {
        // An undefined enum value becomes its numeric text.
        this.Status = extractionStatus.ToString();
    }

    public string Status { get; init; }
}
