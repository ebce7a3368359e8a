/*
 * Adds a non-null SampleDataBlobsReady bit column to ProcessAppVersions and describes the whole
 * metadata-database model as it stands after that change. Up and Down are a matched pair. Up
 * creates the column with a default of false so existing rows get a value, and Down drops it
 * again, discarding whatever flags were stored. BuildTargetModel rebuilds the entity model in
 * three passes: first columns, keys, indexes and table names for every entity, then the
 * relationships between them, then the collection navigations on the principal side.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to MetadataDbContext. The Migration attribute
    /// gives the identifier that EF Core sorts migrations by and records in its history table once
    /// Up has run.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20240415125728_SampleDataBlobsReady")]
    public class SampleDataBlobsReady : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Non-nullable with defaultValue false, so SQL Server fills every existing row with
            // false while adding the column. Without a default, adding a NOT NULL column to a
            // table that already has rows would fail.
            migrationBuilder.AddColumn<bool>(
                 name: "SampleDataBlobsReady",
                 table: "ProcessAppVersions",
                 type: "bit",
                 nullable: false,
                 defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses every stored flag. Running Up again afterwards resets all
            // rows to false, not to the values they held before.
            migrationBuilder.DropColumn(
                 name: "SampleDataBlobsReady",
                 table: "ProcessAppVersions");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The annotations record the EF Core product version and SQL Server's 128-character
            // identifier limit. EF Core shortens the names it builds for keys, indexes and
            // constraints to fit within that limit.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the value-generation strategy for integer keys marked
            // ValueGeneratedOnAdd anywhere in this model. The DataProtectionKey Id below relies on
            // it.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // The entity is configured by its full type name as a string, so this model does not
            // need the entity class to be loaded. Property Id is stored in a column named IntId,
            // so hand-written SQL against this table must use IntId.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("IntId");

                // With IDENTITY the database assigns Id on insert, for example 1, 2 and 3 for the
                // first three rows under the default seed and increment. Inserting an explicit Id
                // would need IDENTITY_INSERT switched on.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                // FriendlyName and Xml are nullable nvarchar(max) columns with no length cap.
                b.Property<string>("FriendlyName")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Xml")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Id");

                b.ToTable("DataProtectionKeys");
            });

            // RoleMembership and TenantMembership are configured only by name, with no entity
            // class. Each is a join table whose two key columns make up the whole row.
            modelBuilder.Entity("RoleMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("RoleId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Role GUID");

                // The composite key rejects adding the same principal to the same role a second
                // time.
                b.HasKey("PrincipalId", "RoleId");

                // The key leads with PrincipalId, so it already serves lookups by principal. This
                // separate index on RoleId serves lookups of all members of one role.
                b.HasIndex("RoleId");

                // The null schema argument leaves the table in the connection's default schema.
                b.ToTable("RoleMemberships", (string)null);

                // The primary key is marked nonclustered, so the key does not order the table's
                // rows by principal and role.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);
            });

            // Same shape as RoleMembership, with a tenant in place of a role. There is one row per
            // principal and tenant, an index on TenantId for lookups from the tenant side, and a
            // nonclustered primary key.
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

                b.ToTable("TenantMemberships", (string)null);

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);
            });

            // Audit rows are keyed and clustered on (Timestamp, Id), so entries are stored in time
            // order and a range query on Timestamp reads neighbouring pages. Id only separates
            // entries that share a timestamp.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
                // When EF Core sends no Timestamp because the property still holds its CLR
                // default, SQL Server fills in the current UTC time from getutcdate(). Audit times
                // therefore follow the database clock, not the application's.
                b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

                // Id has no database default, so EF Core fills the Guid on insert when it is left
                // empty.
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                // Action and Category are required and capped at 255 characters. SQL Server
                // rejects a longer value at save time.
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

                // Details and DetailsJSON are both required unbounded texts, so every audit row
                // needs a value in each. Nothing in this model checks that DetailsJSON parses as
                // JSON.
                b.Property<string>("Details")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("Extra details/ information about the action");

                b.Property<string>("DetailsJSON")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("Extra details/ information about the action in JSON");

                // Entity, Tenant and User are bare Guid columns with no foreign keys anywhere in
                // this model. Audit rows therefore stay in place when the app, tenant or principal
                // they mention is deleted. EntityType is an int with no check here.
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

                b.HasKey("Timestamp", "Id");

                b.ToTable("Audit", (string)null);

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));
            });

            // Stores a scan timestamp against an identifier of at most 255 characters.
            // ScanTimestamp takes the server's UTC time when an insert gives none.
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

            // One row per app and assignee, keyed and clustered on that pair. Changing what an
            // assignee may do means updating Actions, because a second row for the same pair is
            // rejected.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("AppId", "AssigneeId");

                // The named AppId index repeats the leading column of the clustered key. The
                // AssigneeId index serves reading every row for one assignee.
                b.HasIndex("AppId")
                    .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AppId");

                b.HasIndex("AssigneeId")
                    .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AssigneeId");

                b.ToTable("ConfiguredProcessAppPermissions");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"));
            });

            // A configured restricted field is identified by app and field text, so the same
            // FieldId can appear once per app. This key is also the target of
            // ConfiguredRestrictedFieldAssignment's composite foreign key further down.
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

            // The three-part key allows one assignment per app, field and assignee. Through the
            // relationship below, each (AppId, FieldId) pair must match an existing
            // ConfiguredRestrictedField.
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

            // Rule sets have their own Guid key but must also be unique per app by Name. Two sets
            // in one app cannot share a name, while different apps may reuse it.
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

                // The Model property is stored in a column named Json, so hand-written SQL must
                // use that column name.
                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("Json");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)");

                b.HasKey("Id");

                b.HasIndex("AppId", "Name")
                    .IsUnique();

                b.ToTable("ConfiguredSetOfRules");
            });

            // Assignments link a rule set to an assignee. The key leads with SetOfRulesId, so the
            // extra AssigneeId index covers lookups from the assignee side.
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

            // Tenant-level permissions keyed by tenant and assignee. Unlike the app-level table,
            // the assignee here is a Role, as the relationship below shows.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
            {
                b.Property<Guid>("TenantId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("TenantId", "AssigneeId");

                b.HasIndex("AssigneeId")
                    .HasDatabaseName("IX_ConfiguredTenantPermissions_AssigneeId");

                b.HasIndex("TenantId")
                    .HasDatabaseName("IX_ConfiguredTenantPermissions_TenantId");

                b.ToTable("ConfiguredTenantPermissions");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"));
            });

            // Has the same columns as the table used by the SQL Server distributed cache: Id,
            // Value, ExpiresAtTime, SlidingExpirationInSeconds and AbsoluteExpiration.
            // ExpiresAtTime is indexed so rows can be found by expiry time without a full scan.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
            {
                b.Property<string>("Id")
                    .HasMaxLength(900)
                    .HasColumnType("nvarchar(900)");

                // AbsoluteExpiration and SlidingExpirationInSeconds may both be NULL, but
                // ExpiresAtTime is always required.
                b.Property<DateTimeOffset?>("AbsoluteExpiration")
                    .HasColumnType("datetimeoffset");

                b.Property<DateTimeOffset>("ExpiresAtTime")
                    .HasColumnType("datetimeoffset");

                b.Property<long?>("SlidingExpirationInSeconds")
                    .HasColumnType("bigint");

                // Value is required and holds raw bytes of unbounded size.
                b.Property<byte[]>("Value")
                    .IsRequired()
                    .HasColumnType("varbinary(max)");

                b.HasKey("Id");

                b.HasIndex("ExpiresAtTime");

                b.ToTable("DistributedCache");
            });

            // An ingestion belongs to a stage and, through AppId, to an app. IsSuccessful and
            // VersionSetJson are persisted computed columns: EF Core reads them back after each
            // save and never writes them.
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

                // EditVersion is a plain int here; no relationship in this model ties it to
                // ProcessAppEdits.
                b.Property<int>("EditVersion")
                    .HasColumnType("int");

                b.Property<string>("FailureReason")
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                // The second argument true makes the column persisted, so its value is stored and
                // can be indexed. Status 2 gives true, and any other Status, such as 0 or 3, gives
                // false. Changing which code counts as success means changing this SQL, which also
                // affects the index that uses the column.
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

                b.Property<string>("UsedDatamodelJson")
                    .HasColumnType("nvarchar(max)");

                b.Property<DateTime?>("UsedDbtTimestamp")
                    .HasColumnType("datetime2");

                b.Property<DateTime?>("UsedProcessTreeTimestamp")
                    .HasColumnType("datetime2");

                // JSON_QUERY returns the object or array found at
                // MaterializationDetails.IngestionVersion inside DetailsJson, as JSON text. In the
                // default lax mode, a missing path, a scalar at that path or a NULL DetailsJson
                // all give NULL. For example, DetailsJson
                // {"MaterializationDetails":{"IngestionVersion":{"a":1}}} yields {"a":1}.
                b.Property<string>("VersionSetJson")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                b.HasKey("Id");

                // The StageId index supports finding a stage's ingestions, including the rows
                // removed by the cascade when a stage is deleted.
                b.HasIndex("StageId");

                // The index orders rows by AppId, then IsSuccessful, then LastUpdated. A query for
                // one app's latest successful ingestion can seek to AppId = x and IsSuccessful =
                // 1, then read from the newest LastUpdated end.
                b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                // Calling HasIndex with the same columns again refers to the index above, not a
                // second one. The call adds FailureReason, DetailsJson and Kpis as included
                // columns, so such queries read those values from the index pages without a lookup
                // into the table.
                SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), "FailureReason", "DetailsJson", "Kpis");

                b.ToTable("Ingestions");
            });

            // Principal is the shared target of the permission, membership, edit, publication and
            // user-data relationships below. Type is an int code.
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

            // ProcessApp is the hub of the model: most app-scoped tables cascade from it, and it
            // points back at three ingestions through nullable Guid columns.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("AppTypeKey")
                    .IsRequired()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                // AppTypeVersion is required but has a database default, so an insert that leaves
                // it unset still succeeds.
                b.Property<string>("AppTypeVersion")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue("")
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                b.Property<int>("DataSourceType")
                    .HasMaxLength(64)
                    .HasColumnType("int");

                b.Property<long?>("DatasetId")
                    .HasColumnType("bigint");

                b.Property<long?>("DatasinkId")
                    .HasColumnType("bigint");

                b.Property<bool>("DbtChangedSinceLastPublish")
                    .HasColumnType("bit");

                // Description, Kpi1Name and Kpi2Name are persisted columns read from Json with
                // JSON_VALUE. In lax mode, a missing path, an object value or text over 4000
                // characters gives NULL. For example, Json {"summary":{"kpi1name":"Cycle time"}}
                // gives Kpi1Name 'Cycle time' and Kpi2Name NULL. To change these values, edit
                // Json.
                b.Property<string>("Description")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                b.Property<bool?>("DevEnvForceFullRebuild")
                    .HasColumnType("bit");

                b.Property<bool?>("DevEnvIsInitialized")
                    .HasColumnType("bit")
                    .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                // DevMode defaults to false in the database. Because false is also the CLR
                // default, an app inserted without setting it ends up the same as one set to false
                // explicitly.
                b.Property<bool>("DevMode")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(false)
                    .HasColumnType("bit")
                    .HasComment("If DevMode set to true the Application used as development environment");

                b.Property<bool>("EltTransformPending")
                    .HasColumnType("bit");

                // FailedIngestionId, LastIngestionId and SuccessfulIngestionId each point at an
                // Ingestions row through a one-to-one relationship defined below.
                b.Property<Guid?>("FailedIngestionId")
                    .HasColumnType("uniqueidentifier");

                // Json is the required source document; every computed column of this entity is
                // derived from it.
                b.Property<string>("Json")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Kpi1Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                b.Property<string>("Kpi2Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                // LastAppStatusChange takes the server's UTC time on insert when not supplied.
                // Later changes to Status do not touch it at the database level.
                b.Property<DateTime>("LastAppStatusChange")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                // LastBuildStatus starts at 0 and LastBuildStatusChange at NULL, which the column
                // comment reads as never built.
                b.Property<int>("LastBuildStatus")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(0)
                    .HasColumnType("int")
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

                // CAST turns the value at $.schemaVersion into an int: "3" or 3 gives 3, and a
                // missing value gives NULL. Text such as "v3" makes the cast fail, and because the
                // column is persisted, the insert or update of Json itself fails.
                b.Property<int?>("SchemaVersion")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("int")
                    .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                // Status is a tinyint, so only values from 0 to 255 fit.
                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid?>("SuccessfulIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                // Each ingestion reference is unique where it is not NULL, so one ingestion can be
                // named by at most one app in each of the three columns. Any number of apps can
                // hold NULL. A plain unique index in SQL Server would allow only one NULL row; the
                // filter avoids that.
                b.HasIndex("FailedIngestionId")
                    .IsUnique()
                    .HasFilter("[FailedIngestionId] IS NOT NULL");

                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                // The plain Tenant index serves listing a tenant's apps. UQ_UniqueAppName keeps
                // names unique within a tenant, while other tenants may reuse them.
                b.HasIndex("Tenant")
                    .HasDatabaseName("IX_ProcessApps_Tenant");

                b.HasIndex("Tenant", "Name")
                    .IsUnique()
                    .HasDatabaseName("UQ_UniqueAppName");

                b.ToTable("ProcessApps");
            });

            // Edits form a per-app sequence keyed and clustered on (AppId, EditVersion), so one
            // app's edits are stored together in version order. A second edit with the same number
            // for the same app is rejected. Publications point into this sequence by app and
            // version.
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

                // SchemaVersion follows the same rule as on ProcessApp but reads from Data: a
                // non-numeric schemaVersion fails the write, and a missing one gives NULL.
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

                // UserId is nullable; the relationship below sets it to NULL when the principal is
                // deleted, so the edit itself is kept.
                b.Property<Guid?>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("AppId", "EditVersion");

                b.HasIndex("UserId");

                b.ToTable("ProcessAppEdits");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"));
            });

            // App-level permissions per user, parallel to ConfiguredProcessAppPermissions but
            // keyed by UserId. Its key is not marked clustered or nonclustered, so SQL Server's
            // default for primary keys applies.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("AppId", "UserId");

                b.HasIndex("AppId")
                    .HasDatabaseName("IX_ProcessAppPermissions_AppId");

                b.HasIndex("UserId")
                    .HasDatabaseName("IX_ProcessAppPermissions_UserId");

                b.ToTable("ProcessAppPermissions");
            });

            // When none is sent, a publication gets its Id from newId() and its Timestamp from the
            // server's UTC time. Version names an EditVersion of the same app, through the
            // relationship below.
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

                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                b.Property<Guid?>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Version")
                    .HasColumnType("int");

                b.HasKey("Id");

                b.HasIndex("UserId");

                // The (AppId, Version) index backs the foreign key to ProcessAppEdits, so checks
                // and joins from a publication to its edit can seek.
                b.HasIndex("AppId", "Version");

                b.ToTable("ProcessAppPublishHistory");
            });

            // Each published version is keyed by app type, tenant and publish time, clustered in
            // that order. One app type's history within one tenant is therefore stored together in
            // time order.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
            {
                b.Property<string>("AppTypeKey")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Process app unique code (AppType)");

                // Tenant has a fixed database default literal, used when an insert leaves it
                // unset.
                b.Property<Guid>("Tenant")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

                // PublishTime is part of the key and defaults to the server's UTC time. Two rows
                // for the same app type and tenant that end up with the same time collide on the
                // key.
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

                // Id is filled on insert but is not part of the key, and no index shown here makes
                // it unique.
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

                // SampleDataBlobsReady is the column added by Up and mirrors SampleDataReady. Both
                // bits default to false in the database, so a newly inserted version starts with
                // both flags off unless they are set.
                b.Property<bool>("SampleDataBlobsReady")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(false)
                    .HasColumnType("bit");

                b.Property<bool>("SampleDataReady")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(false)
                    .HasColumnType("bit");

                // SampleFileNames holds the whole comma-separated list in one column; the database
                // stores it as a single text and does not check its format.
                b.Property<string>("SampleFileNames")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("Comma-separated list of files that this app expects during ingestion");

                b.Property<string>("Version")
                    .IsRequired()
                    .HasColumnType("nvarchar(450)");

                // VersionIsCurrent is a plain bit; no unique index or filter here limits it to one
                // current row per app type and tenant.
                b.Property<bool>("VersionIsCurrent")
                    .HasColumnType("bit");

                b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                // IX_ProcessAppActiveVersions serves finding current versions of an app type in a
                // tenant. UQ_ProcessAppVersion rejects the same Version string twice for one app
                // type and tenant, even with different publish times.
                b.HasIndex("AppTypeKey", "Tenant", "VersionIsCurrent")
                    .HasDatabaseName("IX_ProcessAppActiveVersions");

                b.HasIndex("AppTypeKey", "Tenant", "Version")
                    .IsUnique()
                    .HasDatabaseName("UQ_ProcessAppVersion");

                b.ToTable("ProcessAppVersions");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));
            });

            // Metadata properties attach to one published version through its full three-part key
            // plus PropertyName, so a version holds at most one value per property name.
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

                // PublishTime has no default here; it has to be copied from the parent version
                // because it is part of the foreign key.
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

                // This index covers the first three key columns, the same columns the foreign key
                // to ProcessAppVersions uses.
                b.HasIndex("AppTypeKey", "Tenant", "PublishTime")
                    .HasDatabaseName("IX_ProcessAppVersionPKs");

                b.ToTable("ProcessAppVersionMetadata");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));
            });

            // Restricted fields per app and user; the three-part key allows one row per
            // combination.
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

            // Each role belongs to a tenant through TenantId, which the relationship below makes
            // required.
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

                b.HasIndex("Id")
                    .IsUnique()
                    .HasDatabaseName("IX_Roles_Id");

                b.ToTable("Roles");
            });

            // One rule model per app and user, stored in a column named Json as in
            // ConfiguredSetOfRules.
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

            // Each stage belongs to an app, and the unique (AppId, StageType) index allows at most
            // one stage of each StageType per app.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                // When no value is sent, the database fills AppSecret with the hex text of a
                // SHA-512 hash over 40 bytes from CRYPT_GEN_RANDOM. SHA-512 gives 64 bytes, which
                // is 128 hex digits, and the nvarchar(64) conversion keeps the first 64 of them.
                // Each inserted stage thus gets its own value without the application supplying
                // one.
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

                // ProjectLocation is required but has a database default, so an insert need not
                // supply it.
                b.Property<string>("ProjectLocation")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue("")
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)")
                    .HasComment("Location information for DBT project that needs to run for this app.");

                b.Property<string>("SasUri")
                    .HasColumnType("nvarchar(max)");

                // StageType is an int whose value must be distinct within an app because of the
                // unique index below.
                b.Property<int>("StageType")
                    .HasColumnType("int");

                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid?>("SuccessfulIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                // The same filtered-unique rule as on ProcessApp applies here: a non-null
                // ingestion id can appear in at most one stage per column.
                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                b.HasIndex("AppId", "StageType")
                    .IsUnique();

                b.ToTable("Stages");
            });

            // Tenants have a Guid key with no value generation, so the caller supplies it. The
            // entity also has two required names of up to 255 characters each.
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

            // The per-user counterpart of ConfiguredTenantPermissions, keyed by TenantId and
            // UserId, with Actions as an int.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
            {
                b.Property<Guid>("TenantId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("TenantId", "UserId");

                b.HasIndex("TenantId")
                    .HasDatabaseName("IX_TenantPermissions_TenantId");

                b.HasIndex("UserId")
                    .HasDatabaseName("IX_TenantPermissions_UserId");

                b.ToTable("TenantPermissions");
            });

            // Stores JSON text per principal and key. The nonclustered primary key rejects two
            // values under the same key for one principal, and nothing here checks that the text
            // is JSON.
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

                b.ToTable("UserData");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);
            });

            // Relationships start here, after every entity has its columns. Configuring an entity
            // again by the same name merges into what was set above. For the join tables, the null
            // navigation names mean no navigation properties; only the required foreign keys and
            // their fixed constraint names are set.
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

            // Deleting the app or the principal removes these permission rows through database
            // cascades.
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
                // WithMany names the collection on ProcessApp that holds these rows. Deleting the
                // app cascades to them.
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

                // The assignment also refers to its configured field through the composite (AppId,
                // FieldId) key. This link uses NoAction, so deleting a configured field that still
                // has assignments is refused; delete the assignments first. Both tables also
                // cascade directly from the app.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                    .WithMany("Assignments")
                    .HasForeignKey("AppId", "FieldId")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("App");

                b.Navigation("Assignee");

                b.Navigation("RestrictedField");
            });

            // Deleting an app deletes its rule sets, and the cascade on SetOfRulesId below then
            // removes their assignments, so removing an app clears both levels.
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
                // Deleting a principal removes its rule-set assignments.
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
                // Assignee points at Role, not Principal, so AssigneeId must hold a role's Id.
                // Deleting the role or the tenant removes the row.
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
                // The direct link from ingestion to app uses NoAction, so this foreign key never
                // removes ingestions. In this model they are removed through the cascade from
                // their Stage below.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Ingestions")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.NoAction);

                // Deleting a stage deletes all of its ingestions.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                    .WithMany("Ingestions")
                    .HasForeignKey("StageId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("App");

                b.Navigation("Stage");
            });

            // Three one-to-one links from ProcessApp to Ingestion, each with no inverse navigation
            // and NoAction on delete. While an app row names an ingestion in one of these columns,
            // deleting that ingestion is refused, so the reference has to be cleared or moved
            // first.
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
                // Deleting an app cascades to all of its edits.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Edits")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // SetNull: deleting a principal keeps that principal's edits and clears their
                // UserId.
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

                // A publication's (AppId, Version) must match an edit's (AppId, EditVersion); for
                // example, a publication with Version 7 needs edit 7 of the same app to exist.
                // NoAction means an edit that still has publications cannot be deleted on its own.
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
                // The three-column foreign key matches ProcessAppVersion's key column for column.
                // Deleting a version deletes all of its metadata properties, and the constraint
                // keeps the fixed name given here.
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
                // RestrictedFields rows are removed when their app or their user is deleted.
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
                // Every role needs an existing tenant. The constraint name is fixed here, and no
                // OnDelete is set in this call.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .IsRequired()
                    .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                b.Navigation("Tenant");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                // SetOfRules rows cascade from both their app and their user.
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
                // Stages cascade from their app and ingestions cascade from their stage, so
                // deleting an app reaches its ingestions through its stages.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Stages")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // These links use NoAction, as on ProcessApp, so an ingestion that a stage still
                // names cannot be deleted until the stage's reference is cleared.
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
                // Deleting a tenant or a principal removes the matching TenantPermissions rows.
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
                // Deleting a principal removes all of its user data entries; the constraint keeps
                // the fixed name given here.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                    .WithMany("UserData")
                    .HasForeignKey("PrincipalId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id");

                b.Navigation("Principal");
            });

            // The final pass registers collection navigations on the principal side of
            // relationships set up above, such as Assignments here, so each named inverse
            // collection is part of the model.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
            {
                b.Navigation("Assignments");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
            {
                b.Navigation("Assignments");
            });

            // Principal exposes only Edits, Publications and UserData as collections; its other
            // relationships above use WithMany() without a name and so have no collection.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
            {
                b.Navigation("Edits");

                b.Navigation("Publications");

                b.Navigation("UserData");
            });

            // ProcessApp lists ten collections, one for each named WithMany above that targets it;
            // ConfiguredProcessAppPermission uses an unnamed WithMany and has none.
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

            // Tenant's Permissions collection holds TenantPermission rows only;
            // ConfiguredTenantPermission's link to Tenant has an unnamed WithMany.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                b.Navigation("Permissions");

                b.Navigation("Roles");
            });

        }
    }
}
