/*
 * Records a schema step that changes nothing in the database. Up and Down add no operations, so
 * applying or reverting it only adds or removes its row in the EF Core migrations history table.
 * BuildTargetModel rebuilds, from entity name strings, the whole model the context is expected to
 * match at this point. It works in three passes: first each entity's columns, keys and indexes;
 * then foreign keys with their delete rules and navigations; then the collection navigations on
 * the principal side. Several foreign keys use NoAction where a cascade would give SQL Server a
 * second cascade path to the same table, which it refuses to create.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations;

/// <summary>
/// The DbContext attribute binds this migration to MetadataDbContext, so other contexts in the
/// assembly skip it. EF Core orders migrations by the id in the Migration attribute, so this one
/// runs after every migration with a smaller id and before any with a larger one. Both Up and Down
/// are empty, so operations added to either are the only way this step would touch the schema.
/// </summary>
[DbContext(typeof(MetadataDbContext))]
[Migration("20240325103046_RemoveDuplicatedAppProperties")]
public class RemoveDuplicatedAppProperties : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
#pragma warning disable 612, 618
        modelBuilder
            .HasAnnotation("ProductVersion", "8.0.3")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Makes IDENTITY the strategy for integer keys that are generated on add; the
        // DataProtectionKey Id below depends on it.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

        // Stores ASP.NET Core Data Protection keys: each row holds one key's XML and an optional
        // friendly name.
        modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
        {
            // The CLR property Id maps to a column named IntId, so raw SQL against
            // DataProtectionKeys must use IntId. With IDENTITY and the default seed and step of 1,
            // the database assigns the value: after rows 1 and 2, the next insert gets 3 without
            // the application supplying it.
            b.Property<int>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("int")
                .HasColumnName("IntId");

            SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

            b.Property<string>("FriendlyName")
                .HasColumnType("nvarchar(max)");

            b.Property<string>("Xml")
                .HasColumnType("nvarchar(max)");

            b.HasKey("Id");

            b.ToTable("DataProtectionKeys");
        });

        // A join entity with no navigation properties of its own. Its two columns form the whole
        // key, so each row links one principal to one role, and linking the same pair twice is
        // rejected.
        modelBuilder.Entity("RoleMembership", b =>
        {
            b.Property<Guid>("PrincipalId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Principal GUID");

            b.Property<Guid>("RoleId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Role GUID");

            b.HasKey("PrincipalId", "RoleId");

            // The primary key is made non-clustered, so rows are not physically ordered by
            // (PrincipalId, RoleId).
            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

            // Lookups by PrincipalId can use the key because PrincipalId leads it. RoleId is
            // second, so it gets its own index for role-side lookups and for checking the RoleId
            // foreign key.
            b.HasIndex("RoleId");

            // A null schema places the table in the connection's default schema.
            b.ToTable("RoleMemberships", (string)null);
        });

        // Same shape as RoleMembership, linking principals to tenants; each (PrincipalId,
        // TenantId) pair can appear only once.
        modelBuilder.Entity("TenantMembership", b =>
        {
            b.Property<Guid>("PrincipalId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Principal GUID");

            b.Property<Guid>("TenantId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Tenant GUID");

            b.HasKey("PrincipalId", "TenantId");

            // Non-clustered key, as for RoleMembership.
            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

            // TenantId is the key's second column, so it needs its own index for tenant-side
            // lookups.
            b.HasIndex("TenantId");

            b.ToTable("TenantMemberships", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
        {
            // When an insert leaves Timestamp unset, getutcdate() fills it, so audit times come
            // from the database clock in UTC rather than from the caller.
            b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            // Id is generated on add with no SQL default, so EF Core creates the Guid on the
            // client before the insert.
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

            // Details and DetailsJSON are both required, so every audit insert must supply the
            // plain-text form and the JSON form.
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

            // The key leads with Timestamp and is made clustered just below, so rows are stored in
            // time order and a query over a time range reads adjacent rows. Id tells apart two
            // entries written with the same timestamp.
            b.HasKey("Timestamp", "Id");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

            b.ToTable("Audit", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
        {
            b.Property<string>("BackgroundJobIdentifier")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Identifier on behalf of which we are recording scan timestamp");

            // When omitted, ScanTimestamp defaults to the database's UTC time, so a new row
            // records the moment it was inserted.
            b.Property<DateTime>("ScanTimestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())")
                .HasComment("Timestamp of last scan");

            b.ToTable("BackgroundJobs");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            // One row per (AppId, AssigneeId). Granting a second set of actions to the same
            // assignee on the same app has to update Actions rather than insert. The key is
            // clustered, so one app's grants are stored together.
            b.HasKey("AppId", "AssigneeId");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"));

            // The index names are written out instead of generated, so code or scripts that refer
            // to them by name depend on these exact strings.
            b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

            // Serves queries for every app granted to one assignee, and the check of the
            // AssigneeId foreign key.
            b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

            b.ToTable("ConfiguredProcessAppPermissions");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("FieldId")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)");

            // A field id can be restricted once per app; the same FieldId under another AppId is a
            // separate row. The assignment entity below refers to this pair through a composite
            // foreign key.
            b.HasKey("AppId", "FieldId");

            b.HasIndex("AppId");

            b.ToTable("ConfiguredRestrictedFields");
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

            // One row per field per assignee within an app. The first two key columns match
            // ConfiguredRestrictedField's key, which is what the composite foreign key in the
            // relationship pass uses.
            b.HasKey("AppId", "FieldId", "AssigneeId");

            b.HasIndex("AppId");

            b.HasIndex("AssigneeId");

            b.ToTable("ConfiguredRestrictedFieldAssignments");
        });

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

            // The Model property is stored in a column named Json, so SQL against this table must
            // use Json.
            b.Property<string>("Model")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasColumnName("Json");

            b.Property<string>("Name")
                .IsRequired()
                .HasMaxLength(128)
                .HasColumnType("nvarchar(128)");

            b.HasKey("Id");

            // Rule set names are unique per app. For example, two sets named "Sales" in one app
            // are rejected, but the same name under two different AppIds is allowed.
            b.HasIndex("AppId", "Name")
                .IsUnique();

            b.ToTable("ConfiguredSetOfRules");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
        {
            b.Property<Guid>("SetOfRulesId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            // One row per rule set per assignee. The separate AssigneeId index serves lookups from
            // the assignee side, because AssigneeId is the key's second column.
            b.HasKey("SetOfRulesId", "AssigneeId");

            b.HasIndex("AssigneeId");

            b.ToTable("ConfiguredSetOfRulesAssignments");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
        {
            b.Property<Guid>("TenantId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            // One row per (TenantId, AssigneeId), stored clustered by tenant. The relationship
            // pass shows AssigneeId refers to Roles here, not Principals.
            b.HasKey("TenantId", "AssigneeId");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"));

            b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

            b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

            b.ToTable("ConfiguredTenantPermissions");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
        {
            b.Property<string>("Id")
                .HasMaxLength(900)
                .HasColumnType("nvarchar(900)");

            // AbsoluteExpiration and SlidingExpirationInSeconds are nullable, so an entry may have
            // either, both or neither. ExpiresAtTime is always set and is the one value the index
            // below covers.
            b.Property<DateTimeOffset?>("AbsoluteExpiration")
                .HasColumnType("datetimeoffset");

            b.Property<DateTimeOffset>("ExpiresAtTime")
                .HasColumnType("datetimeoffset");

            b.Property<long?>("SlidingExpirationInSeconds")
                .HasColumnType("bigint");

            // The cached payload is raw bytes and cannot be null.
            b.Property<byte[]>("Value")
                .IsRequired()
                .HasColumnType("varbinary(max)");

            b.HasKey("Id");

            // The index lets entries past a given ExpiresAtTime be found with a range seek instead
            // of a table scan.
            b.HasIndex("ExpiresAtTime");

            b.ToTable("DistributedCache");
        });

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

            b.Property<int>("EditVersion")
                .HasColumnType("int");

            b.Property<string>("FailureReason")
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)");

            // IsSuccessful is a stored computed column: it is 1 when Status equals 2 and 0
            // otherwise. For example, Status 2 gives true and Status 3 gives false.
            // ValueGeneratedOnAddOrUpdate tells EF Core never to write it and to read it back
            // after each save.
            b.Property<bool>("IsSuccessful")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("bit")
                .HasComputedColumnSql("CAST(IIF([Status] = 2, 1, 0) AS BIT)", true);

            // JobId is nullable and limited to 128 characters.
            b.Property<string>("JobId")
                .HasMaxLength(128)
                .HasColumnType("nvarchar(128)");

            b.Property<string>("Kpis")
                .HasColumnType("nvarchar(max)");

            b.Property<DateTime>("LastUpdated")
                .HasColumnType("datetime2");

            b.Property<Guid>("StageId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Status")
                .HasColumnType("int");

            b.Property<string>("UsedDatamodelJson")
                .HasColumnType("nvarchar(max)");

            b.Property<DateTime?>("UsedDbtTimestamp")
                .HasColumnType("datetime2");

            b.Property<DateTime?>("UsedProcessTreeTimestamp")
                .HasColumnType("datetime2");

            // JSON_QUERY returns only an object or array from DetailsJson. In SQL Server's lax
            // mode, a missing path or a scalar value at that path gives NULL. The result is stored
            // and recomputed whenever DetailsJson changes.
            b.Property<string>("VersionSetJson")
                .ValueGeneratedOnAddOrUpdate()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

            b.HasKey("Id");

            // Supports the required Stage foreign key and listing one stage's ingestions.
            b.HasIndex("StageId");

            // The index is keyed on (AppId, IsSuccessful, LastUpdated), with FailureReason,
            // DetailsJson and Kpis added as included columns on the next line. A query that
            // filters one app by success and orders by LastUpdated can read those columns from the
            // index without going back to the table.
            b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

            SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), "FailureReason", "DetailsJson", "Kpis");

            b.ToTable("Ingestions");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier")
                .HasComment("Principal GUID");

            // Type is stored as a plain int; its values are interpreted by code that is not in
            // this file.
            b.Property<int>("Type")
                .HasColumnType("int")
                .HasComment("Type of principal, either group or user");

            b.HasKey("Id");

            b.ToTable("Principals");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("AppTypeKey")
                .IsRequired()
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)");

            // AppTypeVersion is required but has a constant default. An insert that omits it still
            // meets the NOT NULL rule, and EF Core leaves it out of the INSERT when the CLR value
            // is the default.
            b.Property<string>("AppTypeVersion")
                .IsRequired()
                .ValueGeneratedOnAdd()
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)")
                .HasDefaultValue("");

            b.Property<int>("DataSourceType")
                .HasMaxLength(64)
                .HasColumnType("int");

            b.Property<long?>("DatasetId")
                .HasColumnType("bigint");

            b.Property<long?>("DatasinkId")
                .HasColumnType("bigint");

            b.Property<bool>("DbtChangedSinceLastPublish")
                .HasColumnType("bit");

            // Description is computed and stored from Json. JSON_VALUE yields NULL when the path
            // is missing or points at an object. In lax mode it also yields NULL for a scalar
            // longer than 4000 characters, and it raises an error when Json is not valid JSON. EF
            // Core reads the value back after each save and never writes it.
            b.Property<string>("Description")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("nvarchar(max)")
                .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

            b.Property<bool?>("DevEnvForceFullRebuild")
                .HasColumnType("bit");

            b.Property<bool?>("DevEnvIsInitialized")
                .HasColumnType("bit")
                .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

            // DevMode defaults to false in the database, so rows inserted without it start outside
            // development mode.
            b.Property<bool>("DevMode")
                .ValueGeneratedOnAdd()
                .HasColumnType("bit")
                .HasDefaultValue(false)
                .HasComment("If DevMode set to true the Application used as development environment");

            b.Property<bool>("EltTransformPending")
                .HasColumnType("bit");

            b.Property<Guid?>("FailedIngestionId")
                .HasColumnType("uniqueidentifier");

            // Json feeds the computed columns Description, Kpi1Name, Kpi2Name and SchemaVersion.
            // Any change to its shape changes those columns the next time the row is written.
            b.Property<string>("Json")
                .IsRequired()
                .HasColumnType("nvarchar(max)");

            // Kpi1Name and Kpi2Name follow the same JSON_VALUE pattern as Description, reading
            // summary.kpi1name and summary.kpi2name.
            b.Property<string>("Kpi1Name")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("nvarchar(max)")
                .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

            b.Property<string>("Kpi2Name")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("nvarchar(max)")
                .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

            // Set from the database's UTC clock when an insert leaves it unset.
            b.Property<DateTime>("LastAppStatusChange")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            // LastBuildStatus defaults to 0 on insert, while LastBuildStatusChange stays null
            // until a build status is first recorded.
            b.Property<int>("LastBuildStatus")
                .ValueGeneratedOnAdd()
                .HasColumnType("int")
                .HasDefaultValue(0)
                .HasComment("Last build status of the app");

            b.Property<DateTime?>("LastBuildStatusChange")
                .HasColumnType("datetime2")
                .HasComment("Last time the build status was changed, null if never built");

            b.Property<Guid?>("LastIngestionId")
                .HasColumnType("uniqueidentifier");

            b.Property<DateTime?>("LastPublishedDbtTimestamp")
                .HasColumnType("datetime2");

            b.Property<DateTime?>("LastPublishedProcessTreeTimestamp")
                .HasColumnType("datetime2");

            b.Property<string>("Name")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)");

            b.Property<string>("ProjectLocation")
                .IsRequired()
                .ValueGeneratedOnAdd()
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)")
                .HasDefaultValue("")
                .HasComment("Location information for DBT project that needs to run for this app.");

            // The schemaVersion value from Json is cast to int and stored. {"schemaVersion":3}
            // gives 3, a missing property gives NULL, and a non-numeric value makes the CAST, and
            // so the insert or update, fail.
            b.Property<int?>("SchemaVersion")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("int")
                .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

            // A tinyint, so only values from 0 to 255 fit.
            b.Property<byte>("Status")
                .HasColumnType("tinyint");

            b.Property<Guid?>("SuccessfulIngestionId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("Tenant")
                .HasColumnType("uniqueidentifier");

            b.HasKey("Id");

            // Each ingestion pointer gets a unique index filtered to non-null values. Any number
            // of apps can have no failed, last or successful ingestion, but one ingestion id can
            // be referenced from a given column by at most one app.
            b.HasIndex("FailedIngestionId")
                .IsUnique()
                .HasFilter("[FailedIngestionId] IS NOT NULL");

            b.HasIndex("LastIngestionId")
                .IsUnique()
                .HasFilter("[LastIngestionId] IS NOT NULL");

            b.HasIndex("SuccessfulIngestionId")
                .IsUnique()
                .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

            // The index serves listing the apps of one tenant.
            b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

            // App names are unique within a tenant. The same name in two tenants is allowed, but a
            // second app with that name in one tenant is rejected.
            b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                .IsUnique();

            b.ToTable("ProcessApps");
        });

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

            // Computed from the edit's Data the same way ProcessApp.SchemaVersion is computed from
            // Json. A non-numeric schemaVersion makes the write fail.
            b.Property<int?>("SchemaVersion")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("int")
                .HasComputedColumnSql("CAST(JSON_VALUE(Data,'$.schemaVersion') as int)", true);

            // Edit time defaults to the database's UTC clock.
            b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            b.Property<string>("Type")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("The type of edit that is done");

            // UserId is nullable so that the SetNull rule in the relationship pass can clear it
            // when the principal is deleted, keeping the edit.
            b.Property<Guid?>("UserId")
                .HasColumnType("uniqueidentifier");

            // The clustered key (AppId, EditVersion) stores each app's edits together in version
            // order and allows one edit per version number per app. Publications refer to this
            // pair.
            b.HasKey("AppId", "EditVersion");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"));

            b.HasIndex("UserId");

            b.ToTable("ProcessAppEdits");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("UserId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            // One permission row per user per app; separate named indexes cover each column alone.
            b.HasKey("AppId", "UserId");

            b.HasIndex(new[] { "AppId" }, "IX_ProcessAppPermissions_AppId");

            b.HasIndex(new[] { "UserId" }, "IX_ProcessAppPermissions_UserId");

            b.ToTable("ProcessAppPermissions");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
        {
            // newId() in SQL Server produces the Id when EF Core leaves it out of the insert.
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

            b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            b.Property<Guid?>("UserId")
                .HasColumnType("uniqueidentifier");

            // Together with AppId, Version must name an existing ProcessAppEdit: the composite
            // foreign key in the relationship pass maps it to EditVersion.
            b.Property<int>("Version")
                .HasColumnType("int");

            b.HasKey("Id");

            b.HasIndex("UserId");

            // Matches the (AppId, Version) foreign key to ProcessAppEdits, so the database can
            // check and join it with an index seek.
            b.HasIndex("AppId", "Version");

            // The entity is ProcessAppPublication, but its table is ProcessAppPublishHistory.
            b.ToTable("ProcessAppPublishHistory");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
        {
            b.Property<string>("AppTypeKey")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Process app unique code (AppType)");

            // Tenant is part of the key and has a constant SQL default, so an insert that omits it
            // still gets a key value.
            b.Property<Guid>("Tenant")
                .ValueGeneratedOnAdd()
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

            // PublishTime is the key's last column and defaults to the database's UTC clock. Two
            // inserts for the same AppTypeKey and Tenant therefore differ only by time, and
            // identical times would collide on the key.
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

            // The column is nvarchar(max), so the 4096 length is model metadata only; the column
            // type itself does not cap the stored text at 4096.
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

            // SampleFileNames holds one comma-separated string. For example,
            // "orders.csv,items.csv" lists two expected files.
            b.Property<string>("SampleFileNames")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasComment("Comma-separated list of files that this app expects during ingestion");

            // nvarchar(450) keeps Version within SQL Server's 900-byte index key limit when it is
            // used in the unique index below.
            b.Property<string>("Version")
                .IsRequired()
                .HasColumnType("nvarchar(450)");

            b.Property<bool>("VersionIsCurrent")
                .HasColumnType("bit");

            // The clustered key makes each (AppTypeKey, Tenant) pair keep its published versions
            // side by side, ordered by publish time. Metadata rows point at all three columns.
            b.HasKey("AppTypeKey", "Tenant", "PublishTime");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

            // Serves queries for the current version of an app type within a tenant. The
            // VersionIsCurrent flag is set by code outside this model.
            b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

            // Each version string can be published only once per app type per tenant, even though
            // the primary key is built on PublishTime instead.
            b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                .IsUnique();

            b.ToTable("ProcessAppVersions");
        });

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

            // PublishTime has no default here, unlike on ProcessAppVersion. It must be copied from
            // the parent version row so the composite foreign key finds it.
            b.Property<DateTime>("PublishTime")
                .HasColumnType("datetime2");

            b.Property<string>("PropertyName")
                .HasColumnType("nvarchar(450)")
                .HasComment("The metadata property name");

            b.Property<string>("PropertyValue")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasComment("The metadata property value");

            // One value per property name per published version. The clustered key groups a
            // version's properties together.
            b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

            // This index is on the three columns that form the foreign key to ProcessAppVersions.
            b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

            b.ToTable("ProcessAppVersionMetadata");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("FieldId")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)");

            b.Property<Guid>("UserId")
                .HasColumnType("uniqueidentifier");

            // One restriction row per field per user within an app, with separate indexes for
            // app-side and user-side lookups.
            b.HasKey("AppId", "FieldId", "UserId");

            b.HasIndex("AppId");

            b.HasIndex("UserId");

            b.ToTable("RestrictedFields");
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

            // Besides the primary key, Id also has a separately named unique index.
            b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                .IsUnique();

            b.ToTable("Roles");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("UserId")
                .HasColumnType("uniqueidentifier");

            // As in ConfiguredSetOfRules, the Model property lives in a column named Json.
            b.Property<string>("Model")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasColumnName("Json");

            // At most one rule set per user per app.
            b.HasKey("AppId", "UserId");

            b.HasIndex("UserId");

            b.ToTable("SetOfRules");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            // When omitted on insert, AppSecret is generated in SQL: 40 random bytes from
            // CRYPT_GEN_RANDOM are hashed with SHA2_512. CONVERT style 2 turns the 64-byte hash
            // into hex text without a prefix, and nvarchar(64) keeps the first 64 of those 128
            // characters.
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

            b.Property<Guid?>("LastIngestionId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("ProcessTreeLocation")
                .HasColumnType("nvarchar(max)");

            b.Property<string>("ProjectLocation")
                .IsRequired()
                .ValueGeneratedOnAdd()
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)")
                .HasDefaultValue("")
                .HasComment("Location information for DBT project that needs to run for this app.");

            b.Property<string>("SasUri")
                .HasColumnType("nvarchar(max)");

            b.Property<int>("StageType")
                .HasColumnType("int");

            b.Property<byte>("Status")
                .HasColumnType("tinyint");

            b.Property<Guid?>("SuccessfulIngestionId")
                .HasColumnType("uniqueidentifier");

            b.HasKey("Id");

            // Filtered unique indexes, as on ProcessApp: stages with no ingestion yet are
            // unrestricted, but one ingestion id can be the last or successful ingestion of at
            // most one stage.
            b.HasIndex("LastIngestionId")
                .IsUnique()
                .HasFilter("[LastIngestionId] IS NOT NULL");

            b.HasIndex("SuccessfulIngestionId")
                .IsUnique()
                .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

            // An app can have at most one stage of each StageType.
            b.HasIndex("AppId", "StageType")
                .IsUnique();

            b.ToTable("Stages");
        });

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

            // SwWarehouse is required and limited to 255 characters, so every tenant row must name
            // one.
            b.Property<string>("SwWarehouse")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Snowflake Warehouse");

            b.HasKey("Id");

            b.ToTable("Tenants");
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

            b.ToTable("TenantPermissions");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
        {
            b.Property<Guid>("PrincipalId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Identifier of the Principal owning the value");

            b.Property<string>("Key")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Key used to retrieve the value");

            // The column type is spelled NVARCHAR(MAX); SQL Server treats it the same as the
            // lowercase form used elsewhere.
            b.Property<string>("Value")
                .IsRequired()
                .HasColumnType("NVARCHAR(MAX)")
                .HasComment("Any valid JSON");

            // One value per key per principal, with a non-clustered primary key.
            b.HasKey("PrincipalId", "Key");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

            b.ToTable("UserData");
        });

        // The relationship pass starts here. Both foreign keys of the join rows are required,
        // there are no navigation properties (null names), and the constraint names are fixed so
        // they stay stable rather than generated.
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

        // Deleting an app or a principal removes that party's permission rows through ON DELETE
        // CASCADE.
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
            // Deleting an app cascades directly to its assignments, and deleting a principal does
            // the same for its assignments.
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

            // The composite (AppId, FieldId) key points at ConfiguredRestrictedField with
            // NoAction. Deleting an app already reaches these rows by cascade, and a second
            // cascade through the restricted field would give SQL Server two paths, which it
            // rejects. Deleting a restricted field directly fails while assignments still refer to
            // it.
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
            // Removing either the assignee or the rule set removes the assignment row.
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
            // The assignee here is a Role, not a Principal. Deleting the role or the tenant
            // removes the grant.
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

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
        {
            // The App link has no IsRequired and uses NoAction. Deleting an app removes its stages
            // by cascade, and those stages' ingestions by the cascade below; a direct cascade from
            // the app would be a second path to Ingestions.
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("Ingestions")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.NoAction);

            b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                .WithMany("Ingestions")
                .HasForeignKey("StageId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("App");

            b.Navigation("Stage");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
        {
            // These one-to-one pointers run from ProcessApps to Ingestions, while Ingestions also
            // point back to ProcessApps, forming a cycle. With NoAction, deleting an ingestion
            // that an app still points to fails until that pointer is cleared.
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

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("Edits")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            // When a principal is deleted, its edits are kept and UserId becomes NULL.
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

            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                .WithMany("Publications")
                .HasForeignKey("UserId")
                .OnDelete(DeleteBehavior.SetNull);

            // Each publication must reference an existing edit by (AppId, Version) = (AppId,
            // EditVersion). For example, a publication for app A with Version 5 requires edit (A,
            // 5). NoAction is used because deleting the app already cascades to both tables.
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
            // Deleting a published version removes its metadata rows. The constraint name is fixed
            // rather than generated, and the name stays under the 128-character limit set at the
            // top.
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                .WithMany("MetadataProperties")
                .HasForeignKey("AppTypeKey", "Tenant", "PublishTime")
                .HasConstraintName("FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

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
            // A role must belong to a tenant. The constraint keeps its explicit name, which does
            // not follow the FK_Table_Column pattern of the generated ones.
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
            // Deleting an app removes its stages, and through Stage.Ingestions their ingestions.
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("Stages")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            // Stage pointers to ingestions use NoAction, like ProcessApp's, because Ingestions
            // already reference Stages with a cascade.
            b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                .WithOne()
                .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastIngestionId")
                .OnDelete(DeleteBehavior.NoAction);

            b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "SuccessfulIngestion")
                .WithOne()
                .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "SuccessfulIngestionId")
                .OnDelete(DeleteBehavior.NoAction);

            b.Navigation("App");

            b.Navigation("LastIngestion");

            b.Navigation("SuccessfulIngestion");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
        {
            // Deleting a tenant or principal removes the matching tenant permission rows.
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
            // Deleting a principal removes all of its user data entries through a named cascading
            // constraint.
            b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                .WithMany("UserData")
                .HasForeignKey("PrincipalId")
                .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Principal");
        });

        // The last pass names the collection navigations on the principal side. They pair with the
        // WithMany names used in the relationship pass, so renaming one without the other breaks
        // the model match.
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

        // ProcessApp's collections match the WithMany names on each dependent entity. Ingestions,
        // ConfiguredRestrictedFieldAssignments and the other lists are loaded through these names.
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
