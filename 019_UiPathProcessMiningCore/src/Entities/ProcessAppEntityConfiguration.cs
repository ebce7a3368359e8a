/*
 * Configures three process app tables for Entity Framework Core: apps, their edits and the
 * assignments of restricted fields. All three configurations take the same optional migration
 * converter and send every AppId column through HasAppIdConversion. This way a key and the foreign
 * keys pointing at it are written in one form. Apps and edits also pass their JSON through the
 * converter, and edits also pass their version number. Several columns are computed by SQL Server
 * from that JSON as it is stored.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using UiPath.ProcessMining.Core.Services.AppJsonMigration;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// With a migration converter, app ids and app JSON pass through its read and write hooks; without
/// one (design time) they are stored as they are.
/// </summary>
public class ProcessAppEntityConfiguration(IProcessAppMigrationConverter? converter) : IEntityTypeConfiguration<ProcessApp>
{
    public void Configure(EntityTypeBuilder<ProcessApp> builder)
    {
        builder.HasKey(e => e.Id);
        // Edits and restricted field assignments refer to this key, so their AppId columns use the
        // same conversion.
        builder.Property(e => e.Id).HasAppIdConversion(converter);
        builder.Property(e => e.Tenant).HasConversion<TenantId.EfCoreValueConverter>();
        builder.Property(e => e.Name).HasMaxLength(255);
        builder.Property(e => e.AppTypeKey).HasMaxLength(1023);
        // Rows inserted without a version get an empty string rather than null.
        builder.Property(e => e.AppTypeVersion).HasMaxLength(1023).HasDefaultValue(string.Empty);
        builder.Property(e => e.Json).HasColumnType("nvarchar(max)");
        if (converter is not null)
        {
            // Only the text that EF reads and writes is converted; the computed columns below
            // parse whatever the converter wrote to the database.
            builder.Property(e => e.Json).HasConversion(json => converter.OnWriteJsonToDb(json), json => converter.OnReadJsonFromDb(json));
        }
        // Status is stored as one byte, so its enum values must lie between 0 and 255.
        builder.Property(e => e.Status).HasColumnType("tinyint");
        builder.Property(e => e.ActiveBuildId).HasConversion<BuildId.EfCoreValueConverter>();
        // The database fills in the current UTC time when EF sends no value on insert.
        builder.Property(e => e.LastAppStatusChange).HasDefaultValueSql("(getutcdate())");
        builder.Property(e => e.LastBuildStatus).HasDefaultValue(default(Model.Transformation.BuildStatus)).HasComment("Last build status of the app");
        builder.Property(e => e.DevEnvIsInitialized).HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");
        builder.Property(e => e.LastBuildStatusChange).HasComment("Last time the build status was changed, null if never built");
        // Read from the app JSON by the database.
        builder.Property(e => e.Description).HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);
        builder.Property(e => e.Kpi1Name).HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);
        builder.Property(e => e.Kpi2Name).HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);
        // With the second argument true, each computed value is stored and recomputed when Json
        // changes. JSON_VALUE gives null when the path is missing, so SchemaVersion is then null.
        builder.Property(e => e.SchemaVersion).HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);
        builder.HasIndex(e => e.Tenant, "IX_ProcessApps_Tenant");
        // App names are unique within a tenant; different tenants may reuse a name.
        builder.HasIndex(e => new { e.Tenant, e.Name }, "UQ_UniqueAppName").IsUnique();
    }
}

/// <summary>
/// With a migration converter, the app id, the edit version and the edit JSON pass through its
/// hooks.
/// </summary>
public class ProcessAppEditEntityConfiguration(IProcessAppEditMigrationConverter? converter) : IEntityTypeConfiguration<ProcessAppEdit>
{
    public void Configure(EntityTypeBuilder<ProcessAppEdit> builder)
    {
        // Clustering on app, then version, keeps each app's edits together in version order.
        builder.HasKey(e => new { e.AppId, e.EditVersion }).IsClustered();
        builder.Property(e => e.AppId).HasAppIdConversion(converter).HasComment("Identifier of the corresponding app");
        if (converter is null)
        {
            // Without a converter, the edit JSON in Data is stored unchanged.
            builder.Property(e => e.EditVersion).HasConversion<EditVersion.EfCoreValueConverter>();
        }
        else
        {
            // With a converter, the version number and the edit JSON both go through its write
            // hooks on save and its read hooks on load.
            builder.Property(e => e.EditVersion).HasConversion(v => converter.OnWriteEditVersionToDb(v), v => converter.OnReadEditVersionFromDb(v));
            builder.Property(e => e.Data).HasConversion(json => converter.OnWriteJsonToDb(json), json => converter.OnReadJsonFromDb(json));
        }
        builder.Property(e => e.UserId).HasConversion<PrincipalId.EfCoreValueConverter>();
        builder.Property(e => e.Data).HasColumnType("nvarchar(max)").HasComment("Contains the edit that is done in JSON");
        builder.Property(e => e.Type).HasMaxLength(255).HasComment("The type of edit that is done");
        builder.Property(e => e.Timestamp).HasDefaultValueSql("(getutcdate())");
        builder.Property(e => e.DefaultObject).HasComputedColumnSql("JSON_VALUE(Data,'$.data.defaultObject')", true);
        builder.Property(e => e.SchemaVersion).HasComputedColumnSql("CAST(JSON_VALUE(Data,'$.schemaVersion') as int)", true);
        // Deleting an app deletes its edits; deleting a principal keeps the edits but clears their
        // UserId.
        builder.HasOne(e => e.App).WithMany(a => a.Edits).HasForeignKey(e => e.AppId).OnDelete(DeleteBehavior.Cascade);
        builder.HasOne(e => e.User).WithMany(u => u.Edits).HasForeignKey(e => e.UserId).OnDelete(DeleteBehavior.SetNull);
    }
}

/// <summary>
/// Assignments are keyed by app, field and assignee, so a principal is assigned a given field of an
/// app at most once.
/// </summary>
public class ConfiguredRestrictedFieldAssignmentEntityConfiguration(IProcessAppMigrationConverter? converter) : IEntityTypeConfiguration<ConfiguredRestrictedFieldAssignment>
{
    public void Configure(EntityTypeBuilder<ConfiguredRestrictedFieldAssignment> builder)
    {
        builder.ToTable("ConfiguredRestrictedFieldAssignments");
        builder.HasKey(e => new { e.AppId, e.FieldId, e.AssigneeId });
        builder.Property(e => e.AppId).HasAppIdConversion(converter);
        builder.Property(e => e.FieldId).HasConversion<Apps.FieldId.EfCoreValueConverter>().HasMaxLength(255);
        builder.Property(e => e.AssigneeId).HasConversion<PrincipalId.EfCoreValueConverter>();
        builder.HasOne(e => e.App).WithMany(a => a.ConfiguredRestrictedFieldAssignments).HasForeignKey(e => e.AppId).OnDelete(DeleteBehavior.Cascade);
        builder.HasOne(e => e.Assignee).WithMany().HasForeignKey(e => e.AssigneeId).OnDelete(DeleteBehavior.Cascade);
        builder.HasIndex(e => e.AppId);
        builder.HasIndex(e => e.AssigneeId);
        // The foreign key pairs AppId with FieldId, so the field must belong to the same app. With
        // NoAction, deleting a restricted field does not remove its assignments through this
        // relation; they go when their app or assignee is deleted.
        builder.HasOne(e => e.RestrictedField).WithMany(f => f.Assignments).HasForeignKey(e => new { e.AppId, e.FieldId }).OnDelete(DeleteBehavior.NoAction);
    }
}

/// <summary>
/// All three configurations above use this, so every AppId column is converted the same way.
/// </summary>
public static class AppIdConversionExtensions
{
    /// <summary>
    /// App ids go through the converter's hooks when there is one, else through AppId's own
    /// converter.
    /// </summary>
    public static PropertyBuilder<AppId> HasAppIdConversion(this PropertyBuilder<AppId> property, IProcessAppMigrationConverter? converter) =>
        converter is null
            ? property.HasConversion<AppId.EfCoreValueConverter>()
            : property.HasConversion(id => converter.OnWriteAppIdToDb(id), id => converter.OnReadAppIdFromDb(id));
}
