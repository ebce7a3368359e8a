/*
 * Extension methods that turn an ingestion query record into a summary, giving null for null
 * input, and fetch the data model an ingestion uses.
 */
using System;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core.Apps;

public static class IngestionExtensions
{
    public static IngestionSummaryDto? ToIngestionSummaryDto(this IngestionQueryDto? ingestion)
    {
        if (ingestion == null)
            return null;

        // The sixth argument is true only for a successful status where either version set, taken
        // as its initial version when null, lacks the latest optimized version.
        return new IngestionSummaryDto(
            ingestion.Id,
            ingestion.Status,
            ingestion.ConsumptionStatus,
            ingestion.ConsumptionFailureReason,
            ingestion.LastUpdated,
            IngestionStatusUtil.IsSuccess(ingestion.Status) &&
            (!(ingestion.VersionSet ?? IngestionVersionSet.InitialVersion).IncludesVersion(IngestionVersionSet.LatestOptimizedVersion) ||
                !(ingestion.PmtVersionSet ?? PmtIngestionVersionSet.InitialVersion).IncludesVersion(PmtIngestionVersionSet.LatestOptimizedVersion)),
            ingestion.UsePublishStatuses);
    }

    /// <summary>
    /// Throws when either the JSON wrapper or its model is null, so callers never get null.
    /// </summary>
    public static DataModelDto InProgressDataModel(this Ingestion ingestion) => ingestion.UsedUserDatamodelJson?.Model ?? throw new NotSupportedException("Unexpected state, new ingestion with no model");
}
