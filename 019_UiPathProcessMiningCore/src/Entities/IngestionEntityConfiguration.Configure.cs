/*
 * Maps the Ingestion entity to its table for Entity Framework Core. Strongly typed ids are stored
 * through their own value converters, optional text columns are capped at the class's length
 * constants, and JSON-typed properties are stored as text. Each ingestion belongs to a stage, and
 * an index on stage and status serves lookups by both.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace UiPath.ProcessMining.Core.Entities;

public partial class IngestionEntityConfiguration
{
    public void Configure(EntityTypeBuilder<Ingestion> builder)
    {
        builder.HasKey(e => e.Id);
        // Stage comes first in the index, so queries that filter by stage alone can also use it.
        builder.HasIndex(e => new { e.StageId, e.Status });
        builder.Property(e => e.Id).HasConversion<IngestionId.EfCoreValueConverter>();
        builder.Property(e => e.StageId).HasConversion<StageId.EfCoreValueConverter>();
        builder.Property(e => e.JobId).HasConversion<PipelineJobId.EfCoreValueConverter>().HasMaxLength(MaxJobIdLength);
        builder.Property(e => e.EditVersion).HasConversion<EditVersion.EfCoreValueConverter>();
        builder.Property(e => e.FailureReason).IsRequired(false).HasMaxLength(MaxIngestionFailureReasonLength);
        builder.Property(e => e.DatabaseSchemaName).IsRequired(false).HasMaxLength(MaxSchemaNameLength);
        builder.Property(e => e.DetailsJson).HasJsonConversion().IsRequired(false);
        builder.Property(e => e.Kpis).HasJsonConversion().IsRequired(false);
        builder.Property(e => e.UsedUserDatamodelJson).HasJsonConversion().IsRequired(false);
        builder.Property(e => e.UsedAcceptedDeviationsJson).HasJsonConversion().IsRequired(false);
        // HasColumnType is called after HasJsonConversion, so this column type replaces the
        // nvarchar(max) that HasJsonConversion sets.
        builder.Property(e => e.PmtVersionSetJson).HasJsonConversion().IsRequired(false).HasColumnType($"nvarchar({MaxVersionLength})");
        // Read from the details the pipeline wrote; never written itself.
        builder.Property(e => e.VersionSetJson).HasJsonConversion().IsRequired(false).HasColumnType($"nvarchar({MaxVersionLength})")
            .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);
        // The database default is the enum's zero value.
        builder.Property(e => e.LicenseConsumptionStatus).HasDefaultValue(default(Apps.LicenseConsumptionStatus));
        builder.Property(e => e.LicenseConsumptionFailureReason).HasDefaultValue(default(Apps.LicenseConsumptionFailureReason));
        // Deleting a stage deletes its ingestions with it.
        builder.HasOne(e => e.Stage).WithMany(s => s.Ingestions).HasForeignKey(e => e.StageId).OnDelete(DeleteBehavior.Cascade);
    }
}
