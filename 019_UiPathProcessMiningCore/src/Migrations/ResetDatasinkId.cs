/*
 * Clears the DatasinkId of each process app that owns a stage whose StageType is 0. The work is
 * one raw SQL update run by the Up step of an Entity Framework Core migration bound to
 * MetadataDbContext. Down is empty, so reverting the migration leaves the cleared values NULL.
 * BuildTargetModel rebuilds the metadata model as it stands after this migration in three passes:
 * columns, keys and indexes of each entity; then the relationships between entities; then the
 * inverse collection navigations. EF Core compares that model with the current one when it
 * generates the next migration, so Up itself changes no schema.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional
#pragma warning disable IDE0300 // Collection initialization can be simplified

namespace UiPath.ProcessMining.Core.Migrations;

/// <inheritdoc />
[DbContext(typeof(MetadataDbContext))]
[Migration("20231123135129_ResetDatasinkId")]
public class ResetDatasinkId : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Joins ProcessApps to Stages on AppId and sets ProcessApps.DatasinkId to NULL where the
        // matching stage has StageType 0. The UPDATE target has the same name as the unaliased
        // ProcessApps in FROM, so SQL Server updates that joined instance. Stages.DatasinkId is
        // not touched. Example: app A with stages of type 0 and 1 loses its DatasinkId; app B with
        // only a type 1 stage, or with no stages at all, keeps it. The unique (AppId, StageType)
        // index on Stages lets at most one stage row match each app.
        migrationBuilder.Sql(@"
                UPDATE ProcessApps
                SET DatasinkId = null
                FROM ProcessApps, Stages
                WHERE Stages.StageType = 0 AND Stages.AppId = ProcessApps.Id
            ");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // A MaxIdentifierLength of 128 is the SQL Server limit on identifier length, and EF Core
        // shortens the generated names of keys, indexes and constraints to fit it. The other
        // annotation records the tooling that produced this model.
        modelBuilder
            .HasAnnotation("ProductVersion", "7.0.14")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Makes SQL Server IDENTITY the default value generation strategy for integer keys in this
        // model, so integer keys such as the data protection key Id get database-assigned values
        // on insert.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

        // Entity of the ASP.NET Core data protection library, which stores key ring entries as XML
        // text. Like every entity in this model, it is configured by its full type name as a
        // string rather than through a CLR type reference.
        modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
            {
                // The CLR property Id is stored in a column named IntId, so raw SQL against
                // DataProtectionKeys must use IntId.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("IntId");

                // IDENTITY on this column means the database, not the application, numbers each
                // new key row.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                b.Property<string>("FriendlyName")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Xml")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Id");

                b.ToTable("DataProtectionKeys");
            });

        // Named without a namespace and made only of two GUID columns that together form the key,
        // these rows link principals to roles. Their foreign keys to Principals and Roles are set
        // in the relationship section further down.
        modelBuilder.Entity("RoleMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("RoleId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Role GUID");

                b.HasKey("PrincipalId", "RoleId");

                // The composite key is non-clustered, so the physical row order is not tied to
                // (PrincipalId, RoleId). The key, led by PrincipalId, serves lookups by principal;
                // the separate RoleId index serves lookups that start from a role.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                b.HasIndex("RoleId");

                b.ToTable("RoleMemberships");
            });

        // Same shape as RoleMembership but links principals to tenants. Its key is likewise
        // non-clustered, and TenantId gets its own index for lookups by tenant.
        modelBuilder.Entity("TenantMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("TenantId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Tenant GUID");

                b.HasKey("PrincipalId", "TenantId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

                b.HasIndex("TenantId");

                b.ToTable("TenantMemberships");
            });

        // Audit rows record the action, its category, the affected entity and tenant, and the
        // acting user. When no Timestamp is supplied on insert, the database fills it with the
        // current UTC time.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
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

                // The key leads with Timestamp, and the clustered setting on the next line stores
                // rows in time order. New audit rows therefore append at the end, and time-range
                // reads scan neighbouring pages. Id separates rows written at the same instant.
                b.HasKey("Timestamp", "Id");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                b.ToTable("Audit");
            });

        // Holds a scan timestamp per background job identifier. ScanTimestamp defaults to the UTC
        // time of insert when no value is supplied.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
            {
                b.Property<string>("BackgroundJobIdentifier")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Identifier on behalf of which we are recording scan timestamp");

                b.Property<DateTime>("ScanTimestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())")
                    .HasComment("Timestamp of last scan");

                b.ToTable("BackgroundJobs");
            });

        // Grants an Actions value to an assignee on one app. The clustered (AppId, AssigneeId) key
        // allows at most one row per assignee and app, and it stores all grants of an app
        // together.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("AppId", "AssigneeId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"));

                // Named single-column indexes on each half of the key. The AssigneeId index serves
                // lookups by assignee, which the AppId-led key cannot.
                b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                b.ToTable("ConfiguredProcessAppPermissions");
            });

        // A field of an app that is marked as restricted. The (AppId, FieldId) key is the target
        // of the composite foreign key from ConfiguredRestrictedFieldAssignment.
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

        // Links one restricted field of an app to an assignee. With the three-part key, a field
        // can go to many assignees but to each of them only once.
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

        // A named rule set owned by an app. The Model property is stored in a column named Json,
        // so SQL against this table must use that name.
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

                // Unique on (AppId, Name): two rule sets of the same app cannot share a name, but
                // different apps can reuse one.
                b.HasIndex("AppId", "Name")
                    .IsUnique();

                b.ToTable("ConfiguredSetOfRules");
            });

        // Assigns a rule set to an assignee. The table is keyed by (SetOfRulesId, AssigneeId) and
        // has an extra index on AssigneeId for lookups from the assignee side.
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

        // Tenant-level counterpart of ConfiguredProcessAppPermission, holding an Actions value per
        // tenant and assignee. Its relationship block further down points AssigneeId at Role, not
        // at Principal.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
            {
                b.Property<Guid>("TenantId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("TenantId", "AssigneeId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"));

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                b.ToTable("ConfiguredTenantPermissions");
            });

        // Table behind cached entries. Id, up to 900 characters, is the cache key, and Value holds
        // the cached bytes.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
            {
                b.Property<string>("Id")
                    .HasMaxLength(900)
                    .HasColumnType("nvarchar(900)");

                // AbsoluteExpiration and SlidingExpirationInSeconds are both nullable, so an entry
                // may have either limit, both or neither. ExpiresAtTime is the one required expiry
                // moment.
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

                // The index on ExpiresAtTime lets expired rows be found with a range scan instead
                // of reading the whole table.
                b.HasIndex("ExpiresAtTime");

                b.ToTable("DistributedCache");
            });

        // One ingestion run of a stage, also tied to an app. Status, FailureReason, Kpis and
        // DetailsJson carry the outcome of the run, and LastUpdated orders runs in time.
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

                b.Property<int?>("EditVersion")
                    .HasColumnType("int");

                b.Property<string>("FailureReason")
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                // Stored computed column derived from Status: Status 2 yields true, and any other
                // value, such as 1 or 3, yields false. Because of ValueGeneratedOnAddOrUpdate, EF
                // reads the value back after each insert or update and never sends it.
                b.Property<bool>("IsSuccessful")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("bit")
                    .HasComputedColumnSql("CAST(IIF([Status] = 2, 1, 0) AS BIT)", true);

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

                // Stored computed column holding the JSON object or array found at
                // $.MaterializationDetails.IngestionVersion in DetailsJson. In lax mode JSON_QUERY
                // returns NULL when that path is missing, holds a scalar, or DetailsJson is NULL.
                // For example, a plain number at that path gives NULL here.
                b.Property<string>("VersionSetJson")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                b.HasKey("Id");

                b.HasIndex("StageId");

                // Index for reading the ingestions of one app by outcome and time, such as the
                // newest successful ingestion of an app. AppId and IsSuccessful are matched by
                // equality, and LastUpdated is ordered or ranged.
                b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                // Adds FailureReason, DetailsJson and Kpis as included columns of the same index.
                // Queries that filter on its key columns and read these three columns are then
                // answered from the index without base-row lookups. Calling HasIndex again with
                // the same columns returns the existing index and does not add a second one.
                SqlServerIndexBuilderExtensions.IncludeProperties(
                    b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), "FailureReason", "DetailsJson", "Kpis");

                b.ToTable("Ingestions");
            });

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

        // The central app entity. Its Json column feeds the computed Description, Kpi1Name,
        // Kpi2Name and SchemaVersion columns, and nullable foreign keys point at up to three
        // ingestions.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                // When no secret is supplied on insert, SQL Server builds one. It takes 40 random
                // bytes from CRYPT_GEN_RANDOM, hashes them with SHA-512, and converts the hash
                // with style 2 into hexadecimal text without a 0x prefix, sized to the
                // 64-character column.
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

                b.Property<string>("AppTypeVersion")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)")
                    .HasDefaultValue("");

                b.Property<string>("DataSourceArgument")
                    .HasMaxLength(1024)
                    .HasColumnType("nvarchar(1024)");

                b.Property<int>("DataSourceType")
                    .HasMaxLength(64)
                    .HasColumnType("int");

                b.Property<long?>("DatasetId")
                    .HasColumnType("bigint");

                // Nullable, so clearing it is valid. The Up step of this migration sets it to NULL
                // for apps that own a stage with StageType 0.
                b.Property<long?>("DatasinkId")
                    .HasColumnType("bigint");

                b.Property<bool>("DbtChangedSinceLastPublish")
                    .HasColumnType("bit");

                // Computed with JSON_VALUE from the scalar at $.summary.description in Json. The
                // result is NULL when that path is missing or holds an object or array. The column
                // is stored, and EF reads it back after writes instead of sending it.
                b.Property<string>("Description")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                b.Property<bool>("DevMode")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasComment("If DevMode set to true the Application used as development environment");

                b.Property<bool>("EltTransformPending")
                    .HasColumnType("bit");

                b.Property<Guid?>("FailedIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("Json")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                // Kpi1Name and Kpi2Name follow the same pattern, reading $.summary.kpi1name and
                // $.summary.kpi2name. Key names in SQL Server JSON paths are case-sensitive, so a
                // document key spelled kpi1Name would leave the column NULL.
                b.Property<string>("Kpi1Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                b.Property<string>("Kpi2Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                // Nullable, but when no value is supplied on insert the database sets it to the
                // current UTC time.
                b.Property<DateTime?>("LastAppStatusChange")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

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

                b.Property<string>("SasUri")
                    .HasColumnType("nvarchar(max)")
                    .HasComment("App Container SAS Url (encrypted)");

                // Reads $.schemaVersion from Json and casts it to int. For example,
                // {"schemaVersion": 3} gives 3, and a missing path gives NULL. A non-numeric
                // string at that path makes CAST raise an error when the stored value is computed,
                // which fails the write.
                b.Property<int?>("SchemaVersion")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("int")
                    .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid?>("SuccessfulIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                // Each of the three ingestion pointers gets a unique index filtered to non-NULL
                // values. Any number of apps may have no ingestion recorded, but no two apps may
                // point at the same ingestion. For example, two apps with a NULL LastIngestionId
                // are accepted, while two apps with the same non-NULL id are rejected.
                b.HasIndex("FailedIngestionId")
                    .IsUnique()
                    .HasFilter("[FailedIngestionId] IS NOT NULL");

                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                // The Tenant index serves listing the apps of a tenant. UQ_UniqueAppName makes app
                // names unique within a tenant, so the same name may still exist in two tenants.
                b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                    .IsUnique();

                b.ToTable("ProcessApps");
            });

        // Edit history of an app. Each row stores one edit as JSON in Data, is keyed by (AppId,
        // EditVersion), and computes SchemaVersion from Data the same way ProcessApp computes it
        // from Json.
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

                // Version is a separate IDENTITY column that the database numbers across the whole
                // table. EditVersion, which is part of the key, is not generated and must come
                // from the application.
                b.Property<int>("Version")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"));

                // The clustered key stores the edits of an app together in EditVersion order.
                // ProcessAppPublication's composite foreign key (AppId, Version) targets this key,
                // so the Version of a publication equals the EditVersion of an edit.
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

                b.HasKey("AppId", "UserId");

                b.HasIndex(new[] { "AppId" }, "IX_ProcessAppPermissions_AppId");

                b.HasIndex(new[] { "UserId" }, "IX_ProcessAppPermissions_UserId");

                b.ToTable("ProcessAppPermissions");
            });

        // One publication of an app, stored in ProcessAppPublishHistory. Its (AppId, Version) key
        // is also the foreign key to ProcessAppEdit, so each publication belongs to one edit and
        // an edit has at most one publication.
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

                b.HasKey("AppId", "Version");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

                b.HasIndex("UserId");

                b.ToTable("ProcessAppPublishHistory");
            });

        // A published version of an app type, scoped to a tenant. When no PublishTime is supplied,
        // the database sets it at insert. The key is (AppTypeKey, Tenant, PublishTime), and
        // UQ_ProcessAppVersion allows each Version string only once per app type and tenant.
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

                // Length is bounded at 450 because SQL Server cannot use an nvarchar(max) column
                // as an index key, and Version is a key column of UQ_ProcessAppVersion.
                b.Property<string>("Version")
                    .IsRequired()
                    .HasColumnType("nvarchar(450)");

                b.Property<bool>("VersionIsCurrent")
                    .HasColumnType("bit");

                b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                // Supports finding the current version of an app type in a tenant by filtering on
                // VersionIsCurrent. This index is not unique, so it does not limit how many rows
                // are marked current.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                    .IsUnique();

                b.ToTable("ProcessAppVersions");
            });

        // Name/value metadata of one published version. Its first three key columns repeat
        // ProcessAppVersion's key, so a PropertyName is unique per version, and the relationship
        // further down cascades a version delete to its metadata.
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

                b.Property<DateTime>("PublishTime")
                    .HasColumnType("datetime2");

                // Bounded at 450 characters for the same reason as Version: it is part of the
                // primary key, which cannot include an nvarchar(max) column.
                b.Property<string>("PropertyName")
                    .HasColumnType("nvarchar(450)")
                    .HasComment("The metadata property name");

                b.Property<string>("PropertyValue")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("The metadata property value");

                b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

                b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                b.ToTable("ProcessAppVersionMetadata");
            });

        // Per-user restricted field of an app, keyed by (AppId, FieldId, UserId), with separate
        // indexes for lookups by app and by user. UserId references Principal in the relationship
        // section.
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

        // Roles belong to a tenant through TenantId. ConfiguredTenantPermission and RoleMembership
        // both reference Role.Id.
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

        // One rule model per app and user, keyed by that pair. Unlike ConfiguredSetOfRules, it has
        // no Id of its own and no name.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("UserId")
                    .HasColumnType("uniqueidentifier");

                // As on ConfiguredSetOfRules, the Model property is stored in a column named Json.
                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("Json");

                b.HasKey("AppId", "UserId");

                b.HasIndex("UserId");

                b.ToTable("SetOfRules");
            });

        // A stage of an app, with its own data source, datasink, project and ingestion fields that
        // parallel those on ProcessApp. StageType tells the stages of an app apart; the Up SQL
        // matches stages with StageType 0.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("AppSecret")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(64)
                    .HasColumnType("nvarchar(64)")
                    .HasDefaultValueSql("CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)");

                b.Property<string>("DataSourceArgument")
                    .HasMaxLength(1024)
                    .HasColumnType("nvarchar(1024)");

                b.Property<int>("DataSourceType")
                    .HasMaxLength(64)
                    .HasColumnType("int");

                b.Property<long?>("DatasetId")
                    .HasColumnType("bigint");

                b.Property<long?>("DatasinkId")
                    .HasColumnType("bigint");

                // Nullable here, while the ProcessApp column of the same name is a non-nullable
                // bit.
                b.Property<bool?>("EltTransformPending")
                    .HasColumnType("bit");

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

                // Same filtered unique pattern as on ProcessApp: many stages may lack an
                // ingestion, but a given ingestion id appears on at most one stage in each column.
                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                // Unique on (AppId, StageType), so an app has at most one stage of each type. This
                // is why the join in Up matches each app at most once.
                b.HasIndex("AppId", "StageType")
                    .IsUnique();

                b.ToTable("Stages");
            });

        // A tenant has a required Name and SwWarehouse of up to 255 characters each. Roles, tenant
        // permissions and configured tenant permissions reference its Id.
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

        // Per-user tenant permission with an Actions value, keyed by (TenantId, UserId) and
        // indexed on each half of that key.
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

        // Key/value store per principal. The non-clustered (PrincipalId, Key) key keeps one value
        // per key for each principal.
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

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                b.ToTable("UserData");
            });

        // Relationship configuration starts here. Membership rows must reference an existing
        // principal and an existing role, and the explicit constraint names set the foreign key
        // names instead of letting EF derive them.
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

        // Deleting an app or a principal cascades to the app permissions that reference it.
        // Neither principal side exposes an inverse collection, hence WithMany() without a name.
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
                // Deleting an app removes its configured restricted fields. The app's
                // ConfiguredRestrictedFields collection is the inverse side.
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

                // Composite foreign key (AppId, FieldId) to ConfiguredRestrictedField's key.
                // Deleting an app removes assignments through the AppId cascade above. This
                // relationship is NoAction, so a restricted field row that still has assignments
                // cannot be deleted before those assignments are removed.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                    .WithMany("Assignments")
                    .HasForeignKey("AppId", "FieldId")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("App");

                b.Navigation("Assignee");

                b.Navigation("RestrictedField");
            });

        // Rule sets are removed with their app. Their assignments then go through the cascade on
        // SetOfRulesId in the next block.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                    .WithMany("ConfiguredSetOfRules")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("ProcessApp");
            });

        // Deleting either the assignee principal or the rule set removes the assignment row.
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
                // AssigneeId here references Role, not Principal, so configured tenant grants go
                // to roles. Deleting a role or a tenant removes the grants that reference it.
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

        // Only the stage link cascades. Deleting a stage removes its ingestions, and because
        // stages cascade from their app, deleting an app reaches its ingestions through its
        // stages. The direct app link is optional and takes no action on delete.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
            {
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

        // ProcessApp's three one-to-one links to Ingestion use NoAction. An ingestion that an app
        // references as its failed, last or successful ingestion cannot be deleted until that
        // reference is cleared.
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

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                // Edits are removed with their app. When a principal is deleted, its edits remain
                // with UserId set to NULL, so the edit history outlives its author.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Edits")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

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
                // Publications follow the same rules as edits: they cascade from the app, and
                // UserId becomes NULL when the principal is deleted.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Publications")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                    .WithMany("Publications")
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.SetNull);

                // One-to-one link to the published edit, joining the publication's (AppId,
                // Version) against the edit's (AppId, EditVersion) key. With NoAction, deleting an
                // edit is refused while a publication references it.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                    .WithOne("Publication")
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("App");

                b.Navigation("Edit");

                b.Navigation("User");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
            {
                // Composite foreign key over all three ProcessAppVersion key columns, so deleting
                // a version removes its metadata rows. The constraint name is split over two
                // string literals that concatenate into one name.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                    .WithMany("MetadataProperties")
                    .HasForeignKey("AppTypeKey", "Tenant", "PublishTime")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessApp" +
                                       "Version");

                b.Navigation("ProcessAppVersion");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
            {
                // Deleting an app or a principal removes the per-user restricted fields that
                // reference it.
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
                // Each role requires an existing tenant. The tenant's Roles collection is the
                // inverse navigation.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .IsRequired()
                    .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                b.Navigation("Tenant");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                // Per-user rule models are removed together with their app or their principal.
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
                // Stages cascade from their app, and this is the path by which an app delete
                // reaches ingestions. Like ProcessApp's ingestion pointers, the stage's own
                // pointers take no action on delete.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Stages")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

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
                // Tenant permissions are removed with their tenant or their principal.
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
                // User data is removed with its principal. The explicit constraint name replaces
                // the name EF would derive.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                    .WithMany("UserData")
                    .HasForeignKey("PrincipalId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id");

                b.Navigation("Principal");
            });

        // The remaining blocks only declare collection navigations on the principal side of
        // relationships configured above, such as a restricted field's Assignments. They add no
        // columns or constraints.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
            {
                b.Navigation("Assignments");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
            {
                b.Navigation("Assignments");
            });

        // Principals expose their edits, publications and user data. Relationships declared with
        // WithMany() and no name, such as permissions and assignments, have no collection here.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
            {
                b.Navigation("Edits");

                b.Navigation("Publications");

                b.Navigation("UserData");
            });

        // Lists the ten dependent collections configured above for ProcessApp, so code can reach
        // an app's stages, edits, publications, ingestions, permissions, restricted fields and
        // rule sets through navigation properties.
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
                b.Navigation("Publication");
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
