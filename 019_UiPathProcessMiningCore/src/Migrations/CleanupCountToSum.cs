/*
 * Data migration for the metadata database. Up rewrites JSON already stored in the Ingestions
 * table so that two specific extra fields get Kind 'numeric'. Down leaves the data as it is.
 * BuildTargetModel records the whole entity model as it stands after this migration, and EF Core
 * compares it with the model of the next migration. That model is declared in three passes: first
 * each entity's columns, keys and indexes, then the foreign keys between them, then the collection
 * navigations on the principal side. Entities are named by string, so later passes only resolve if
 * the earlier blocks used the same names.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations;

/// <summary>
/// These attributes tie the migration to MetadataDbContext and give it an id. EF Core sorts
/// migrations by that id and records applied ids in its history table. Renaming the id makes a
/// database that already ran this migration see it as new and run Up again.
/// </summary>
[DbContext(typeof(MetadataDbContext))]
[Migration("20230417093518_CleanupCountToSum")]
public class CleanupCountToSum : Migration
{
    /// <summary>
    /// Runs one UPDATE per array position. Each UPDATE rewrites only rows whose extra field at that
    /// position has one of the two listed Ids. Rows with a NULL DetailsJson, or with no entry at
    /// that path, are skipped because JSON_VALUE yields NULL and NULL IN (...) is not true. Running
    /// Up twice gives the same result, since it only writes the constant 'numeric'.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Only positions 0 and 1 of ExtraFields are checked. For example, a row whose
        // ExtraFields[1].Field.Id is '_qm_count2sum_edge' is changed by the second pass. The same
        // Id at ExtraFields[2] is left alone. The index is an int from this fixed array, so
        // interpolating it into the SQL text only ever produces the literals 0 and 1.
        foreach(var index in new[] { 0, 1 })
            migrationBuilder.Sql($"""

                    UPDATE [Ingestions]
                    SET [DetailsJson] = JSON_MODIFY([DetailsJson], '$.MaterializationDetails.ExtraFields[{index}].Field.Kind', 'numeric')
                    WHERE [DetailsJson] IS NOT NULL
                    AND JSON_VALUE([DetailsJson], '$.MaterializationDetails.ExtraFields[{index}].Field.Id') IN ('_qm_count2sum_activity', '_qm_count2sum_edge')
"""
            );
    }

    /// <summary>
    /// No SQL runs on revert, so rows already set to 'numeric' by Up keep that Kind after rolling
    /// back past this migration.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {}

    /// <summary>
    /// Model state after this migration. It is not applied to the database; EF Core reads it to
    /// work out the schema differences for the next migration. Editing it by hand changes what the
    /// next generated migration will contain, not the current tables.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // 128 is the identifier length SQL Server allows for table, column and constraint names.
        modelBuilder
            .HasAnnotation("ProductVersion", "7.0.4")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Identity columns in this model default to starting at 1 and stepping by 1, unless a
        // property overrides it.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

        // Storage for ASP.NET Core data protection keys. The CLR property Id is mapped to a column
        // named IntId, so raw SQL against this table must use IntId.
        modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
        {
            b.Property<int>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("int")
                .HasColumnName("IntId");

            // The database assigns Id on insert: the first key row gets 1, the next 2, and so on.
            SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

            b.Property<string>("FriendlyName")
                .HasColumnType("nvarchar(max)");

            b.Property<string>("Xml")
                .HasColumnType("nvarchar(max)");

            b.HasKey("Id");

            b.ToTable("DataProtectionKeys");
        });

        // Join entity linking principals to roles. It is named without a namespace, so the
        // relationship block below must use exactly "RoleMembership" to reach it.
        modelBuilder.Entity("RoleMembership", b =>
        {
            b.Property<Guid>("PrincipalId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Principal GUID");

            b.Property<Guid>("RoleId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Role GUID");

            b.HasKey("PrincipalId", "RoleId");

            // The composite key leads with PrincipalId, so lookups by principal can use the key.
            // This extra index serves lookups by RoleId alone.
            b.HasIndex("RoleId");

            // The key is nonclustered, so the key does not set the physical order of the rows.
            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

            b.ToTable("RoleMemberships", (string)null);
        });

        // Same layout as RoleMembership but links principals to tenants. The separate TenantId
        // index covers searches that start from the tenant.
        modelBuilder.Entity("TenantMembership", b =>
        {
            b.Property<Guid>("PrincipalId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Principal GUID");

            b.Property<Guid>("TenantId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Tenant GUID");

            b.HasKey("PrincipalId", "TenantId");

            b.HasIndex("TenantId");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

            b.ToTable("TenantMemberships", (string)null);
        });

        // Audit trail row. Rows are clustered by the key (Timestamp, Id) declared below, so rows
        // are stored in time order and reading a time range scans neighbouring pages.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
        {
            // SQL Server fills this with getutcdate() when an insert supplies no value, so
            // timestamps come from the database clock in UTC.
            b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            b.Property<Guid>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("uniqueidentifier");

            b.Property<string>("Action")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("What action was performed");

            b.Property<string>("Category")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("The type of action that was performed. E.g. AccessControl.");

            b.Property<string>("Details")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasComment("Extra details/ information about the action");

            b.Property<string>("DetailsJSON")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasComment("Extra details/ information about the action in JSON");

            b.Property<Guid>("Entity")
                .HasColumnType("uniqueidentifier")
                .HasComment("Object/ who was affected. E.g. app guid.");

            b.Property<int>("EntityType")
                .HasColumnType("int");

            b.Property<Guid>("Tenant")
                .HasColumnType("uniqueidentifier")
                .HasComment("Tenant GUID");

            b.Property<Guid>("User")
                .HasColumnType("uniqueidentifier")
                .HasComment("Subject/ who performed the action.");

            // Timestamp comes first in the key. Two entries written in the same instant are kept
            // apart only by Id.
            b.HasKey("Timestamp", "Id");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

            b.ToTable("Audit", (string)null);
        });

        // Tracks when a background job identified by BackgroundJobIdentifier last scanned. No key
        // is declared in this block.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
        {
            b.Property<string>("BackgroundJobIdentifier")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Identifier on behalf of which we are recording scan timestamp");

            // If an insert omits ScanTimestamp, the server stores the current UTC time.
            b.Property<DateTime>("ScanTimestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())")
                .HasComment("Timestamp of last scan");

            b.ToTable("BackgroundJobs");
        });

        // Permission grant of a principal on an app. Actions is stored as a plain int, with one
        // row per (AppId, AssigneeId) pair. The two named indexes let queries start from either
        // the app or the assignee.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            b.HasKey("AppId", "AssigneeId");

            b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

            b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), false);

            b.ToTable("ConfiguredProcessAppPermissions");
        });

        // Field of an app marked as restricted. Its key (AppId, FieldId) is the target of the
        // composite foreign key from ConfiguredRestrictedFieldAssignment.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("FieldId")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)");

            b.HasKey("AppId", "FieldId");

            b.HasIndex("AppId");

            b.ToTable("ConfiguredRestrictedFields");
        });

        // Assigns a restricted field to a principal. The three-part key means the same principal
        // can hold a given field of a given app only once.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("FieldId")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            b.HasKey("AppId", "FieldId", "AssigneeId");

            b.HasIndex("AppId");

            b.HasIndex("AssigneeId");

            b.ToTable("ConfiguredRestrictedFieldAssignments");
        });

        // Named rule set of an app. The CLR property Model is stored in a column called Json.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("Description")
                .IsRequired()
                .HasMaxLength(1024)
                .HasColumnType("nvarchar(1024)");

            b.Property<string>("Model")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasColumnName("Json");

            b.Property<string>("Name")
                .IsRequired()
                .HasMaxLength(128)
                .HasColumnType("nvarchar(128)");

            b.HasKey("Id");

            // No two rule sets of the same app may share a Name. Different apps may reuse the same
            // Name.
            b.HasIndex("AppId", "Name")
                .IsUnique();

            b.ToTable("ConfiguredSetOfRules");
        });

        // Assigns a rule set to a principal. The key stops the same pair from being stored twice.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
        {
            b.Property<Guid>("SetOfRulesId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            b.HasKey("SetOfRulesId", "AssigneeId");

            b.HasIndex("AssigneeId");

            b.ToTable("ConfiguredSetOfRulesAssignments");
        });

        // Tenant-level grant. Unlike the app-level grants, AssigneeId here points to a Role, as
        // the relationship block further down shows.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
        {
            b.Property<Guid>("TenantId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            b.HasKey("TenantId", "AssigneeId");

            b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

            b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"), false);

            b.ToTable("ConfiguredTenantPermissions");
        });

        // Key-value cache rows with binary values, where expiry is tracked per row.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
        {
            b.Property<string>("Id")
                .HasMaxLength(900)
                .HasColumnType("nvarchar(900)");

            // Absolute and sliding expiry are both nullable, so a row may carry either, both or
            // neither besides ExpiresAtTime.
            b.Property<DateTimeOffset?>("AbsoluteExpiration")
                .HasColumnType("datetimeoffset");

            b.Property<DateTimeOffset>("ExpiresAtTime")
                .HasColumnType("datetimeoffset");

            b.Property<long?>("SlidingExpirationInSeconds")
                .HasColumnType("bigint");

            b.Property<byte[]>("Value")
                .IsRequired()
                .HasColumnType("varbinary(max)");

            b.HasKey("Id");

            // The index on ExpiresAtTime lets a query find expired rows by a range on that column
            // instead of scanning the whole table.
            b.HasIndex("ExpiresAtTime");

            b.ToTable("DistributedCache");
        });

        // One ingestion run of an app. DetailsJson is the column that Up rewrites.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("DatabaseSchemaName")
                .HasMaxLength(128)
                .HasColumnType("nvarchar(128)");

            b.Property<string>("DetailsJson")
                .HasColumnType("nvarchar(max)");

            b.Property<string>("FailureReason")
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)");

            // Stored computed column. Status 2 gives 1 (true) and every other status gives 0. The
            // trailing true makes SQL Server persist the value, which lets the index below include
            // it. The application cannot write it; EF Core reads it back after insert and update.
            b.Property<bool>("IsSuccessful")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("bit")
                .HasComputedColumnSql("CAST(IIF([Status] = 2, 1, 0) AS BIT)", true);

            b.Property<string>("Kpis")
                .HasColumnType("nvarchar(max)");

            b.Property<DateTime>("LastUpdated")
                .HasColumnType("datetime2");

            b.Property<int>("Status")
                .HasColumnType("int");

            b.HasKey("Id");

            // Supports queries that filter by app and success and order by LastUpdated.
            b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

            // The included columns are copied into the index leaf, so a query through this index
            // that reads FailureReason, DetailsJson or Kpis needs no lookup into the base table.
            // As a result, every write to those three columns also updates the index.
            SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), new[] { "FailureReason", "DetailsJson", "Kpis" });

            b.ToTable("Ingestions");
        });

        // Principal known to the system. Type is an int; per its column comment it tells group
        // from user.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier")
                .HasComment("Principal GUID");

            b.Property<int>("Type")
                .HasColumnType("int")
                .HasComment("Type of principal, either group or user");

            b.HasKey("Id");

            b.ToTable("Principals");
        });

        // Process app. Several of its columns are computed from the JSON document in Json, so they
        // change whenever Json is written.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier");

            // Default made on the server from 40 random bytes hashed with SHA2_512. CONVERT with
            // style 2 writes the 64-byte hash as 128 hex characters without a 0x prefix, and
            // nvarchar(64) keeps the first 64 of them.
            b.Property<string>("AppSecret")
                .IsRequired()
                .ValueGeneratedOnAdd()
                .HasMaxLength(64)
                .HasColumnType("nvarchar(64)")
                .HasDefaultValueSql("CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)");

            b.Property<string>("AppTypeKey")
                .IsRequired()
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)");

            // Defaults to an empty string, so rows inserted without this value still meet the
            // IsRequired rule.
            b.Property<string>("AppTypeVersion")
                .IsRequired()
                .ValueGeneratedOnAdd()
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)")
                .HasDefaultValue("");

            // Read from Json at '$.summary.description'. JSON_VALUE gives NULL when the path is
            // missing or its value is not a scalar, so an app without that entry has a NULL
            // Description.
            b.Property<string>("Description")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("nvarchar(max)")
                .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

            // Defaults to false when an insert leaves it out.
            b.Property<bool>("DevMode")
                .ValueGeneratedOnAdd()
                .HasColumnType("bit")
                .HasComment("If DevMode set to true the Application used as development environment")
                .HasDefaultValue(false);

            // The three nullable ingestion ids below point back into Ingestions. A NULL means
            // there is no such ingestion yet.
            b.Property<Guid?>("FailedIngestionId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("Json")
                .IsRequired()
                .HasColumnType("nvarchar(max)");

            // Kpi1Name and Kpi2Name come from the summary section of Json in the same way as
            // Description, and are NULL when missing.
            b.Property<string>("Kpi1Name")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("nvarchar(max)")
                .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

            b.Property<string>("Kpi2Name")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("nvarchar(max)")
                .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

            b.Property<DateTime?>("LastAppStatusChange")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            b.Property<Guid?>("LastIngestionId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("Name")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)");

            // Defaults to an empty string so existing and new rows satisfy IsRequired without a
            // value being supplied.
            b.Property<string>("ProjectLocation")
                .IsRequired()
                .ValueGeneratedOnAdd()
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)")
                .HasComment("Location information for DBT project that needs to run for this app.")
                .HasDefaultValue("");

            b.Property<string>("SasUri")
                .HasColumnType("nvarchar(max)")
                .HasComment("App Container SAS Url (encrypted)");

            // Cast to int from '$.schemaVersion'. If that entry is missing the column is NULL,
            // which the nullable int allows.
            b.Property<int?>("SchemaVersion")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("int")
                .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

            // Status is a tinyint, so it holds values 0 to 255.
            b.Property<byte>("Status")
                .HasColumnType("tinyint");

            b.Property<Guid?>("SuccessfulIngestionId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("Tenant")
                .HasColumnType("uniqueidentifier");

            b.HasKey("Id");

            // Filtered unique index. At most one app may point to a given ingestion as its failed
            // ingestion, while any number of apps may leave the column NULL. The two indexes that
            // follow apply the same rule to LastIngestionId and SuccessfulIngestionId.
            b.HasIndex("FailedIngestionId")
                .IsUnique()
                .HasFilter("[FailedIngestionId] IS NOT NULL");

            b.HasIndex("LastIngestionId")
                .IsUnique()
                .HasFilter("[LastIngestionId] IS NOT NULL");

            b.HasIndex("SuccessfulIngestionId")
                .IsUnique()
                .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

            b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

            // App names are unique within a tenant. Two tenants may each have an app with the same
            // name.
            b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                .IsUnique();

            b.ToTable("ProcessApps");
        });

        // Each stored edit of an app, keyed by the app and its EditVersion.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Identifier of the corresponding app");

            b.Property<int>("EditVersion")
                .HasColumnType("int");

            b.Property<string>("Data")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasComment("Contains the edit that is done in JSON");

            // Computed and persisted from the schemaVersion entry inside Data. It is NULL if that
            // entry is missing.
            b.Property<int?>("SchemaVersion")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("int")
                .HasComputedColumnSql("CAST(JSON_VALUE(Data,'$.schemaVersion') as int)", true);

            b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            b.Property<string>("Type")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("The type of edit that is done");

            b.Property<Guid?>("UserId")
                .HasColumnType("uniqueidentifier");

            // Version is an identity column separate from the key. The database numbers it across
            // the whole table rather than per app, so it goes 1, 2, 3 across all apps.
            b.Property<int>("Version")
                .ValueGeneratedOnAdd()
                .HasColumnType("int");

            SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"), 1L, 1);

            // The key is clustered on (AppId, EditVersion), so one app's edits are stored together
            // in EditVersion order.
            b.HasKey("AppId", "EditVersion");

            b.HasIndex("UserId");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"));

            b.ToTable("ProcessAppEdits");
        });

        // Direct permission grant of a principal on an app. It has the same shape as the
        // configured grant, but the column is named UserId.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("UserId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            b.HasKey("AppId", "UserId");

            b.HasIndex(new[] { "AppId" }, "IX_ProcessAppPermissions_AppId");

            b.HasIndex(new[] { "UserId" }, "IX_ProcessAppPermissions_UserId");

            b.ToTable("ProcessAppPermissions");
        });

        // Publication of an app at a given Version. It is stored in the table
        // ProcessAppPublishHistory, not under the entity name.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Identifier of the corresponding app");

            b.Property<int>("Version")
                .HasColumnType("int");

            b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            b.Property<Guid?>("UserId")
                .HasColumnType("uniqueidentifier");

            // (AppId, Version) is also the foreign key to ProcessAppEdit, whose key is (AppId,
            // EditVersion). So a publication's Version must equal the EditVersion of an existing
            // edit of the same app.
            b.HasKey("AppId", "Version");

            b.HasIndex("UserId");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

            b.ToTable("ProcessAppPublishHistory");
        });

        // One published version of an app type per tenant. The clustered key (AppTypeKey, Tenant,
        // PublishTime) keeps one app type's versions together in publish order.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
        {
            b.Property<string>("AppTypeKey")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Process app unique code (AppType)");

            b.Property<Guid>("Tenant")
                .ValueGeneratedOnAdd()
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

            // The server fills PublishTime with the current UTC time when an insert omits it.
            // Since it is part of the key, two versions of the same app type and tenant cannot
            // share a PublishTime.
            b.Property<DateTime>("PublishTime")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("GETUTCDATE()");

            b.Property<string>("DefaultDescription")
                .IsRequired()
                .HasMaxLength(1024)
                .HasColumnType("nvarchar(1024)")
                .HasComment("Default app description");

            b.Property<string>("DefaultName")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Default app name");

            b.Property<Guid>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("uniqueidentifier");

            b.Property<string>("Metadata")
                .HasMaxLength(4096)
                .HasColumnType("nvarchar(max)")
                .HasComment("Metadata as a JSON string");

            b.Property<string>("Model")
                .IsRequired()
                .HasColumnType("nvarchar(max)");

            b.Property<string>("ReleaseNotes")
                .IsRequired()
                .HasMaxLength(4096)
                .HasColumnType("nvarchar(max)")
                .HasComment("What is new in this app version");

            b.Property<bool>("SampleDataReady")
                .ValueGeneratedOnAdd()
                .HasColumnType("bit")
                .HasDefaultValue(false);

            b.Property<string>("SampleFileNames")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasComment("Comma-separated list of files that this app expects during ingestion");

            // nvarchar(450) keeps the string short enough to sit in the unique index below
            // together with the other key columns.
            b.Property<string>("Version")
                .IsRequired()
                .HasColumnType("nvarchar(450)");

            // VersionIsCurrent is indexed with AppTypeKey and Tenant, so the current version of an
            // app type can be found without reading every version.
            b.Property<bool>("VersionIsCurrent")
                .HasColumnType("bit");

            b.HasKey("AppTypeKey", "Tenant", "PublishTime");

            b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

            // Version labels are unique per app type and tenant, independent of PublishTime.
            b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                .IsUnique();

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

            b.ToTable("ProcessAppVersions");
        });

        // One row per metadata property of an app version. Its key is the version's three-part key
        // plus PropertyName, so a property name appears once per version.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
        {
            b.Property<string>("AppTypeKey")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Process app unique code (AppType)");

            b.Property<Guid>("Tenant")
                .ValueGeneratedOnAdd()
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

            // Unlike on ProcessAppVersion, PublishTime has no default here. It must be supplied to
            // match the parent version's key.
            b.Property<DateTime>("PublishTime")
                .HasColumnType("datetime2");

            b.Property<string>("PropertyName")
                .HasColumnType("nvarchar(450)")
                .HasComment("The metadata property name");

            b.Property<string>("PropertyValue")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasComment("The metadata property value");

            b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

            // Index on the three parent key columns, serving the join from a version to its
            // properties.
            b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

            b.ToTable("ProcessAppVersionMetadata");
        });

        // Restricted field for a single user of an app. The three-part key allows one row per app,
        // field and user.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("FieldId")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)");

            b.Property<Guid>("UserId")
                .HasColumnType("uniqueidentifier");

            b.HasKey("AppId", "FieldId", "UserId");

            b.HasIndex("AppId");

            b.HasIndex("UserId");

            b.ToTable("RestrictedFields");
        });

        // Role belonging to a tenant. TenantId is indexed for listing a tenant's roles.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier")
                .HasComment("Role GUID");

            b.Property<string>("Name")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)");

            b.Property<Guid>("TenantId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Foreign key Tenant ID");

            b.HasKey("Id");

            b.HasIndex("TenantId");

            b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                .IsUnique();

            b.ToTable("Roles");
        });

        // Per-user rule set of an app. The key (AppId, UserId) allows one set per user and app,
        // and Model is stored in the Json column.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("UserId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("Model")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasColumnName("Json");

            b.HasKey("AppId", "UserId");

            b.HasIndex("UserId");

            b.ToTable("SetOfRules");
        });

        // Tenant record. Name and SwWarehouse are required strings of up to 255 characters.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier")
                .HasComment("Tenant GUID");

            b.Property<string>("Name")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Tenant Name");

            b.Property<string>("SwWarehouse")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Snowflake Warehouse");

            b.HasKey("Id");

            b.ToTable("Tenants");
        });

        // Direct tenant-level grant of a principal, with named indexes on both key columns.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
        {
            b.Property<Guid>("TenantId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("UserId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            b.HasKey("TenantId", "UserId");

            b.HasIndex(new[] { "TenantId" }, "IX_TenantPermissions_TenantId");

            b.HasIndex(new[] { "UserId" }, "IX_TenantPermissions_UserId");

            b.ToTable("TenantPermissions");
        });

        // Per-principal key-value store. Value is a string column; per its column comment it holds
        // JSON.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
        {
            b.Property<Guid>("PrincipalId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Identifier of the Principal owning the value");

            b.Property<string>("Key")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Key used to retrieve the value");

            b.Property<string>("Value")
                .IsRequired()
                .HasColumnType("NVARCHAR(MAX)")
                .HasComment("Any valid JSON");

            // The nonclustered key (PrincipalId, Key) allows one value per key for each principal.
            // Writing an existing key must update the row rather than insert a new one.
            b.HasKey("PrincipalId", "Key");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

            b.ToTable("UserData");
        });

        // Relationships start here. Every entity must already have been declared above. The join
        // entities have foreign keys but no navigations, so the null navigation names.
        modelBuilder.Entity("RoleMembership", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", null)
                .WithMany()
                .HasForeignKey("PrincipalId")
                .IsRequired()
                .HasConstraintName("FK_RoleMemberships_PrincipalId_Principals_Id");

            b.HasOne("UiPath.ProcessMining.Core.Entities.Role", null)
                .WithMany()
                .HasForeignKey("RoleId")
                .IsRequired()
                .HasConstraintName("FK_RoleMemberships_RoleId_Roles_Id");
        });

        modelBuilder.Entity("TenantMembership", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", null)
                .WithMany()
                .HasForeignKey("PrincipalId")
                .IsRequired()
                .HasConstraintName("FK_TenantMemberships_PrincipalId_Principals_Id");

            b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                .WithMany()
                .HasForeignKey("TenantId")
                .IsRequired()
                .HasConstraintName("FK_TenantMemberships_TenantId_Tenants_Id");
        });

        // Deleting an app or a principal removes its configured permission rows, because both
        // foreign keys cascade.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany()
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                .WithMany()
                .HasForeignKey("AssigneeId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("App");

            b.Navigation("Assignee");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("ConfiguredRestrictedFields")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("App");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("ConfiguredRestrictedFieldAssignments")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                .WithMany()
                .HasForeignKey("AssigneeId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            // Composite foreign key to the restricted field through (AppId, FieldId). It uses
            // NoAction because these rows are already removed by the cascade from ProcessApp
            // through AppId. A second cascade path from ProcessApp to the same table is refused by
            // SQL Server when the constraint is created. To delete a restricted field on its own,
            // its assignments must be deleted first.
            b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                .WithMany("Assignments")
                .HasForeignKey("AppId", "FieldId")
                .OnDelete(DeleteBehavior.NoAction)
                .IsRequired();

            b.Navigation("App");

            b.Navigation("Assignee");

            b.Navigation("RestrictedField");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                .WithMany("ConfiguredSetOfRules")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("ProcessApp");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                .WithMany()
                .HasForeignKey("AssigneeId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", "SetOfRules")
                .WithMany("Assignments")
                .HasForeignKey("SetOfRulesId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Assignee");

            b.Navigation("SetOfRules");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
        {
            // The assignee of a tenant permission is a Role, not a Principal. Deleting the role
            // removes its tenant grants.
            b.HasOne("UiPath.ProcessMining.Core.Entities.Role", "Assignee")
                .WithMany()
                .HasForeignKey("AssigneeId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                .WithMany()
                .HasForeignKey("TenantId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Assignee");

            b.Navigation("Tenant");
        });

        // Deleting an app removes all of its ingestions.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("Ingestions")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("App");
        });

        // These three one-to-one links point from the app to its ingestions, the reverse direction
        // of the cascade above. They use NoAction, so deleting an ingestion that an app still
        // references through any of the three columns fails until that column is set to NULL or
        // another ingestion.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "FailedIngestion")
                .WithOne()
                .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "FailedIngestionId")
                .OnDelete(DeleteBehavior.NoAction);

            b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                .WithOne()
                .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "LastIngestionId")
                .OnDelete(DeleteBehavior.NoAction);

            b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "SuccessfulIngestion")
                .WithOne()
                .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "SuccessfulIngestionId")
                .OnDelete(DeleteBehavior.NoAction);

            b.Navigation("FailedIngestion");

            b.Navigation("LastIngestion");

            b.Navigation("SuccessfulIngestion");
        });

        // Deleting an app removes its edits.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("Edits")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            // SetNull: deleting a principal keeps its edits but clears UserId, which is why UserId
            // is nullable.
            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                .WithMany("Edits")
                .HasForeignKey("UserId")
                .OnDelete(DeleteBehavior.SetNull);

            b.Navigation("App");

            b.Navigation("User");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("Permissions")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                .WithMany()
                .HasForeignKey("UserId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("App");

            b.Navigation("User");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("Publications")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            // Publications, like edits, keep their rows when the publishing principal is deleted
            // and only lose the UserId.
            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                .WithMany("Publications")
                .HasForeignKey("UserId")
                .OnDelete(DeleteBehavior.SetNull);

            // One-to-one link from each publication to exactly one edit through (AppId, Version).
            // NoAction avoids a second cascade path from ProcessApp, which already cascades to
            // both tables. Removing the app removes both tables' rows through their own AppId
            // cascades.
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                .WithOne("Publication")
                .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                .OnDelete(DeleteBehavior.NoAction)
                .IsRequired();

            b.Navigation("App");

            b.Navigation("Edit");

            b.Navigation("User");
        });

        // Deleting a version removes its metadata properties. The named constraint joins on all
        // three parent key columns.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                .WithMany("MetadataProperties")
                .HasForeignKey("AppTypeKey", "Tenant", "PublishTime")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired()
                .HasConstraintName("FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion");

            b.Navigation("ProcessAppVersion");
        });

        // Deleting an app or a user removes the matching restricted field rows.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                .WithMany("RestrictedFields")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                .WithMany()
                .HasForeignKey("UserId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("ProcessApp");

            b.Navigation("User");
        });

        // Each role requires a tenant. No delete behaviour is given here, and the constraint name
        // is set explicitly.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                .WithMany("Roles")
                .HasForeignKey("TenantId")
                .IsRequired()
                .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

            b.Navigation("Tenant");
        });

        // Deleting an app or a user removes the per-user rule sets that reference it.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                .WithMany("SetOfRules")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                .WithMany()
                .HasForeignKey("UserId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("ProcessApp");

            b.Navigation("User");
        });

        // Deleting a tenant or a principal removes the direct tenant grants tied to it.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                .WithMany("Permissions")
                .HasForeignKey("TenantId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                .WithMany()
                .HasForeignKey("UserId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Tenant");

            b.Navigation("User");
        });

        // Deleting a principal removes all of its user data entries.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                .WithMany("UserData")
                .HasForeignKey("PrincipalId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired()
                .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id");

            b.Navigation("Principal");
        });

        // This block and the ones that follow only register the collection navigations on the
        // principal side. Each name must match the WithMany or WithOne name used in the
        // relationship blocks above.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
        {
            b.Navigation("Assignments");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
        {
            b.Navigation("Assignments");
        });

        // Edits, Publications and UserData are the collections reached from a principal. Its other
        // relationships above were declared without an inverse navigation.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
        {
            b.Navigation("Edits");

            b.Navigation("Publications");

            b.Navigation("UserData");
        });

        // Collections reachable from an app. The three single ingestion links are registered in
        // its earlier relationship block instead.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
        {
            b.Navigation("ConfiguredRestrictedFieldAssignments");

            b.Navigation("ConfiguredRestrictedFields");

            b.Navigation("ConfiguredSetOfRules");

            b.Navigation("Edits");

            b.Navigation("Ingestions");

            b.Navigation("Permissions");

            b.Navigation("Publications");

            b.Navigation("RestrictedFields");

            b.Navigation("SetOfRules");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
        {
            b.Navigation("Publication");
        });

        // The inverse side of the metadata relationship, named MetadataProperties in its WithMany
        // call above.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
        {
            b.Navigation("MetadataProperties");
        });

        // Tenant exposes its direct permissions and its roles. Tenant memberships and configured
        // tenant permissions have no inverse collection.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
        {
            b.Navigation("Permissions");

            b.Navigation("Roles");
        });
#pragma warning restore 612, 618
    }
}
