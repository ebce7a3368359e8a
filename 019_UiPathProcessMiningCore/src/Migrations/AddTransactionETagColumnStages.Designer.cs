using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20240916134020_AddTransactionETagColumnStages")]
    partial class AddTransactionETagColumnStages
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Maximum identifier length 128 matches the SQL Server sysname limit, so generated
            // names for keys, indexes and constraints are cut to fit it.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.8")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Integer keys with ValueGeneratedOnAdd map to SQL Server IDENTITY columns by default,
            // unless a property overrides this.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Table for ASP.NET Core Data Protection keys; its shape is set by that library's
            // entity, so changes here must still match DataProtectionKey.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property Id is stored in a column named IntId, so raw SQL must use
                    // IntId.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // IDENTITY makes the database assign Id, so inserts leave it unset.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys", (string)null);
                });

            // Shadow join entity with no CLR type: one row per principal–role pair, and the
            // composite key keeps each pair from repeating.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.HasKey("PrincipalId", "RoleId");

                    // Nonclustered key, so the table is not physically ordered by PrincipalId then
                    // RoleId.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // Lookups by RoleId alone can't use the key, which leads with PrincipalId, so
                    // they need this index.
                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Shadow join entity linking principals to tenants; the key allows each pair only
            // once.
            modelBuilder.Entity("TenantMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.HasKey("PrincipalId", "TenantId");

                    // Nonclustered key, like RoleMemberships.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

                    // Supports lookups by tenant, since the key leads with PrincipalId.
                    b.HasIndex("TenantId");

                    b.ToTable("TenantMemberships", (string)null);
                });

            // Audit trail: rows are ordered by insert time, and Id breaks ties between entries
            // with the same timestamp.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // Timestamp defaults to the database's UTC clock when an insert gives none, so
                    // entries from different app servers share one clock.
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

                    // Timestamp comes first in the key, so new rows append at the end of the
                    // clustered index and range queries by time read neighbouring rows.
                    b.HasKey("Timestamp", "Id");

                    // Clustered on Timestamp, Id instead of the usual Id-only key, so rows are
                    // stored in time order.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"), true);

                    b.ToTable("Audit", (string)null);
                });

            // No key is configured here, so EF treats this entity as keyless: it can be read, but
            // SaveChanges cannot track inserts or updates of it.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // Scan timestamp defaults to the server's UTC time when a row is inserted
                    // without one.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Timestamp of last scan");

                    b.ToTable("BackgroundJobs", (string)null);
                });

            // One row per app and assignee pair; Actions holds that pair's permitted actions as an
            // int.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("AppId", "AssigneeId");

                    // Clustered on AppId then AssigneeId, so all assignments for one app sit
                    // together.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"));

                    // Explicit AppId index even though it is the leading key column; the name is
                    // fixed, so renaming it in the model drops and recreates the index.
                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.HasKey("AppId", "FieldId");

                    b.HasIndex("AppId");

                    // Keyed by app and field id, so a field can be configured only once per app.
                    b.ToTable("ConfiguredRestrictedFields", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    // A field can be assigned to a given principal only once per app.
                    b.HasKey("AppId", "FieldId", "AssigneeId");

                    b.HasIndex("AppId");

                    b.HasIndex("AssigneeId");

                    b.ToTable("ConfiguredRestrictedFieldAssignments", (string)null);
                });

            // Rule sets have their own Id, while AppId and Name together are unique, so names only
            // need to differ within one app.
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

                    // The CLR property Model is stored in a column named Json.
                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("Json");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.HasKey("Id");

                    // Unique index: inserting a second rule set with the same name for the same
                    // app fails in the database.
                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    b.ToTable("ConfiguredSetOfRules", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
                {
                    b.Property<Guid>("SetOfRulesId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    // One assignment per rule set and assignee pair.
                    b.HasKey("SetOfRulesId", "AssigneeId");

                    b.HasIndex("AssigneeId");

                    b.ToTable("ConfiguredSetOfRulesAssignments", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("TenantId", "AssigneeId");

                    // Clustered by tenant first, so one tenant's permissions are stored together.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"));

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions", (string)null);
                });

            // No key is configured here, so EF treats this entity as keyless and SaveChanges
            // cannot track it; duplicate stage and transaction rows are not blocked.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTransaction", b =>
                {
                    // Each row belongs to a stage and a tenant; deleting the stage removes its
                    // rows, and the tenant link uses no action.
                    b.Property<Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    // Required, up to 256 characters.
                    b.Property<string>("TransactionName")
                        .IsRequired()
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.HasIndex("StageId");

                    // The tenant index has an explicit name that differs from EF's default naming.
                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTransactions_Tenant");

                    b.ToTable("ConfiguredTransactions", (string)null);
                });

            // A connection can refer to an extraction-service connection, an integration-service
            // connection, or both; each external id can be linked by at most one row.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ExtractionServiceConnectionId")
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.Property<Guid?>("IntegrationServiceConnectionId")
                        .HasColumnType("uniqueidentifier");

                    // ValueGeneratedOnAddOrUpdate makes EF read LastUpdated back after inserts and
                    // updates instead of writing it; the database default covers only inserts.
                    b.Property<DateTime>("LastUpdated")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    // The filter keeps the unique index from rejecting several rows whose
                    // ExtractionServiceConnectionId is NULL.
                    b.HasIndex("ExtractionServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[ExtractionServiceConnectionId] IS NOT NULL");

                    // Unique only among non-null values, so many connections can leave
                    // IntegrationServiceConnectionId unset.
                    b.HasIndex("IntegrationServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[IntegrationServiceConnectionId] IS NOT NULL");

                    b.HasIndex("Tenant");

                    b.ToTable("Connections", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DataMigration", b =>
                {
                    b.Property<string>("MigrationId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Created and LastModified are both set from the UTC clock on insert; nothing
                    // here updates LastModified later.
                    b.Property<DateTime>("Created")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    b.Property<DateTime>("LastModified")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    // Status is stored as text and defaults to Pending, so a newly inserted data
                    // migration is active until it reaches Done or Skipped.
                    b.Property<string>("Status")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValue("Pending")
                        .HasComment("Migration status, one of: Pending, Running, Failed, Done, Skipped. Last 2 indicate inactive migration.");

                    b.HasKey("MigrationId");

                    b.ToTable("DataMigrations", (string)null);
                });

            // Layout for a SQL Server backed distributed cache: Id is the cache key and Value
            // holds the raw bytes.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
                {
                    // 900 is the largest key size SQL Server allows for this column in an index,
                    // which is why Id stops at nvarchar(900).
                    b.Property<string>("Id")
                        .HasMaxLength(900)
                        .HasColumnType("nvarchar(900)");

                    // AbsoluteExpiration and SlidingExpirationInSeconds are nullable, so an entry
                    // can use either expiry rule or both.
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

                    // Indexed so expired entries can be found by ExpiresAtTime without scanning
                    // the whole table.
                    b.HasIndex("ExpiresAtTime");

                    b.ToTable("DistributedCache", (string)null);
                });

            // An extraction moves data for a stage from a source connection to an optional
            // destination connection, with retry and status tracking.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("DestinationConnectionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ExtractionServiceJobId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("ExtractionServiceJobName")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("FailureReason")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LastUpdated")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    // RetryCount and Status default to 0 in the database; because they are
                    // ValueGeneratedOnAdd, a CLR value of 0 counts as unset, so EF leaves the
                    // column out of the insert and the default applies.
                    b.Property<int>("RetryCount")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(0);

                    b.Property<Guid>("SourceConnectionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Status")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(0);

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    b.HasIndex("DestinationConnectionId");

                    b.HasIndex("SourceConnectionId");

                    b.HasIndex("StageId");

                    b.HasIndex("Tenant");

                    b.ToTable("Extractions", (string)null);
                });

            // An ingestion run for a stage; LastUpdated has no database default, so the
            // application must always set it.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DatabaseSchemaName")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.Property<string>("DetailsJson")
                        .HasColumnType("nvarchar(max)");

                    // EditVersion is a plain int; nothing here links it to ProcessAppEdits.
                    b.Property<int>("EditVersion")
                        .HasColumnType("int");

                    // FailureReason is capped at 1023 characters; longer text is rejected by the
                    // database, not cut short.
                    b.Property<string>("FailureReason")
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    b.Property<string>("JobId")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.Property<string>("Kpis")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    b.Property<int>("LicenseConsumptionStatus")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(0);

                    b.Property<int?>("RowCount")
                        .HasColumnType("int");

                    b.Property<Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.Property<bool>("UsePublishStatuses")
                        .HasColumnType("bit");

                    b.Property<DateTime?>("UsedDbtTimestamp")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("UsedProcessTreeTimestamp")
                        .HasColumnType("datetime2");

                    // The CLR property UsedUserDatamodelJson is stored in a column named
                    // UsedDatamodelJson.
                    b.Property<string>("UsedUserDatamodelJson")
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("UsedDatamodelJson");

                    // Computed and persisted from DetailsJson: JSON_QUERY returns the object or
                    // array at MaterializationDetails.IngestionVersion, or NULL if that path is
                    // missing or holds a scalar; EF never writes this column.
                    b.Property<string>("VersionSetJson")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                    b.HasKey("Id");

                    b.HasIndex("StageId");

                    b.ToTable("Ingestions", (string)null);
                });

            // A principal is a user or a group, shown by Type; many permission and membership
            // tables point to it.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<int>("Type")
                        .HasColumnType("int")
                        .HasComment("Type of principal, either group or user");

                    b.HasKey("Id");

                    b.ToTable("Principals", (string)null);
                });

            // A process app: several columns are computed from its Json, and Tenant and Name
            // together must be unique.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("ActiveBuildId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppSettings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // AppTypeVersion is required but defaults to an empty string, so rows inserted
                    // without it still pass.
                    b.Property<string>("AppTypeVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)")
                        .HasDefaultValue("");

                    // HasMaxLength on an int column has no effect on the int storage.
                    b.Property<int>("DataSourceType")
                        .HasColumnType("int")
                        .HasMaxLength(64);

                    b.Property<long?>("DatasinkId")
                        .HasColumnType("bigint");

                    b.Property<bool>("DbtChangedSinceLastPublish")
                        .HasColumnType("bit");

                    // Persisted computed column from JSON_VALUE; it is NULL when
                    // summary.description is missing or is not a scalar, and JSON_VALUE returns at
                    // most 4000 characters even though the column is nvarchar(max).
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                    b.Property<bool?>("DevEnvForceFullRebuild")
                        .HasColumnType("bit");

                    b.Property<bool?>("DevEnvIsInitialized")
                        .HasColumnType("bit")
                        .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                    // DevMode defaults to false in the database; because the CLR default is also
                    // false, EF omits the column on insert and the database default applies.
                    b.Property<bool>("DevMode")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasComment("If DevMode set to true the Application used as development environment");

                    b.Property<bool>("EltTransformPending")
                        .HasColumnType("bit");

                    b.Property<string>("Json")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // KPI names are read from Json on every write; a missing path gives NULL.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                    b.Property<DateTime>("LastAppStatusChange")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // LastBuildStatus defaults to 0, while LastBuildStatusChange stays NULL until
                    // a build status is first set.
                    b.Property<int>("LastBuildStatus")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(0)
                        .HasComment("Last build status of the app");

                    b.Property<DateTime?>("LastBuildStatusChange")
                        .HasColumnType("datetime2")
                        .HasComment("Last time the build status was changed, null if never built");

                    b.Property<DateTime?>("LastPublishedDbtTimestamp")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("LastPublishedProcessTreeTimestamp")
                        .HasColumnType("datetime2");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // SchemaVersion casts the JSON schemaVersion to int; a non-numeric value makes
                    // the insert or update fail, and a missing one gives NULL.
                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // Unique per tenant: two apps in the same tenant cannot share a name, while
                    // different tenants can.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps", (string)null);
                });

            // Append-only edit log per app: EditVersion must be unique within an app, and
            // publications refer to an edit by app and version.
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

                    // Computed from Data the same way ProcessApps.SchemaVersion is computed from
                    // Json.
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

                    b.HasKey("AppId", "EditVersion");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"));

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppEdits", (string)null);
                });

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

                    b.ToTable("ProcessAppPermissions", (string)null);
                });

            // Publish history: Id defaults to newId() in the database, and Version points to the
            // edit that was published.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasDefaultValueSql("newId()");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<DateTime?>("DbtTimestamp")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("ProcessTreeTimestamp")
                        .HasColumnType("datetime2");

                    b.Property<int>("PublishVersion")
                        .HasColumnType("int");

                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<bool>("UsePublishStatusesOnNextIngestion")
                        .HasColumnType("bit");

                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Version")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("UserId");

                    // Index on AppId, Version, which the foreign key to ProcessAppEdits uses.
                    b.HasIndex("AppId", "Version");

                    b.ToTable("ProcessAppPublishHistory", (string)null);
                });

            // Published app type versions: one row per app type, tenant and publish time; Tenant
            // defaults to the all-zero GUID when none is given.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Property<string>("AppTypeKey")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Process app unique code (AppType)");

                    // When an insert leaves Tenant unset, the row gets the all-zero GUID.
                    b.Property<Guid>("Tenant")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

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

                    // HasMaxLength 4096 sets only the model's length rule; the column is
                    // nvarchar(max), so the database does not enforce it.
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

                    b.Property<bool>("SampleDataBlobsReady")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<bool>("SampleDataReady")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<string>("SampleFileNames")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Comma-separated list of files that this app expects during ingestion");

                    // Version is nvarchar(450) because it is part of a unique index, where this
                    // keeps the key within SQL Server's index key size limit.
                    b.Property<string>("Version")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    // Key is app type, tenant and publish time, so the same app type can be
                    // published many times per tenant.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                    // Supports lookups of the current version, where VersionIsCurrent is true.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    // A version string can appear only once per app type and tenant.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions", (string)null);
                });

            // Name–value metadata per published version; the first three key columns match the
            // parent version's key.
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

                    // PublishTime has no default here, unlike the parent table; it must be copied
                    // from the ProcessAppVersion row so the foreign key matches.
                    b.Property<DateTime>("PublishTime")
                        .HasColumnType("datetime2");

                    b.Property<string>("PropertyName")
                        .HasColumnType("nvarchar(450)")
                        .HasComment("The metadata property name");

                    b.Property<string>("PropertyValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("The metadata property value");

                    // Each property name appears at most once per published version.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                    b.ToTable("ProcessAppVersionMetadata", (string)null);
                });

            // Per-user restricted fields: a field can be restricted for a given user only once per
            // app.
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

                    b.ToTable("RestrictedFields", (string)null);
                });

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

                    // Extra unique index on Id, which the primary key already makes unique.
                    b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                        .IsUnique();

                    b.ToTable("Roles", (string)null);
                });

            // One rule set per app and user, stored as JSON in column Json.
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

                    b.ToTable("SetOfRules", (string)null);
                });

            // A stage of an app; AppId and StageType are unique together, so an app has at most
            // one stage of each type.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // If no value is given on insert, the database makes a random secret: 40
                    // random bytes are hashed with SHA2_512 to 64 bytes, then shown as hex, 128
                    // characters, and cut to the 64-character column.
                    b.Property<string>("AppSecret")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(64)
                        .HasColumnType("nvarchar(64)")
                        .HasDefaultValueSql("CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)");

                    b.Property<string>("DataSourceArgument")
                        .HasMaxLength(1024)
                        .HasColumnType("nvarchar(1024)");

                    b.Property<long?>("DatasetId")
                        .HasColumnType("bigint");

                    b.Property<string>("DbtDatabaseColumns")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid?>("LastExtractionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("LastIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ProcessTreeLocation")
                        .HasColumnType("nvarchar(max)");

                    // ProjectLocation defaults to an empty string, so the NOT NULL rule holds when
                    // it is not set.
                    b.Property<string>("ProjectLocation")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)")
                        .HasDefaultValue("")
                        .HasComment("Location information for DBT project that needs to run for this app.");

                    b.Property<string>("SasUri")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid?>("SourceConnectionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("StageType")
                        .HasColumnType("int");

                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid?>("SuccessfulIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("TargetConnectionId")
                        .HasColumnType("uniqueidentifier");

                    // Non-nullable bigint; the migration fills existing rows with 0. EF does not
                    // treat this property as a concurrency token, so it only has the meaning the
                    // application gives it.
                    b.Property<long>("TransactionsETag")
                        .HasColumnType("bigint");

                    b.HasKey("Id");

                    // Filtered unique index: two stages cannot point at the same last extraction,
                    // but any number can have none.
                    b.HasIndex("LastExtractionId")
                        .IsUnique()
                        .HasFilter("[LastExtractionId] IS NOT NULL");

                    // Same rule for last ingestion: unique among non-null values.
                    b.HasIndex("LastIngestionId")
                        .IsUnique()
                        .HasFilter("[LastIngestionId] IS NOT NULL");

                    b.HasIndex("SourceConnectionId");

                    // Same rule for the successful ingestion.
                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    b.HasIndex("TargetConnectionId");

                    // Enforces at most one stage per StageType within an app.
                    b.HasIndex("AppId", "StageType")
                        .IsUnique();

                    b.ToTable("Stages", (string)null);
                });

            // Tenant row; its id is a GUID supplied by the application and is not generated here.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.Property<string>("CallBackUrl")
                        .HasMaxLength(2000)
                        .HasColumnType("nvarchar(2000)")
                        .HasComment("Tenant CallBackUrl");

                    // LastTenantStatusChanged defaults to UTC now on insert only; status changes
                    // must update it explicitly.
                    b.Property<DateTime>("LastTenantStatusChanged")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Last time the status of the tenant changed");

                    // No default for LicenseConsumptionLastUpdate; being non-nullable, it must
                    // always be supplied.
                    b.Property<DateTime>("LicenseConsumptionLastUpdate")
                        .HasColumnType("datetime2");

                    b.Property<int>("LicenseConsumptionStatus")
                        .HasColumnType("int");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Tenant Name");

                    b.Property<Guid?>("OrganizationId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Organization GUID");

                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasComment("Tenant Status");

                    b.Property<string>("SwWarehouse")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Snowflake Warehouse");

                    b.HasKey("Id");

                    b.ToTable("Tenants", (string)null);
                });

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

                    b.ToTable("TenantPermissions", (string)null);
                });

            // Last build time per transformation file in an app; FullPath is nvarchar(450) so it
            // can be part of the clustered key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TransformationFileRunInfoEntry", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<string>("FullPath")
                        .HasColumnType("nvarchar(450)");

                    b.Property<DateTime>("LastBuildTimestamp")
                        .HasColumnType("datetime2");

                    b.HasKey("AppId", "FullPath");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "FullPath"));

                    b.ToTable("TransformationFileRunInfo", (string)null);
                });

            // Per-principal key–value store; Value is required and should hold JSON, but nothing
            // here checks that.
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

                    b.HasKey("PrincipalId", "Key");

                    // Nonclustered key, so the table is not ordered by principal and key.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                    b.ToTable("UserData", (string)null);
                });

            // No OnDelete is set for these relationships, so for required links EF's default
            // cascade delete applies.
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

                    // Membership rows follow EF's default delete behaviour for a required
                    // relationship.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_TenantMemberships_TenantId_Tenants_Id");
                });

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

                    // NoAction here: the assignment already cascades from ProcessApp through
                    // AppId, and SQL Server rejects multiple cascade paths to one table.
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

                    // Deleting a rule set removes its assignments.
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
                    // Tenant permissions are assigned to roles, not principals, so deleting a role
                    // removes its permissions.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTransaction", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", null)
                        .WithMany()
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // NoAction on the tenant link, because rows already cascade from Stages, which
                    // cascades from ProcessApps; a second cascade path would be rejected by SQL
                    // Server.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("TenantId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("Tenant")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
                {
                    // Both connection links are NoAction, so a connection cannot be deleted while
                    // extractions still refer to it.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "DestinationConnection")
                        .WithMany()
                        .HasForeignKey("DestinationConnectionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "SourceConnection")
                        .WithMany()
                        .HasForeignKey("SourceConnectionId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // Deleting a stage deletes its extractions; the tenant link below is NoAction
                    // so there is only one cascade path.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                        .WithMany()
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("Tenant")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("DestinationConnection");

                    b.Navigation("SourceConnection");

                    b.Navigation("Stage");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                        .WithMany("Ingestions")
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Stage");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Edits")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // SetNull: deleting a principal keeps their edits and clears UserId, which is
                    // nullable for this reason.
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

                    // Deleting a principal keeps the publication and sets UserId to NULL.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany("Publications")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.SetNull);

                    // A publication refers to the exact edit it published through AppId and
                    // Version; NoAction because the app cascade already reaches this table.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                        .WithMany("Publications")
                        .HasForeignKey("AppId", "Version")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Edit");

                    b.Navigation("User");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
                {
                    // Deleting a published version deletes its metadata rows.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                        .WithMany("MetadataProperties")
                        .HasForeignKey("AppTypeKey", "Tenant", "PublishTime")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion");

                    b.Navigation("ProcessAppVersion");
                });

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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    // No OnDelete is set, so EF's default for a required relationship applies; the
                    // constraint name uses TenantKey, not TenantId.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Stages")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // One-to-one pointers from Stage to its last extraction and ingestions, all
                    // NoAction; Extractions and Ingestions also point back to Stage with cascade,
                    // so this stops cycles and multiple cascade paths.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Extraction", "LastExtraction")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastExtractionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    // Source and target connection links have no navigation and use NoAction, so
                    // deleting a connection fails while stages still refer to it.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", null)
                        .WithMany()
                        .HasForeignKey("SourceConnectionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "SuccessfulIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "SuccessfulIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", null)
                        .WithMany()
                        .HasForeignKey("TargetConnectionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.Navigation("App");

                    b.Navigation("LastExtraction");

                    b.Navigation("LastIngestion");

                    b.Navigation("SuccessfulIngestion");
                });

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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
                {
                    // Deleting a principal deletes their stored user data.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                        .WithMany("UserData")
                        .HasForeignKey("PrincipalId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id");

                    b.Navigation("Principal");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Navigation("Assignments");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.Navigation("Assignments");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
                {
                    b.Navigation("Edits");

                    b.Navigation("Publications");

                    b.Navigation("UserData");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("ConfiguredRestrictedFieldAssignments");

                    b.Navigation("ConfiguredRestrictedFields");

                    b.Navigation("ConfiguredSetOfRules");

                    b.Navigation("Edits");

                    b.Navigation("Permissions");

                    b.Navigation("Publications");

                    b.Navigation("RestrictedFields");

                    b.Navigation("SetOfRules");

                    b.Navigation("Stages");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Navigation("Publications");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Navigation("MetadataProperties");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Navigation("Ingestions");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
