/*
 * Drops the DatasinkId and EltTransformPending columns from the Stages table when the migration is
 * applied, and adds both back as nullable columns when it is rolled back. Up and Down are the only
 * methods that change the database. BuildTargetModel sends no SQL; it describes to Entity
 * Framework Core the whole metadata model as it stands once Up has run. That description makes
 * three passes over the same entity names: columns, keys and indexes first, then foreign keys with
 * their delete rules, then the collection navigations on the principal side. The ProcessApps entry
 * still lists its own DatasinkId and EltTransformPending, so only the Stages copies go away.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations;

/// <summary>
/// The DbContext attribute ties this migration to MetadataDbContext, so it runs only for that
/// context's database. The Migration attribute's ID is what EF Core writes to its history table
/// after Up succeeds. Once the migration has been applied anywhere, that ID must stay unchanged;
/// otherwise EF would treat the step as pending and try to drop the columns again.
/// </summary>
[DbContext(typeof(MetadataDbContext))]
[Migration("20240513134241_Remove_DatasinkAndEltTransformPendingColumns")]
public class Remove_DatasinkAndEltTransformPendingColumns : Migration
{
    /// <summary>
    /// Up drops both columns together with whatever values they hold. Nothing here copies that data
    /// elsewhere first, so a later Down restores the columns but never their old contents.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Each DropColumn becomes its own ALTER TABLE on Stages. Neither drop depends on the
        // other, so their order does not matter.
        migrationBuilder.DropColumn(
            name: "DatasinkId",
            table: "Stages");

        // The Stage block in BuildTargetModel no longer has this property. Entity code that still
        // maps it would fail against the migrated table.
        migrationBuilder.DropColumn(
            name: "EltTransformPending",
            table: "Stages");
    }

    /// <summary>
    /// Down undoes Up only structurally. Both columns come back nullable, so every existing Stages
    /// row reads NULL in them until something writes a value.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The long property maps to bigint. For example, a stage that held DatasinkId 42 before Up
        // reads NULL after Up followed by Down.
        migrationBuilder.AddColumn<long>(
            name: "DatasinkId",
            table: "Stages",
            type: "bigint",
            nullable: true);

        // EltTransformPending returns here as a nullable bit, while the ProcessApps column of the
        // same name in the target model is a non-nullable bool. Code that reads the Stages column
        // after a rollback has to accept NULL.
        migrationBuilder.AddColumn<bool>(
            name: "EltTransformPending",
            table: "Stages",
            type: "bit",
            nullable: true);
    }

    /// <summary>
    /// The model is built entirely from string entity and property names. The description therefore
    /// stays fixed as this point in the migration history, even when the entity classes change
    /// later. Repeated Entity calls with the same name add to one entity; they never create a
    /// second one.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
#pragma warning disable 612, 618
        // MaxIdentifierLength 128 matches SQL Server's identifier limit. EF shortens any name it
        // generates for keys, indexes or constraints to fit within that length.
        modelBuilder
            .HasAnnotation("ProductVersion", "8.0.4")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Makes SQL Server IDENTITY the default strategy for integer keys that are generated on
        // add, unless an entity sets its own strategy.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

        // Storage for ASP.NET Core Data Protection keys. The CLR property Id is stored in a column
        // named IntId, so raw SQL against DataProtectionKeys must use IntId.
        modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("IntId");

                // The database assigns Id through IDENTITY. Inserts leave it unset, and EF reads
                // the assigned value back after the insert.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                b.Property<string>("FriendlyName")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Xml")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "DataProtectionKeys");
            });

        // RoleMembership is a join entity named without a namespace and with no navigation names.
        // Each row links one principal to one role, and the two-column key rejects a duplicate
        // pair.
        modelBuilder.Entity("RoleMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("RoleId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Role GUID");

                b.HasKey("PrincipalId", "RoleId");

                // IsClustered(false) makes the primary key nonclustered. No clustered index is
                // declared for this table anywhere in the model.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                // The key leads with PrincipalId, so a lookup of all members of a role cannot seek
                // on it. This separate index on RoleId serves that direction.
                b.HasIndex("RoleId");

                // The null schema argument places the table in the connection's default schema.
                RelationalEntityTypeBuilderExtensions.ToTable(b, "RoleMemberships", (string)null);
            });

        // Same join pattern as RoleMembership, linking principals to tenants. Each row is one
        // membership, and the composite key rejects duplicates.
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

                // The key leads with PrincipalId, so listing a tenant's members relies on this
                // index on TenantId.
                b.HasIndex("TenantId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantMemberships", (string)null);
            });

        // Audit trail rows. Id has no default SQL, so with ValueGeneratedOnAdd its GUID comes from
        // EF Core on the client before the insert. Timestamp instead comes from the database.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
                // When Timestamp is left at its CLR default, EF leaves it out of the INSERT and
                // SQL Server fills in getutcdate(). A value set explicitly is written as given.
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

                // Rows are stored in Timestamp order because the key is clustered. Id separates
                // entries that share the same datetime2 value, so two audits written at the same
                // instant still get distinct keys.
                b.HasKey("Timestamp", "Id");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Audit", (string)null);
            });

        // Records a last-scan time per identifier. This block declares no key for the entity, so
        // nothing in the model makes BackgroundJobIdentifier unique.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
            {
                b.Property<string>("BackgroundJobIdentifier")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Identifier on behalf of which we are recording scan timestamp");

                // Works the same way as Audit.Timestamp: left unset, the scan time becomes the
                // database's current UTC time at insert.
                b.Property<DateTime>("ScanTimestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())")
                    .HasComment("Timestamp of last scan");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "BackgroundJobs");
            });

        // Each row grants one assignee an Actions value on one app. The clustered key (AppId,
        // AssigneeId) allows one row per pair, so changing a grant means updating Actions rather
        // than adding a second row.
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

                b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                // The key leads with AppId, so finding every app grant held by one assignee relies
                // on this index.
                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredProcessAppPermissions");
            });

        // Lists the fields configured as restricted for an app, one row per FieldId per app. Its
        // (AppId, FieldId) key is the target of the assignment foreign key set up in the
        // relationship pass.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("FieldId")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                // FieldId is a text key capped at 255 characters. The same field name may be
                // restricted in many apps, but only once per app.
                b.HasKey("AppId", "FieldId");

                b.HasIndex("AppId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredRestrictedFields");
            });

        // Each row assigns one restricted field of one app to one assignee. The three-part key
        // makes every assignment unique, and the two single-column indexes serve lookups by app
        // and by assignee.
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredRestrictedFieldAssignments");
            });

        // Named rule sets per app. The rules themselves are kept as text in Model.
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

                // The property is Model, but the column is Json, so raw SQL against
                // ConfiguredSetOfRules must use Json.
                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("Json");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)");

                b.HasKey("Id");

                // Rule set names are unique within an app. App A cannot have two sets named
                // "Sales", but app B may also have its own "Sales".
                b.HasIndex("AppId", "Name")
                    .IsUnique();

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredSetOfRules");
            });

        // Assigns a rule set to an assignee, one row per pair. The key leads with SetOfRulesId, so
        // the AssigneeId index serves lookups of every set held by one assignee.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
            {
                b.Property<Guid>("SetOfRulesId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("SetOfRulesId", "AssigneeId");

                b.HasIndex("AssigneeId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredSetOfRulesAssignments");
            });

        // Tenant-level grants. Unlike the app-level grants, AssigneeId here points to Roles, as
        // the relationship pass shows, not to Principals.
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredTenantPermissions");
            });

        // Cache entries keyed by a string Id of up to 900 characters. Value holds the cached bytes
        // and is required. Each expiry field is nullable, so an entry may carry an absolute limit,
        // a sliding window in seconds, both, or neither, while ExpiresAtTime is always set.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
            {
                b.Property<string>("Id")
                    .HasMaxLength(900)
                    .HasColumnType("nvarchar(900)");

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

                // Lets a search for entries whose ExpiresAtTime lies before a given moment scan a
                // range of this index instead of the whole table.
                b.HasIndex("ExpiresAtTime");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "DistributedCache");
            });

        // One ingestion run. It belongs to a stage, which is required, and records an app ID,
        // status, timing and details as JSON text.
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

                // EditVersion is a plain int here. No foreign key in the relationship pass links
                // it to ProcessAppEdits.
                b.Property<int>("EditVersion")
                    .HasColumnType("int");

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

                // A stored computed column. JSON_QUERY returns the object or array found at
                // $.MaterializationDetails.IngestionVersion inside DetailsJson, or NULL when that
                // path is missing or holds a scalar. Because the value is generated on add and
                // update, EF never writes it and reads it back after each save.
                b.Property<string>("VersionSetJson")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                b.HasKey("Id");

                // Serves the required Stage foreign key and lookups of all ingestions for one
                // stage.
                b.HasIndex("StageId");

                b.HasIndex("AppId", "LastUpdated");

                // Covering index. A query for one app's ingestions ordered or filtered by
                // LastUpdated that reads FailureReason, DetailsJson or Kpis can be answered from
                // this index without visiting the table rows.
                SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "LastUpdated"),
                    "FailureReason",
                    "DetailsJson",
                    "Kpis");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Ingestions");
            });

        // Principals are the users and groups that other tables point to through UserId,
        // AssigneeId and PrincipalId.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<int>("Type")
                    .HasColumnType("int")
                    .HasComment("Type of principal, either group or user");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Principals");
            });

        // The app row. Json holds the full app document, and several columns below are computed
        // from it.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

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

                b.Property<int>("DataSourceType")
                    .HasMaxLength(64)
                    .HasColumnType("int");

                b.Property<long?>("DatasetId")
                    .HasColumnType("bigint");

                // DatasinkId and EltTransformPending remain on ProcessApps. Up removes only the
                // columns of the same names on Stages.
                b.Property<long?>("DatasinkId")
                    .HasColumnType("bigint");

                b.Property<bool>("DbtChangedSinceLastPublish")
                    .HasColumnType("bit");

                // Stored computed column: JSON_VALUE takes the scalar at $.summary.description
                // from Json. For example, Json {"summary":{"description":"Orders"}} yields
                // Description "Orders", and a missing path or an object at that path yields NULL.
                // EF never writes this value and reads it back after each save.
                b.Property<string>("Description")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                b.Property<bool?>("DevEnvForceFullRebuild")
                    .HasColumnType("bit");

                b.Property<bool?>("DevEnvIsInitialized")
                    .HasColumnType("bit")
                    .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                // ValueGeneratedOnAdd with a default value means a DevMode left at false is
                // omitted from the INSERT, so the column default supplies it. A true value is sent
                // explicitly.
                b.Property<bool>("DevMode")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasComment("If DevMode set to true the Application used as development environment");

                b.Property<bool>("EltTransformPending")
                    .HasColumnType("bit");

                b.Property<Guid?>("FailedIngestionId")
                    .HasColumnType("uniqueidentifier");

                // Description, Kpi1Name, Kpi2Name and SchemaVersion are all derived from this
                // column. To change any of them, change Json; writing them directly has no effect.
                b.Property<string>("Json")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                // Filled from $.summary.kpi1name in Json, following the same JSON_VALUE rules as
                // Description. Kpi2Name below reads $.summary.kpi2name the same way.
                b.Property<string>("Kpi1Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                b.Property<string>("Kpi2Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                // When left unset on insert, the database stamps the current UTC time.
                b.Property<DateTime>("LastAppStatusChange")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                // A new app that does not set LastBuildStatus starts at 0 from the column default.
                // LastBuildStatusChange stays NULL until a build status is recorded.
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

                // The stored value is JSON_VALUE of $.schemaVersion cast to int. Json
                // {"schemaVersion":3} gives 3, and a missing key gives NULL. Because the column is
                // persisted, the CAST runs on every write, so a non-numeric text there makes the
                // insert or update of that Json fail.
                b.Property<int?>("SchemaVersion")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("int")
                    .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                // Status is a tinyint, so stored values range from 0 to 255.
                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid?>("SuccessfulIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                // Filtered unique index: a given ingestion can be the FailedIngestionId of at most
                // one app. The filter leaves NULL rows out, so any number of apps can have no
                // failed ingestion; without it, SQL Server would allow only one NULL.
                b.HasIndex("FailedIngestionId")
                    .IsUnique()
                    .HasFilter("[FailedIngestionId] IS NOT NULL");

                // Same rule for LastIngestionId. Two apps pointing to the same ingestion G are
                // rejected, while two apps with NULL are both accepted.
                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                // Same rule for SuccessfulIngestionId. Together with the one-to-one relationships
                // in the second pass, each ingestion is the successful ingestion of at most one
                // app.
                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                // App names are unique per tenant. Two tenants may each own an app named "Sales",
                // but one tenant cannot have two.
                b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                    .IsUnique();

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessApps");
            });

        // Edit history for an app. The key (AppId, EditVersion) is clustered, so an app's edits
        // are stored together in version order.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the corresponding app");

                // EditVersion is not generated here; the writer must supply the next number. If
                // app A already has edits 1 to 5, inserting (A, 5) again breaks the primary key.
                b.Property<int>("EditVersion")
                    .HasColumnType("int");

                b.Property<string>("Data")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("Contains the edit that is done in JSON");

                // Computed from Data in the same way as ProcessApp.SchemaVersion, so non-numeric
                // text at $.schemaVersion makes the write fail.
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

                // Nullable because deleting the principal sets this column to NULL, as the second
                // pass configures; the edit itself is kept.
                b.Property<Guid?>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("AppId", "EditVersion");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"));

                b.HasIndex("UserId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppEdits");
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPermissions");
            });

        // Publish history. Id defaults to newId() in SQL Server, so when Id is left unset, EF
        // omits it and the database supplies it.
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

                // Version is paired with AppId as a foreign key to ProcessAppEdits (AppId,
                // EditVersion). A publication with Version 4 for app A needs an edit row (A, 4).
                b.Property<int>("Version")
                    .HasColumnType("int");

                b.HasKey("Id");

                b.HasIndex("UserId");

                // Serves the (AppId, Version) foreign key to edits and lookups of one app's
                // publications by version.
                b.HasIndex("AppId", "Version");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPublishHistory");
            });

        // Published app type versions. The clustered key (AppTypeKey, Tenant, PublishTime) keeps
        // each app type's versions for a tenant together in publish order.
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

                // PublishTime defaults to the database's UTC time. Because it is part of the key,
                // two publishes of one app type for one tenant that receive the same datetime2
                // value collide.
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

                b.Property<string>("Version")
                    .IsRequired()
                    .HasColumnType("nvarchar(450)");

                b.Property<bool>("VersionIsCurrent")
                    .HasColumnType("bit");

                b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                // Supports finding the rows of an app type and tenant by their VersionIsCurrent
                // flag.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                // A version string can appear once per app type and tenant. Publishing "1.2" twice
                // is rejected, even when the PublishTime values differ.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                    .IsUnique();

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersions");
            });

        // Name and value pairs attached to one published version. The key extends the parent's key
        // with PropertyName, so each property occurs once per version.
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

                b.Property<string>("PropertyName")
                    .HasColumnType("nvarchar(450)")
                    .HasComment("The metadata property name");

                b.Property<string>("PropertyValue")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("The metadata property value");

                b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

                // Matches the three columns of the foreign key to ProcessAppVersions, which are
                // used to fetch all properties of one version.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersionMetadata");
            });

        // Per-user field restrictions: one row per app, field and user. The AppId and UserId
        // indexes serve lookups from either side.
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "RestrictedFields");
            });

        // Roles belong to a tenant through TenantId, which this entity indexes for listing a
        // tenant's roles.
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Roles");
            });

        // One rule model per app and user. The key (AppId, UserId) rejects a second row for the
        // same pair, and Model is stored in the Json column.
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "SetOfRules");
            });

        // The Stage shape after Up, without DatasinkId and EltTransformPending. DatasetId stays.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                // When no secret is supplied, SQL Server creates one. HASHBYTES with SHA2_512 over
                // 40 random bytes yields 64 bytes, CONVERT style 2 writes them as hex without a 0x
                // prefix at two characters per byte, and the nvarchar(64) target keeps 64 of those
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

                // StageType is part of the unique index below, so its value decides which slot of
                // the app the stage fills.
                b.Property<int>("StageType")
                    .HasColumnType("int");

                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid?>("SuccessfulIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                // Filtered unique indexes, as on ProcessApps: a given ingestion is the
                // LastIngestionId, or below the SuccessfulIngestionId, of at most one stage, and
                // NULL values are not counted.
                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                // At most one stage of each type per app. App A may hold stages of type 1 and type
                // 2, but a second type-1 stage is rejected.
                b.HasIndex("AppId", "StageType")
                    .IsUnique();

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Stages");
            });

        // Tenant rows. Roles, tenant permissions and tenant memberships all reference Id.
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Tenants");
            });

        // Direct tenant grants to a principal. The key (TenantId, UserId) allows one Actions value
        // per pair, and the two named indexes serve lookups from either column.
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantPermissions");
            });

        // Key-value data per principal. The primary key (PrincipalId, Key) is nonclustered. Value
        // is declared only as NVARCHAR(MAX) text; nothing in this model checks that it holds JSON.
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "UserData");
            });

        // Second pass: foreign keys. The join rows use explicit constraint names and no navigation
        // names, so they are reached only through their key columns.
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

        // TenantMembership rows must point to an existing principal and tenant. Both constraints
        // carry explicit names.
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

        // Cascading from both sides: deleting either the app or the assignee principal deletes
        // these grant rows.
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
                // Deleting an app deletes its configured restricted fields, reached from the app
                // through ConfiguredRestrictedFields.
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

                // The foreign key uses the composite (AppId, FieldId) and is NoAction. Deleting a
                // configured field that still has assignments is rejected. Deleting the whole app
                // still clears everything, because both the fields and the assignments cascade
                // from the app on their own.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                    .WithMany("Assignments")
                    .HasForeignKey("AppId", "FieldId")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("App");

                b.Navigation("Assignee");

                b.Navigation("RestrictedField");
            });

        // Deleting an app removes its rule sets. Their assignments then go through the cascade
        // configured below.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                    .WithMany("ConfiguredSetOfRules")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("ProcessApp");
            });

        // Assignment rows are removed when either the assignee principal or the rule set is
        // deleted. Deleting an app therefore cascades to its rule sets and from them to these
        // rows.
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

        // AssigneeId refers to Roles here. Deleting a role or a tenant removes the matching tenant
        // grants.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
            {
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
                // The App link is optional and NoAction. Deleting an app does not touch ingestions
                // through this key; they are removed when the app's stages cascade and the stages
                // cascade to their ingestions.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Ingestions")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.NoAction);

                // Required and cascading: an ingestion cannot exist without its stage, and
                // deleting the stage deletes its ingestions.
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
                // One-to-one links from the app to specific ingestions, all NoAction. An ingestion
                // still named in an app's FailedIngestionId, LastIngestionId or
                // SuccessfulIngestionId cannot be deleted until that column is cleared or changed.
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
                // Edits belong to the app and are deleted with it.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Edits")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // SetNull keeps the edit history when a principal is deleted; only UserId becomes
                // NULL.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                    .WithMany("Edits")
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.SetNull);

                b.Navigation("App");

                b.Navigation("User");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
            {
                // Direct app grants are deleted with either the app or the principal.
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

                // The composite key (AppId, Version) targets ProcessAppEdits (AppId, EditVersion)
                // with NoAction. Deleting edit (A, 4) alone fails while a publication of version 4
                // exists. Deleting app A removes both, since edits and publications each cascade
                // from the app.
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
                // Deleting a version row deletes all of its metadata properties, matched on the
                // full three-column key.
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
                // Per-user restrictions are deleted with the app or with the user.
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
                // Every role must belong to an existing tenant. The constraint name is set
                // explicitly rather than derived.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .IsRequired()
                    .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                b.Navigation("Tenant");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                // Rule models go with either their app or their user.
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
                // Stages are deleted with their app, and that delete in turn reaches the stages'
                // ingestions.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Stages")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // NoAction one-to-one links, backed by the filtered unique indexes on Stages. An
                // ingestion still named by a stage cannot be deleted until the stage stops
                // pointing to it.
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
                // Tenant grants are removed with either the tenant or the principal.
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
                // A principal's user data is deleted with the principal. The constraint carries an
                // explicit name.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                    .WithMany("UserData")
                    .HasForeignKey("PrincipalId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id");

                b.Navigation("Principal");
            });

        // Third pass: collection navigations on the principal side. Each name here must match the
        // WithMany name used in the second pass, as Assignments does for
        // ConfiguredRestrictedField.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
            {
                b.Navigation("Assignments");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
            {
                b.Navigation("Assignments");
            });

        // Edits, Publications and UserData are the WithMany names on Principal used in the second
        // pass. Every other link to Principal uses an unnamed WithMany and so has no collection
        // here.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
            {
                b.Navigation("Edits");

                b.Navigation("Publications");

                b.Navigation("UserData");
            });

        // Every collection listed matches a named WithMany above. ConfiguredProcessAppPermission
        // links to the app through an unnamed WithMany, so it has no collection on ProcessApp.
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

        // Permissions and Roles are the inverses of the TenantPermission and Role links configured
        // in the second pass.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                b.Navigation("Permissions");

                b.Navigation("Roles");
            });
#pragma warning restore 612, 618
    }
}
