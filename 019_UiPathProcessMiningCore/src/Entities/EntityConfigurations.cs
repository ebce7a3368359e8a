/*
 * Fluent EF Core mappings, one class per entity, which EF Core calls while it builds the model.
 * Each Configure method sets table names, keys, column sizes, defaults, indexes and the delete
 * rule of each link. Strongly typed ids are stored as their underlying values through each id
 * type's EfCoreValueConverter, and object graphs go into JSON text columns through
 * HasJsonConversion. The classes share no state. The FieldId alias ties every FieldId here to the
 * type in the Apps namespace.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using FieldId = UiPath.ProcessMining.Core.Apps.FieldId;

namespace UiPath.ProcessMining.Core.Entities;

// Mappings of the entities that hold strongly typed ids, JSON columns or several links to one
// type: the tables, keys and links the migrations created.

public class PrincipalEntityConfiguration : IEntityTypeConfiguration<Principal>
{
    public void Configure(EntityTypeBuilder<Principal> builder)
    {
        // ValueGeneratedNever means EF Core never makes up a principal id on insert, so the caller
        // must set Id before saving.
        builder.Property(e => e.Id).ValueGeneratedNever().HasConversion<PrincipalId.EfCoreValueConverter>().HasComment("Principal GUID");
        builder.Property(e => e.Type).HasComment("Type of principal, either group or user");
        // Role membership is a many-to-many link through a join entity known only by the name
        // "RoleMembership", with no CLR class of its own, so its two columns exist as shadow
        // properties typed by the lambdas below.
        builder.HasMany(e => e.Roles).WithMany(r => r.Principals).UsingEntity("RoleMembership",
            r => r.HasOne(typeof(Role)).WithMany().HasForeignKey("RoleId").HasConstraintName("FK_RoleMemberships_RoleId_Roles_Id").OnDelete(DeleteBehavior.ClientSetNull),
            p => p.HasOne(typeof(Principal)).WithMany().HasForeignKey("PrincipalId").HasConstraintName("FK_RoleMemberships_PrincipalId_Principals_Id").OnDelete(DeleteBehavior.ClientSetNull),
            j =>
            {
                // The pair (PrincipalId, RoleId) is the key, so a principal holds a given role at
                // most once; the key index is nonclustered.
                j.ToTable("RoleMemberships").HasKey("PrincipalId", "RoleId").IsClustered(false);
                j.Property<PrincipalId>("PrincipalId").HasComment("Principal GUID");
                j.Property<RoleId>("RoleId").HasComment("Role GUID");
            });
        // Tenant membership repeats the role membership pattern, with its own join table and
        // constraint names. ClientSetNull leaves the database with no cascade on these
        // constraints.
        builder.HasMany(e => e.Tenants).WithMany(t => t.Principals).UsingEntity("TenantMembership",
            t => t.HasOne(typeof(Tenant)).WithMany().HasForeignKey("TenantId").HasConstraintName("FK_TenantMemberships_TenantId_Tenants_Id").OnDelete(DeleteBehavior.ClientSetNull),
            p => p.HasOne(typeof(Principal)).WithMany().HasForeignKey("PrincipalId").HasConstraintName("FK_TenantMemberships_PrincipalId_Principals_Id").OnDelete(DeleteBehavior.ClientSetNull),
            j =>
            {
                // The key (PrincipalId, TenantId) makes each principal a member of a tenant at
                // most once.
                j.ToTable("TenantMemberships").HasKey("PrincipalId", "TenantId").IsClustered(false);
                j.Property<PrincipalId>("PrincipalId").HasComment("Principal GUID");
                j.Property<TenantId>("TenantId").HasComment("Tenant GUID");
            });
    }
}

public class RoleEntityConfiguration : IEntityTypeConfiguration<Role>
{
    public void Configure(EntityTypeBuilder<Role> builder)
    {
        // Role ids, like principal ids, are never generated by EF Core and must be set by the
        // caller.
        builder.Property(e => e.Id).ValueGeneratedNever().HasConversion<RoleId.EfCoreValueConverter>().HasComment("Role GUID");
        builder.Property(e => e.TenantId).HasConversion<TenantId.EfCoreValueConverter>().HasComment("Foreign key Tenant ID");
        builder.Property(e => e.Name).HasMaxLength(255);
        // This unique index on Id sits beside the primary key.
        builder.HasIndex(e => e.Id, "IX_Roles_Id").IsUnique();
        // Each role belongs to one tenant; with ClientSetNull the database takes no action on
        // delete, and EF Core only adjusts roles it is tracking.
        builder.HasOne(e => e.Tenant).WithMany(t => t.Roles).HasForeignKey(e => e.TenantId).HasConstraintName("FK_Roles_TenantKey_Tenants_Id").OnDelete(DeleteBehavior.ClientSetNull);
    }
}

public class StageEntityConfiguration : IEntityTypeConfiguration<Stage>
{
    public void Configure(EntityTypeBuilder<Stage> builder)
    {
        builder.Property(e => e.Id).HasConversion<StageId.EfCoreValueConverter>();
        builder.Property(e => e.AppId).HasConversion<AppId.EfCoreValueConverter>();
        // The status enum is stored as a tinyint column, so its values must fit in 0 to 255.
        builder.Property(e => e.Status).HasColumnType("tinyint");
        // When no secret is given on insert, SQL Server fills AppSecret itself: it takes 40 random
        // bytes, hashes them with SHA2-512 and converts the hash to a hex string (style 2, no 0x
        // prefix) in an nvarchar(64), matching the column's length of 64.
        builder.Property(e => e.AppSecret).IsRequired().HasMaxLength(64).HasDefaultValueSql("CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)");
        // Required with an empty string default, so rows never hold NULL here.
        builder.Property(e => e.ProjectLocation).IsRequired().HasMaxLength(1023).HasDefaultValue(string.Empty)
            .HasComment("Location information for DBT project that needs to run for this app.");
        builder.Property(e => e.DataSourceArgument).HasMaxLength(1024);
        builder.Property(e => e.DatasetId).HasConversion<DatasetId.EfCoreValueConverter>();
        builder.Property(e => e.DbtDatasinkId).HasConversion<DatasinkId.EfCoreValueConverter>();
        // The column list is an object graph stored as JSON text.
        builder.Property(e => e.DbtDatabaseColumns).HasJsonConversion();
        builder.Property(e => e.SourceConnectionId).HasConversion<ConnectionId.EfCoreValueConverter>();
        builder.Property(e => e.TargetConnectionId).HasConversion<ConnectionId.EfCoreValueConverter>();
        builder.Property(e => e.SuccessfulIngestionId).HasConversion<IngestionId.EfCoreValueConverter>();
        builder.Property(e => e.LastIngestionId).HasConversion<IngestionId.EfCoreValueConverter>();
        builder.Property(e => e.LastExtractionId).HasConversion<ExtractionId.EfCoreValueConverter>();
        builder.Property(e => e.ProcessTreeId).HasConversion<ProcessTreeId.EfCoreValueConverter>();
        // An app has at most one stage of each StageType.
        builder.HasIndex(e => new { e.AppId, e.StageType }).IsUnique();
        // Deleting an app deletes its stages in the database.
        builder.HasOne(e => e.App).WithMany(a => a.Stages).HasForeignKey(e => e.AppId).OnDelete(DeleteBehavior.Cascade);
        // One-to-one links whose foreign key is on the stage, so EF Core gives each of these
        // columns a unique index and two stages can't point to the same ingestion or extraction.
        // NoAction makes the database refuse to delete an ingestion or extraction that a stage
        // still points to.
        builder.HasOne(e => e.SuccessfulIngestion).WithOne().HasForeignKey<Stage>(e => e.SuccessfulIngestionId).OnDelete(DeleteBehavior.NoAction);
        builder.HasOne(e => e.LastIngestion).WithOne().HasForeignKey<Stage>(e => e.LastIngestionId).OnDelete(DeleteBehavior.NoAction);
        builder.HasOne(e => e.LastExtraction).WithOne().HasForeignKey<Stage>(e => e.LastExtractionId).OnDelete(DeleteBehavior.NoAction);
        // Source and target connections are plain foreign keys with no navigation on Stage; a
        // connection still used by a stage can't be deleted.
        builder.HasOne<Connection>().WithMany().HasForeignKey(e => e.SourceConnectionId).OnDelete(DeleteBehavior.NoAction);
        builder.HasOne<Connection>().WithMany().HasForeignKey(e => e.TargetConnectionId).OnDelete(DeleteBehavior.NoAction);
    }
}

public class ConfiguredProcessAppPermissionEntityConfiguration : IEntityTypeConfiguration<ConfiguredProcessAppPermission>
{
    public void Configure(EntityTypeBuilder<ConfiguredProcessAppPermission> builder)
    {
        // Clustered composite key: one permission row per app and assignee.
        builder.HasKey(e => new { e.AppId, e.AssigneeId }).IsClustered();
        builder.Property(e => e.AppId).HasConversion<AppId.EfCoreValueConverter>();
        // App permissions are assigned to principals, while tenant permissions below are assigned
        // to roles.
        builder.Property(e => e.AssigneeId).HasConversion<PrincipalId.EfCoreValueConverter>();
        builder.HasIndex(e => e.AppId, "IX_ConfiguredProcessAppPermissions_AppId");
        builder.HasIndex(e => e.AssigneeId, "IX_ConfiguredProcessAppPermissions_AssigneeId");
        // Rows go away with the app or with the assignee.
        builder.HasOne(e => e.App).WithMany().HasForeignKey(e => e.AppId).OnDelete(DeleteBehavior.Cascade);
        builder.HasOne(e => e.Assignee).WithMany().HasForeignKey(e => e.AssigneeId).OnDelete(DeleteBehavior.Cascade);
    }
}

public class ConfiguredTenantPermissionEntityConfiguration : IEntityTypeConfiguration<ConfiguredTenantPermission>
{
    public void Configure(EntityTypeBuilder<ConfiguredTenantPermission> builder)
    {
        // One tenant permission per tenant and role, clustered on that pair.
        builder.HasKey(e => new { e.TenantId, e.AssigneeId }).IsClustered();
        builder.Property(e => e.TenantId).HasConversion<TenantId.EfCoreValueConverter>();
        // AssigneeId uses the role id converter, so tenant permissions are granted to roles.
        builder.Property(e => e.AssigneeId).HasConversion<RoleId.EfCoreValueConverter>();
        builder.HasIndex(e => e.AssigneeId, "IX_ConfiguredTenantPermissions_AssigneeId");
        builder.HasIndex(e => e.TenantId, "IX_ConfiguredTenantPermissions_TenantId");
        // Deleting the role or the tenant deletes its permission rows.
        builder.HasOne(e => e.Assignee).WithMany().HasForeignKey(e => e.AssigneeId).OnDelete(DeleteBehavior.Cascade);
        builder.HasOne(e => e.Tenant).WithMany().HasForeignKey(e => e.TenantId).OnDelete(DeleteBehavior.Cascade);
    }
}

public class ConfiguredRestrictedFieldEntityConfiguration : IEntityTypeConfiguration<ConfiguredRestrictedField>
{
    public void Configure(EntityTypeBuilder<ConfiguredRestrictedField> builder)
    {
        // A field is restricted at most once per app.
        builder.HasKey(e => new { e.AppId, e.FieldId });
        builder.Property(e => e.AppId).HasConversion<AppId.EfCoreValueConverter>();
        // FieldId is stored through its converter in a column of at most 255 characters.
        builder.Property(e => e.FieldId).HasConversion<FieldId.EfCoreValueConverter>().HasMaxLength(255);
        builder.HasIndex(e => e.AppId);
        builder.HasOne(e => e.App).WithMany(a => a.ConfiguredRestrictedFields).HasForeignKey(e => e.AppId).OnDelete(DeleteBehavior.Cascade);
    }
}

public class RestrictedFieldEntityConfiguration : IEntityTypeConfiguration<RestrictedField>
{
    public void Configure(EntityTypeBuilder<RestrictedField> builder)
    {
        // Adding UserId to the key scopes the restriction to one user, so the same field can be
        // restricted for several users of one app.
        builder.HasKey(e => new { e.AppId, e.FieldId, e.UserId });
        builder.Property(e => e.AppId).HasConversion<AppId.EfCoreValueConverter>();
        builder.Property(e => e.FieldId).HasConversion<FieldId.EfCoreValueConverter>().HasMaxLength(255);
        builder.Property(e => e.UserId).HasConversion<PrincipalId.EfCoreValueConverter>();
        builder.HasIndex(e => e.AppId);
        builder.HasOne(e => e.ProcessApp).WithMany(a => a.RestrictedFields).HasForeignKey(e => e.AppId).OnDelete(DeleteBehavior.Cascade);
        // The rows go away with the app or with the user.
        builder.HasOne(e => e.User).WithMany().HasForeignKey(e => e.UserId).OnDelete(DeleteBehavior.Cascade);
    }
}

public class ConfiguredSetOfRulesEntityConfiguration : IEntityTypeConfiguration<ConfiguredSetOfRules>
{
    public void Configure(EntityTypeBuilder<ConfiguredSetOfRules> builder)
    {
        // ToTable keeps the singular name "ConfiguredSetOfRules" for the table.
        builder.ToTable("ConfiguredSetOfRules");
        builder.Property(e => e.Id).HasConversion<SetOfRulesId.EfCoreValueConverter>();
        builder.Property(e => e.AppId).HasConversion<AppId.EfCoreValueConverter>();
        builder.Property(e => e.Name).HasMaxLength(128);
        builder.Property(e => e.Description).HasMaxLength(1024);
        builder.Property(e => e.ObjectTableName).HasMaxLength(256);
        // The rule model is stored as JSON in a column named "Json", not in one named after the
        // property.
        builder.Property(e => e.Model).HasJsonConversion().HasColumnName("Json");
        // Rule set names are unique within an app.
        builder.HasIndex(e => new { e.AppId, e.Name }).IsUnique();
        builder.HasIndex(e => new { e.AppId, e.ObjectTableName });
        builder.HasOne(e => e.ProcessApp).WithMany(a => a.ConfiguredSetOfRules).HasForeignKey(e => e.AppId).OnDelete(DeleteBehavior.Cascade);
        // The link to the protected object uses the pair (AppId, ObjectTableName) as its foreign
        // key, which must match that object's key or alternate key. Deleting either the app or the
        // protected object deletes the rule set.
        builder.HasOne(e => e.AppProtectedObject).WithMany(o => o.ConfiguredSetOfRules).HasForeignKey(e => new { e.AppId, e.ObjectTableName }).OnDelete(DeleteBehavior.Cascade);
    }
}

public class ConfiguredSetOfRulesAssignmentEntityConfiguration : IEntityTypeConfiguration<ConfiguredSetOfRulesAssignment>
{
    public void Configure(EntityTypeBuilder<ConfiguredSetOfRulesAssignment> builder)
    {
        // A rule set is assigned to a principal at most once.
        builder.HasKey(e => new { e.SetOfRulesId, e.AssigneeId });
        builder.Property(e => e.SetOfRulesId).HasConversion<SetOfRulesId.EfCoreValueConverter>();
        builder.Property(e => e.AssigneeId).HasConversion<PrincipalId.EfCoreValueConverter>();
        // Assignments go away with their rule set or with the assignee.
        builder.HasOne(e => e.SetOfRules).WithMany(s => s.Assignments).HasForeignKey(e => e.SetOfRulesId).OnDelete(DeleteBehavior.Cascade);
        builder.HasOne(e => e.Assignee).WithMany().HasForeignKey(e => e.AssigneeId).OnDelete(DeleteBehavior.Cascade);
    }
}

public class SetOfRulesEntityConfiguration : IEntityTypeConfiguration<SetOfRules>
{
    public void Configure(EntityTypeBuilder<SetOfRules> builder)
    {
        builder.ToTable("SetOfRules");
        // One rule set row per app and user, with its model kept as JSON in the "Json" column.
        builder.HasKey(e => new { e.AppId, e.UserId });
        builder.Property(e => e.AppId).HasConversion<AppId.EfCoreValueConverter>();
        builder.Property(e => e.UserId).HasConversion<PrincipalId.EfCoreValueConverter>();
        builder.Property(e => e.Model).HasJsonConversion().HasColumnName("Json");
        builder.HasOne(e => e.ProcessApp).WithMany(a => a.SetOfRules).HasForeignKey(e => e.AppId).OnDelete(DeleteBehavior.Cascade);
        builder.HasOne(e => e.User).WithMany().HasForeignKey(e => e.UserId).OnDelete(DeleteBehavior.Cascade);
    }
}

public class AuditEntityConfiguration : IEntityTypeConfiguration<Audit>
{
    public void Configure(EntityTypeBuilder<Audit> builder)
    {
        builder.ToTable("Audit");
        // The clustered key starts with Timestamp, so rows are stored in time order; Id breaks
        // ties between rows written at the same moment.
        builder.HasKey(e => new { e.Timestamp, e.Id }).IsClustered();
        // When the Timestamp sent is DateTime's default, EF Core leaves it out of the insert and
        // SQL Server stores the current UTC time.
        builder.Property(e => e.Timestamp).HasDefaultValueSql("(getutcdate())");
        // EF Core supplies a new GUID on insert when Id still holds the empty value.
        builder.Property(e => e.Id).ValueGeneratedOnAdd();
        builder.Property(e => e.Action).HasMaxLength(255).HasComment("What action was performed");
        builder.Property(e => e.Category).HasMaxLength(255).HasComment("The type of action that was performed. E.g. AccessControl.");
        builder.Property(e => e.Details).HasComment("Extra details/ information about the action");
        builder.Property(e => e.DetailsJSON).HasComment("Extra details/ information about the action in JSON");
        builder.Property(e => e.Entity).HasComment("Object/ who was affected. E.g. app guid.");
        builder.Property(e => e.Tenant).HasConversion<TenantId.EfCoreValueConverter>().HasComment("Tenant GUID");
        builder.Property(e => e.User).HasConversion<PrincipalId.EfCoreValueConverter>().HasComment("Subject/ who performed the action.");
    }
}

public class BackgroundJobEntityConfiguration : IEntityTypeConfiguration<BackgroundJob>
{
    public void Configure(EntityTypeBuilder<BackgroundJob> builder)
    {
        builder.ToTable("BackgroundJobs");
        // The table has no key, so EF Core can query it but won't track, insert, update or delete
        // these rows through SaveChanges.
        builder.HasNoKey();
        builder.Property(e => e.BackgroundJobIdentifier).HasMaxLength(255).HasComment("Identifier on behalf of which we are recording scan timestamp");
        // A scan time left at DateTime's default becomes the server's current UTC time on insert.
        builder.Property(e => e.ScanTimestamp).HasDefaultValueSql("(getutcdate())").HasComment("Timestamp of last scan");
    }
}

public class DataMigrationEntityConfiguration : IEntityTypeConfiguration<DataMigration>
{
    public void Configure(EntityTypeBuilder<DataMigration> builder)
    {
        // The migration id string is the key, so each migration has one status row.
        builder.HasKey(e => e.MigrationId);
        builder.Property(e => e.MigrationId).HasMaxLength(255);
        // The status is stored as its enum name, not as a number, and the database default is
        // Pending.
        builder.Property(e => e.Status).HasConversion<string>().HasMaxLength(255).HasDefaultValue(DataMigrationStatus.Pending)
            .HasComment("Migration status, one of: Pending, Running, Failed, Done, Skipped. Last 2 indicate inactive migration.");
        // Both timestamps fall back to the server's UTC time on insert when the default DateTime
        // is sent.
        builder.Property(e => e.Created).HasDefaultValueSql("getutcdate()");
        builder.Property(e => e.LastModified).HasDefaultValueSql("getutcdate()");
    }
}

public class OrganizationEntityConfiguration : IEntityTypeConfiguration<Organization>
{
    public void Configure(EntityTypeBuilder<Organization> builder)
    {
        // Organization ids come from the caller, never from EF Core.
        builder.Property(e => e.Id).ValueGeneratedNever().HasConversion<OrganizationId.EfCoreValueConverter>();
        // Entitlements are stored as JSON text.
        builder.Property(e => e.Entitlements).HasJsonConversion();
    }
}

public class ProcessAppVersionEntityConfiguration : IEntityTypeConfiguration<ProcessAppVersion>
{
    public void Configure(EntityTypeBuilder<ProcessAppVersion> builder)
    {
        // The primary key is nonclustered because the clustered index is the one on (AppTypeKey,
        // Tenant) below.
        builder.HasKey(e => e.Id).IsClustered(false);
        builder.Property(e => e.Tenant).HasConversion<TenantId.EfCoreValueConverter>().HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");
        builder.Property(e => e.AppTypeKey).HasMaxLength(255).HasComment("Process app unique code (AppType)");
        builder.Property(e => e.Version).HasMaxLength(450);
        builder.Property(e => e.DefaultName).HasMaxLength(255).HasComment("Default app name");
        builder.Property(e => e.DefaultDescription).HasMaxLength(1024).HasComment("Default app description");
        builder.Property(e => e.PublishTime).HasDefaultValueSql("GETUTCDATE()");
        builder.Property(e => e.SampleDataBlobsReady).HasDefaultValue(false);
        // The column type nvarchar(max) is what the database column gets, whatever the max length
        // of 4096 says.
        builder.Property(e => e.Metadata).HasMaxLength(4096).HasColumnType("nvarchar(max)").HasComment("Metadata as a JSON string");
        builder.Property(e => e.ReleaseNotes).HasMaxLength(4096).HasColumnType("nvarchar(max)").HasComment("What is new in this app version");
        builder.Property(e => e.SampleFileNames).HasComment("Comma-separated list of files that this app expects during ingestion");
        builder.HasIndex(e => e.PublishTime, "IX_ProcessAppVersion_AppTypeKey_PublishTime");
        // This index serves lookups of the current version of an app type within a tenant.
        builder.HasIndex(e => new { e.AppTypeKey, e.Tenant, e.VersionIsCurrent }, "IX_ProcessAppActiveVersions");
        builder.HasIndex(e => new { e.AppTypeKey, e.Tenant }, "IX_ProcessAppVersion_AppTypeKey_Tenant").IsClustered();
        // An app type has each version string at most once per tenant; this is why Version is
        // capped at 450 characters.
        builder.HasIndex(e => new { e.AppTypeKey, e.Tenant, e.Version }, "UQ_ProcessAppVersion").IsUnique();
    }
}

public class ProcessAppVersionMetadataEntityConfiguration : IEntityTypeConfiguration<ProcessAppVersionMetadata>
{
    public void Configure(EntityTypeBuilder<ProcessAppVersionMetadata> builder)
    {
        builder.ToTable("ProcessAppVersionMetadata");
        // Each version holds a given property name once, with rows clustered by version.
        builder.HasKey(e => new { e.AppVersionId, e.PropertyName }).IsClustered();
        builder.Property(e => e.AppVersionId).HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");
        builder.Property(e => e.Tenant).HasConversion<TenantId.EfCoreValueConverter>().HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");
        builder.Property(e => e.AppTypeKey).HasMaxLength(255).HasComment("Process app unique code (AppType)");
        builder.Property(e => e.PropertyName).HasComment("The metadata property name");
        builder.Property(e => e.PropertyValue).HasComment("The metadata property value");
        builder.HasIndex(e => new { e.AppTypeKey, e.Tenant }, "IX_ProcessAppVersionClusters");
        // Metadata rows are children of their version and are deleted with it by cascade.
        builder.HasOne(e => e.ProcessAppVersion).WithMany(v => v.MetadataProperties).HasForeignKey(e => e.AppVersionId).OnDelete(DeleteBehavior.Cascade)
            .HasConstraintName("FK_ProcessAppVersionMetadata_AppVersionId_ProcessAppVersion");
    }
}

public class ProcessAppPublicationEntityConfiguration : IEntityTypeConfiguration<ProcessAppPublication>
{
    public void Configure(EntityTypeBuilder<ProcessAppPublication> builder)
    {
        // Publications are stored in the "ProcessAppPublishHistory" table.
        builder.ToTable("ProcessAppPublishHistory");
        // The id falls back to a GUID made by SQL Server's newId() when none is sent.
        builder.Property(e => e.Id).HasDefaultValueSql("newId()");
        builder.Property(e => e.AppId).HasConversion<AppId.EfCoreValueConverter>().HasComment("Identifier of the corresponding app");
        builder.Property(e => e.UserId).HasConversion<PrincipalId.EfCoreValueConverter>();
        // Both edit versions are stored as plain ints through the EditVersion converter.
        builder.Property(e => e.Version).HasConversion<EditVersion.EfCoreValueConverter>();
        builder.Property(e => e.PublishVersion).HasConversion<EditVersion.EfCoreValueConverter>();
        builder.Property(e => e.Timestamp).HasDefaultValueSql("(getutcdate())");
        builder.HasIndex(e => new { e.AppId, e.Version });
        // Deleting the app deletes its publication history.
        builder.HasOne(e => e.App).WithMany(a => a.Publications).HasForeignKey(e => e.AppId).OnDelete(DeleteBehavior.Cascade);
        // SetNull keeps publications when their user is deleted, clearing UserId instead.
        builder.HasOne(e => e.User).WithMany(u => u.Publications).HasForeignKey(e => e.UserId).OnDelete(DeleteBehavior.SetNull);
        // The edit is found by the pair (AppId, Version), which must match the edit entity's key;
        // NoAction makes the database refuse to delete an edit that a publication still points to.
        builder.HasOne(e => e.Edit).WithMany(e => e.Publications).HasForeignKey(e => new { e.AppId, e.Version }).OnDelete(DeleteBehavior.NoAction);
    }
}

public class FilterCollectionEntityConfiguration : IEntityTypeConfiguration<FilterCollection>
{
    public void Configure(EntityTypeBuilder<FilterCollection> builder)
    {
        // FilterCollectionId is the key, since the property name doesn't follow EF Core's Id
        // convention.
        builder.HasKey(e => e.FilterCollectionId);
        builder.Property(e => e.FilterCollectionId).HasConversion<FilterCollectionId.EfCoreValueConverter>().HasComment("Id to uniquely identify a filter collection");
        builder.Property(e => e.StageId).HasConversion<StageId.EfCoreValueConverter>();
        // The filters are a JSON document in an NVARCHAR(MAX) column.
        builder.Property(e => e.Filters).HasJsonConversion().HasColumnType("NVARCHAR(MAX)").HasComment("A valid set of BE DTO'd filters");
        // Filter collections are deleted with their stage.
        builder.HasOne(e => e.Stage).WithMany(s => s.FilterCollections).HasForeignKey(e => e.StageId).OnDelete(DeleteBehavior.Cascade);
    }
}

public class ScheduledPipelineEntityConfiguration : IEntityTypeConfiguration<ScheduledPipeline>
{
    public void Configure(EntityTypeBuilder<ScheduledPipeline> builder)
    {
        builder.Property(e => e.Id).HasConversion<ScheduledPipelineId.EfCoreValueConverter>();
        builder.Property(e => e.PipelineId).HasConversion<PipelineId.EfCoreValueConverter>();
        builder.Property(e => e.StageId).HasConversion<StageId.EfCoreValueConverter>();
        // Scheduled pipelines are deleted with their stage.
        builder.HasOne(e => e.Stage).WithMany().HasForeignKey(e => e.StageId).OnDelete(DeleteBehavior.Cascade);
    }
}

public class ConfiguredTransactionEntityConfiguration : IEntityTypeConfiguration<ConfiguredTransaction>
{
    public void Configure(EntityTypeBuilder<ConfiguredTransaction> builder)
    {
        // A transaction name is configured at most once per stage.
        builder.HasKey(e => new { e.StageId, e.TransactionName });
        builder.Property(e => e.StageId).HasConversion<StageId.EfCoreValueConverter>();
        builder.Property(e => e.TenantId).HasConversion<TenantId.EfCoreValueConverter>();
        builder.Property(e => e.TransactionName).HasMaxLength(256);
        builder.HasIndex(e => e.TenantId, "IX_ConfiguredTransactions_Tenant");
        // Deleting the stage deletes its configured transactions, while a tenant that still has
        // any can't be deleted.
        builder.HasOne<Stage>().WithMany().HasForeignKey(e => e.StageId).OnDelete(DeleteBehavior.Cascade);
        builder.HasOne<Tenant>().WithMany().HasForeignKey(e => e.TenantId).OnDelete(DeleteBehavior.NoAction);
    }
}

public class ConnectionEntityConfiguration : IEntityTypeConfiguration<Connection>
{
    public void Configure(EntityTypeBuilder<Connection> builder)
    {
        builder.Property(e => e.Id).HasConversion<ConnectionId.EfCoreValueConverter>();
        builder.Property(e => e.Tenant).HasConversion<TenantId.EfCoreValueConverter>();
        // The outside connection ids are stored through their own converters; the extraction
        // service id goes into a column of at most 256 characters.
        builder.Property(e => e.IntegrationServiceConnectionId).HasConversion<IntegrationServiceConnectionId.EfCoreValueConverter>();
        builder.Property(e => e.ExtractionServiceConnectionId).HasConversion<ExtractionServiceConnectionId.EfCoreValueConverter>().HasMaxLength(256);
        builder.Property(e => e.Name).HasMaxLength(256);
        builder.Property(e => e.Version).HasMaxLength(256);
        // The table list is stored as JSON.
        builder.Property(e => e.Tables).HasJsonConversion();
        builder.Property(e => e.LastUpdated).HasDefaultValueSql("(getutcdate())");
        // SQL Server treats NULLs as equal in a unique index, so the filter is what lets many
        // connections have no extraction service id; for example, two agent connections without
        // one may both exist, but two rows with the same non-null id can't.
        builder.HasIndex(e => e.ExtractionServiceConnectionId).IsUnique().HasFilter("[ExtractionServiceConnectionId] IS NOT NULL");
        // The same filtered uniqueness applies to integration service ids.
        builder.HasIndex(e => e.IntegrationServiceConnectionId).IsUnique().HasFilter("[IntegrationServiceConnectionId] IS NOT NULL");
        builder.HasIndex(e => e.Tenant);
        // Names are unique within a tenant, but unnamed connections may repeat.
        builder.HasIndex(e => new { e.Tenant, e.Name }).IsUnique().HasFilter("[Name] IS NOT NULL");
        // Deleting a tenant deletes its connections.
        builder.HasOne<Tenant>().WithMany().HasForeignKey(e => e.Tenant).OnDelete(DeleteBehavior.Cascade);
    }
}

public class ConnectionTableEntityConfiguration : IEntityTypeConfiguration<ConnectionTable>
{
    public void Configure(EntityTypeBuilder<ConnectionTable> builder)
    {
        builder.Property(e => e.Id).HasConversion<ConnectionTableId.EfCoreValueConverter>();
        builder.Property(e => e.ConnectionId).HasConversion<ConnectionId.EfCoreValueConverter>();
        builder.Property(e => e.Name).HasMaxLength(256);
        // Each table's metadata is stored as JSON.
        builder.Property(e => e.Metadata).HasJsonConversion();
        builder.Property(e => e.LastUpdated).HasDefaultValueSql("(getutcdate())");
        // A connection holds each table name once.
        builder.HasIndex(e => new { e.ConnectionId, e.Name }).IsUnique();
        // Tables are deleted with their connection.
        builder.HasOne<Connection>().WithMany().HasForeignKey(e => e.ConnectionId).OnDelete(DeleteBehavior.Cascade);
    }
}

public class ExtractionEntityConfiguration : IEntityTypeConfiguration<Extraction>
{
    public void Configure(EntityTypeBuilder<Extraction> builder)
    {
        builder.Property(e => e.Id).HasConversion<ExtractionId.EfCoreValueConverter>();
        builder.Property(e => e.Tenant).HasConversion<TenantId.EfCoreValueConverter>();
        builder.Property(e => e.StageId).HasConversion<StageId.EfCoreValueConverter>();
        builder.Property(e => e.SourceConnectionId).HasConversion<ConnectionId.EfCoreValueConverter>();
        builder.Property(e => e.DestinationConnectionId).HasConversion<ConnectionId.EfCoreValueConverter>();
        // The job id and job name are strongly typed values stored as strings of at most 255
        // characters.
        builder.Property(e => e.ExtractionServiceJobId).HasConversion<ExtractionServiceJobId.EfCoreValueConverter>().HasMaxLength(255);
        builder.Property(e => e.ExtractionServiceJobName).HasConversion<ExtractionServiceJobName.EfCoreValueConverter>().HasMaxLength(255);
        // Creation time, retry count and status get database defaults when their CLR defaults are
        // sent; a new row starts with zero retries and the status enum's default value.
        builder.Property(e => e.CreationTime).HasDefaultValueSql("(getutcdate())");
        builder.Property(e => e.IsDeleted).HasDefaultValue(true);
        builder.Property(e => e.RetryCount).HasDefaultValue(0);
        builder.Property(e => e.Status).HasDefaultValue(default(ExtractionStatus));
        // These two indexes serve lookups by deletion flag and by status.
        builder.HasIndex(e => e.IsDeleted);
        builder.HasIndex(e => e.Status);
        // Neither connection can be deleted while an extraction refers to it.
        builder.HasOne(e => e.SourceConnection).WithMany().HasForeignKey(e => e.SourceConnectionId).OnDelete(DeleteBehavior.NoAction);
        builder.HasOne(e => e.DestinationConnection).WithMany().HasForeignKey(e => e.DestinationConnectionId).OnDelete(DeleteBehavior.NoAction);
        // Extractions are deleted with their stage; the tenant link takes no action on delete.
        builder.HasOne(e => e.Stage).WithMany(s => s.Extractions).HasForeignKey(e => e.StageId).OnDelete(DeleteBehavior.Cascade);
        builder.HasOne(e => e.AppTenant).WithMany().HasForeignKey(e => e.Tenant).OnDelete(DeleteBehavior.NoAction);
    }
}

public class ExtractionClientUsageEntityConfiguration : IEntityTypeConfiguration<ExtractionClientUsage>
{
    public void Configure(EntityTypeBuilder<ExtractionClientUsage> builder)
    {
        builder.ToTable("ExtractionClientUsage");
        // ExtractorId is the key, so each extractor has one usage row.
        builder.HasKey(e => e.ExtractorId);
        builder.Property(e => e.ExtractorId).HasConversion<ExtractorId.EfCoreValueConverter>();
    }
}

public class DataProtectionKeyEntityConfiguration : IEntityTypeConfiguration<Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey>
{
    /// <summary>
    /// The key Id of the data protection key entity is stored in a column named "IntId".
    /// </summary>
    public void Configure(EntityTypeBuilder<Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey> builder) =>
        builder.Property(e => e.Id).HasColumnName("IntId");
}

public class DistributedCacheEntityConfiguration : IEntityTypeConfiguration<DistributedCache>
{
    public void Configure(EntityTypeBuilder<DistributedCache> builder)
    {
        // The cache table is named "DistributedCache".
        builder.ToTable("DistributedCache");
        // Cache keys are at most 900 characters.
        builder.Property(e => e.Id).HasMaxLength(900);
        // The index on ExpiresAtTime serves lookups of rows by expiry time.
        builder.HasIndex(e => e.ExpiresAtTime);
    }
}
