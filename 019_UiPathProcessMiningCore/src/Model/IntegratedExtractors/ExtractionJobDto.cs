/*
 * Converts a stored Extraction entity into a job object for the extraction service, turning its
 * connection ids into string-based service connection ids and deserializing its JSON parameters
 * text with Newtonsoft.Json. Only the full conversion requires a destination connection; the
 * parameters-only conversion does not.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

public class ExtractionJobDto
{
    public ExtractionId Id { get; set; }
    public ExtractionServiceJobId? JobId { get; set; }
    public ExtractionServiceJobName? JobName { get; set; }
    public ExtractionServiceConnectionId SourceConnectionId { get; set; }
    public ExtractionServiceConnectionId DestinationConnectionId { get; set; }
    public ExtractionParametersDto ExtractionParameters { get; set; }

    public ExtractionStatus Status { get; set; }

    public string? FailureReason { get; set; }
    public string? StatusMessage { get; set; }

    public StageId StageId { get; set; }

    public static ExtractionJobDto? ToExtractionJob(Extraction extraction)
    {
        // A property pattern fails on a null reference, so this returns null only for an
        // extraction whose Parameters or DestinationConnectionId is null.
        if (extraction is { Parameters: null } or { DestinationConnectionId: null })
        {
            return null;
        }

        // JobId and JobName start out null, and StatusMessage is not assigned here.
        return new ExtractionJobDto
        {
            Id = extraction.Id,
            JobId = null,
            JobName = null,
            SourceConnectionId =
                new ExtractionServiceConnectionId(extraction.SourceConnectionId!.Value.ToString()),
            DestinationConnectionId =
                new ExtractionServiceConnectionId(extraction.DestinationConnectionId!.Value.ToString()),
            ExtractionParameters =
                JsonConvert.DeserializeObject<ExtractionParametersDto>(extraction.Parameters),
            FailureReason = extraction.FailureReason,
            Status = extraction.Status,
            StageId = extraction.StageId
        };
    }

    /// <summary>
    /// Unlike ToExtractionJob, this checks no connection ids, so it still returns parameters for an
    /// extraction that has no destination connection.
    /// </summary>
    public static ExtractionParametersDto? ToExtractionParameters(Extraction extraction)
    {
        return extraction.Parameters == null ? null : JsonConvert.DeserializeObject<ExtractionParametersDto>(extraction.Parameters);
    }
}
