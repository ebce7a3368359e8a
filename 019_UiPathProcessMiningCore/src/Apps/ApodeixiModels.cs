/*
 * Records describe an ingestion run's outcome and state, and a static mapper turns a workflow
 * return code into an ingestion status. IngestionInfoDto works out its status again on each read
 * through FromReturnCode, so an unmapped code throws when the property is read, not when the
 * record is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Deviations;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Apps;

public record IngestionInfoDto(
    WorkflowStatus Code,
    string SchemaName,
    DatasetId? DatasetId,
    IDictionary<DatasourceId, DatasourceSchemaDto> TableColumnInfoPayload)
{
    public IngestionStatus IngestionStatus => IngestionStatusUtil.FromReturnCode(Code);
}

public record IngestionInfo(
    DateTime LastUpdated,
    string FailureReason,
    string DatabaseSchemaName,
    PipelineJobId? JobId,
    IngestionStatus IngestionStatus,
    bool UsePublishStatuses,
    DateTime? UsedDbtTimestamp = null,
    DateTime? UsedProcessTreeTimestamp = null,
    AppDataModel? DataModelJson = null,
    AcceptedDeviationsPerProcess? AcceptedDeviationsPerProcess = null,
    LicenseConsumptionStatus ConsumptionStatus = LicenseConsumptionStatus.NotApplicable,
    LicenseConsumptionFailureReason ConsumptionFailureReason = LicenseConsumptionFailureReason.NotApplicable,
    string? AppModelJson = null,
    MaterializationDetailsDto? MaterializationDetails = null)
{
    /// <summary>
    /// Progress depends only on whether a job id is set; IngestionStatus is not consulted.
    /// </summary>
    public bool InProgress => JobId is not null;
}


/// <summary>
/// Return code for indicating ingestion status. Extended custom values set to indicate transition to the next stage.
/// </summary>
public static class IngestionStatusUtil
{
    /// <summary>
    /// A new array is built on every read, and IsSuccess tests membership against these two values.
    /// </summary>
    public static IEnumerable<IngestionStatus> SuccessStatuses => new[] { IngestionStatus.Success, IngestionStatus.SuccessWithWarnings };

    /// <summary>
    /// The named codes are tested before the numeric ranges, so they take precedence. For example,
    /// 150 maps to Failed and 450 maps to TransformingData. Any other value from 300 to 399, below
    /// 100, or 500 and above throws BadRequestException.
    /// </summary>
    public static IngestionStatus FromReturnCode(WorkflowStatus ingestionReturnCode) => ingestionReturnCode switch
    {
        WorkflowStatus.CancelRunFailed => IngestionStatus.TransformingData,
        WorkflowStatus.RunCancelled => IngestionStatus.Failed,
        WorkflowStatus.RunSucceeded => IngestionStatus.Success,
        WorkflowStatus.RunSucceededWithWarning => IngestionStatus.SuccessWithWarnings,
        _ when (int)ingestionReturnCode is >= 100 and < 300 => IngestionStatus.Failed,
        _ when (int)ingestionReturnCode is >= 400 and < 500 => IngestionStatus.TransformingData,
        _ => throw new BadRequestException(ErrorMessageKeys.InvalidIngestionCode)
    };

    /// <summary>
    /// Returns true only for Success and SuccessWithWarnings.
    /// </summary>
    public static bool IsSuccess(this IngestionStatus status) => SuccessStatuses.Contains(status);
}
