/*
 * Defines the ingestion entity and extension methods that read its nullable details and
 * version-set properties with fallbacks. GetIngestionDetails returns the stored details or a new
 * one wrapping all-null materialization details, and GetMaterializationDetails applies the same
 * fallback one level down, so the two can be chained without null checks. Version sets fall back
 * to their InitialVersion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Entities;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Contracts.Backend;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core.Entities
{
    public static class IngestionDetailsExtensions
    {
        /// <summary>
        /// A missing value yields a fresh object whose eight fields are all null; it is not stored
        /// back on the details.
        /// </summary>
        public static MaterializationDetailsDto GetMaterializationDetails(this IngestionDetails ingestionDetails) =>
            ingestionDetails.MaterializationDetails ?? new MaterializationDetailsDto(null, null, null, null, null, null, null, null);
    }

    public static class IngestionExtensions
    {
        /// <summary>
        /// A null DetailsJson yields a new, unsaved details object, so chaining
        /// GetMaterializationDetails after it gives all-null fields rather than null.
        /// </summary>
        public static IngestionDetails GetIngestionDetails(this Ingestion ingestion) =>
            ingestion.DetailsJson ?? new IngestionDetails(new MaterializationDetailsDto(null, null, null, null, null, null, null, null));

        /// <summary>
        /// A null VersionSetJson reads as IngestionVersionSet.InitialVersion; the entity itself is
        /// not changed.
        /// </summary>
        public static IngestionVersionSet GetIngestionVersionSet(this Ingestion ingestion) => ingestion.VersionSetJson ?? IngestionVersionSet.InitialVersion;

        public static PmtIngestionVersionSet GetPmtIngestionVersionSet(this Ingestion ingestion) => ingestion.PmtVersionSetJson ?? PmtIngestionVersionSet.InitialVersion;
    }

    public class Ingestion : IEntityWithId<IngestionId>
    {
        public IngestionId Id { get; init; }

        public Stage Stage { get; set; } = null;

        public StageId StageId { get; set; }

        public string FailureReason { get; set; }

        public IngestionDetails DetailsJson { get; set; }

        public IngestionVersionSet VersionSetJson { get; set; }

        public PmtIngestionVersionSet PmtVersionSetJson { get; set; }

        public DateTime LastUpdated { get; set; }
        public string DatabaseSchemaName { get; set; }
        public IReadOnlyCollection<KpiDto> Kpis { get; set; }
        public IngestionStatus Status { get; set; }

        public PipelineJobId? JobId { get; set; }

        public EditVersion EditVersion { get; set; }

        public DateTime? UsedDbtTimestamp { get; set; }

        public DateTime? UsedProcessTreeTimestamp { get; set; }
        
        /// <summary>
        /// The Column attribute maps this property to the column UsedDatamodelJson, so the property
        /// name and column name differ.
        /// </summary>
        [Column("UsedDatamodelJson")]
        public AppDataModel UsedUserDatamodelJson { get; set; }

        public Dictionary<ProcessId, List<AcceptedDeviationDto>> UsedAcceptedDeviationsJson { get; set; }

        public bool UsePublishStatuses { get; set; }

        public LicenseConsumptionStatus LicenseConsumptionStatus { get; set; }

        public LicenseConsumptionFailureReason LicenseConsumptionFailureReason { get; set; }
        
        /// <summary>
        /// Nullable, so an unset count stays null instead of reading as zero.
        /// </summary>
        public int? RowCount { get; set; }
    }
}
