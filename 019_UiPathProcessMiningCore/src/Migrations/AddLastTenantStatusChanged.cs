/*
 * Adds a required LastTenantStatusChanged timestamp column to the Tenants table, and removes it
 * again, as one step in the MetadataDbContext migration chain. Up and Down are inverses. Up
 * creates the column with a getutcdate() default. Down drops it along with every value it held.
 * BuildTargetModel rebuilds the whole metadata model as it stands once this step is applied, with
 * every entity's columns, keys, indexes, computed columns and relationships, and EF Core reads it
 * as this migration's target model. The class holds no state; EF Core's migrator finds it through
 * its attributes and calls Up or Down while applying or reverting migrations.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this step to MetadataDbContext, so migration commands for
    /// other contexts ignore it. The Migration attribute gives the id by which EF Core orders this
    /// step among the others and records it in the migrations history table once Up has succeeded.
    /// Changing the id would make a database that has already been migrated treat the step as not
    /// applied.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20240805130733_AddLastTenantStatusChanged")]
    public class AddLastTenantStatusChanged : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so SQL Server needs the default to fill rows that already
            // exist. Every tenant present when Up runs therefore gets the UTC time of the
            // migration, not the time its status really changed. Later inserts that send no value
            // get their insert time the same way. The comment argument is stored with the column
            // as its description in the database.
            migrationBuilder.AddColumn<DateTime>(
                name: "LastTenantStatusChanged",
                table: "Tenants",
                type: "datetime2",
                nullable: false,
                defaultValueSql: "(getutcdate())",
                comment: "Last time the status of the tenant changed");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up by removing the column, and the timestamps it held are lost. Running Up
            // again does not bring them back; it refills every row with the UTC time of that run.
            migrationBuilder.DropColumn(
                name: "LastTenantStatusChanged",
                table: "Tenants");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // ProductVersion records the EF Core version the model was built with. A
            // MaxIdentifierLength of 128 is SQL Server's limit on identifier names, and EF Core
            // shortens longer key, index and constraint names to fit it.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.7")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the way SQL Server fills integer properties marked as generated on
            // add, which here affects the data protection key table below. The Guid keys elsewhere
            // in the model are not affected, since IDENTITY applies only to numeric columns.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Holds the key ring of the ASP.NET Core data protection stack. FriendlyName and Xml
            // are nullable nvarchar(max) columns, and each key row is addressed by its integer
            // key.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property Id is stored in a column named IntId, so raw SQL against
                    // this table must use IntId. Inserts leave the value to the IDENTITY column,
                    // and EF Core reads the new number back after saving.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // Sets up the identity column for this one key. With no seed or increment
                    // given, both are 1, so the first key written is 1 and each later one is one
                    // higher.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // A membership link addressed here by a bare name rather than a namespaced entity
            // type. A row states that one principal holds one role, and the composite key forbids
            // storing the same pair twice.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.HasKey("PrincipalId", "RoleId");

                    // The primary key is nonclustered, so it does not set the physical order of
                    // rows. Because the key begins with PrincipalId, lookups by principal can seek
                    // on it, while the separate RoleId index serves lookups from the other side,
                    // such as listing the members of one role.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same shape as RoleMembership but linking principals to tenants: one row per
            // principal and tenant pair, a nonclustered composite key, and a TenantId index for
            // listing the members of a tenant.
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

                    b.ToTable("TenantMemberships", (string)null);
                });

            // Audit trail rows. The clustered key (Timestamp, Id) stores entries in time order, so
            // reading a time range touches neighbouring pages. Id keeps apart entries that share
            // the same timestamp value.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // When EF sends no value, that is when the property still holds its CLR
                    // default, getutcdate() fills Timestamp. Entries then carry the database
                    // server's UTC clock, not the application's.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // Id is marked as generated on add but has no SQL default, so the database
                    // does not supply it; the value must be set on the EF side before the row is
                    // written.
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

                    // Details and DetailsJSON are both required, so an audit row cannot be saved
                    // with either of them null.
                    b.Property<string>("DetailsJSON")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Extra details/ information about the action in JSON");

                    b.Property<Guid>("Entity")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Object/ who was affected. E.g. app guid.");

                    // EntityType is a plain int with no check constraint, so the schema puts no
                    // limit on the numbers stored in it.
                    b.Property<int>("EntityType")
                        .HasColumnType("int");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.Property<Guid>("User")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Subject/ who performed the action.");

                    b.HasKey("Timestamp", "Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    b.ToTable("Audit", (string)null);
                });

            // One row per background job identifier with the time of its last scan. ScanTimestamp
            // falls back to getutcdate() when the insert sends no value.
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

            // Permission grants per process app and principal. The composite key allows only one
            // row per app and assignee, so changing what a principal may do on an app means
            // updating Actions rather than adding a second row.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("AppId", "AssigneeId");

                    // The clustered key keeps all grants of one app together on disk. The
                    // AssigneeId index serves the reverse lookup, finding every app a principal
                    // holds grants on.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"));

                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // Marks a field of one app as restricted. The key (AppId, FieldId) allows each field
            // id once per app, and FieldId is capped at 255 characters.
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

            // Assigns a restricted field to a principal. The three-part key allows each app, field
            // and assignee combination once, and the separate AppId and AssigneeId indexes serve
            // lookups that start from the app or from the principal.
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

            // Named rule sets per app. The rule definition is the CLR property Model but lives in
            // the column Json. The unique (AppId, Name) index rejects a second set with the same
            // name in the same app: two sets named Finance under app A fail on insert, while a set
            // named Finance under app A and one under app B can coexist.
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

                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    b.ToTable("ConfiguredSetOfRules");
                });

            // Links a configured rule set to a principal. There is one row per pair, and an
            // AssigneeId index finds every rule set assigned to a given principal.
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

            // Tenant-level grants keyed by (TenantId, AssigneeId), laid out like the app grants
            // above. Actions is one int per pair, and the clustered key keeps the grants of one
            // tenant together.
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

            // External connections of a tenant. A connection can carry an extraction service id,
            // an integration service id, or neither, held in two separate nullable columns.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ExtractionServiceConnectionId")
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.Property<Guid?>("IntegrationServiceConnectionId")
                        .HasColumnType("uniqueidentifier");

                    // EF Core treats LastUpdated as database-generated on both insert and update
                    // and reads it back after those saves. The getutcdate() default supplies the
                    // value on insert.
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

                    // Both external ids must be unique, but the IS NOT NULL filters leave rows
                    // without that id out of the index. Without a filter, SQL Server lets only one
                    // row hold NULL in a unique index, so a second connection with no extraction
                    // id would fail to insert.
                    b.HasIndex("ExtractionServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[ExtractionServiceConnectionId] IS NOT NULL");

                    b.HasIndex("IntegrationServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[IntegrationServiceConnectionId] IS NOT NULL");

                    // Indexes the owning tenant so that a tenant's connections can be listed. The
                    // index also serves the cascading delete from Tenants declared further down.
                    b.HasIndex("Tenant");

                    b.ToTable("Connections");
                });

            // Tracks data migrations by a string id. A row inserted without a Status starts as
            // Pending. Created and LastModified both take getutcdate() on insert, but that default
            // applies only on insert, so a later change of Status does not move LastModified
            // unless the update sets it.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DataMigration", b =>
                {
                    b.Property<string>("MigrationId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<DateTime>("Created")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    b.Property<DateTime>("LastModified")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    b.Property<string>("Status")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValue("Pending")
                        .HasComment("Migration status, one of: Pending, Running, Failed, Done, Skipped. Last 2 indicate inactive migration.");

                    b.HasKey("MigrationId");

                    b.ToTable("DataMigrations");
                });

            // Cache entries keyed by a string of up to 900 characters, with a required binary
            // Value. ExpiresAtTime is required, while AbsoluteExpiration and
            // SlidingExpirationInSeconds may be null. The ExpiresAtTime index lets expired entries
            // be found by a range scan instead of reading the whole table.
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

                    b.HasIndex("ExpiresAtTime");

                    b.ToTable("DistributedCache");
                });

            // One ingestion run of a stage, with its status, row count, failure reason and JSON
            // details. StageId links it to its stage and is indexed so that the ingestions of one
            // stage can be listed.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    b.Property<Guid>("Id")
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

                    b.Property<string>("JobId")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.Property<string>("Kpis")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    // The database default of 0 applies only when EF sends no value, that is when
                    // the property still holds its CLR default, which is also 0. A new ingestion
                    // therefore starts at 0 unless code sets another value.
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

                    // The CLR property UsedUserDatamodelJson is stored in the column
                    // UsedDatamodelJson, so raw SQL must use the column name.
                    b.Property<string>("UsedUserDatamodelJson")
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("UsedDatamodelJson");

                    // A persisted computed column: SQL Server extracts
                    // $.MaterializationDetails.IngestionVersion from DetailsJson, stores it, and
                    // recomputes it when DetailsJson changes, so EF never writes it. JSON_QUERY
                    // returns only objects or arrays. A missing path or a scalar there gives NULL,
                    // while {"MaterializationDetails":{"IngestionVersion":{"a":1}}} gives {"a":1}.
                    b.Property<string>("VersionSetJson")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                    b.HasKey("Id");

                    b.HasIndex("StageId");

                    b.ToTable("Ingestions");
                });

            // Users and groups share this table. The Guid key has no default, so the caller
            // supplies it, and other tables refer to principals through it.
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

            // Process apps of a tenant. The app definition is kept as JSON in the Json column, and
            // several read-only columns below are derived from that JSON.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppSettings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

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

                    b.Property<long?>("DatasinkId")
                        .HasColumnType("bigint");

                    b.Property<bool>("DbtChangedSinceLastPublish")
                        .HasColumnType("bit");

                    // Description, Kpi1Name and Kpi2Name are persisted computed columns read with
                    // JSON_VALUE from the summary object in Json. JSON_VALUE returns only scalars,
                    // so a missing path, or an object or array at that path, gives NULL. For
                    // example, {"summary":{"description":"Sales"}} gives a Description of Sales
                    // and NULL for both KPI names.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                    b.Property<bool?>("DevEnvForceFullRebuild")
                        .HasColumnType("bit");

                    b.Property<bool?>("DevEnvIsInitialized")
                        .HasColumnType("bit")
                        .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                    // The database default of false applies only when EF sends no value. Since
                    // false is also the CLR default, a new app has DevMode false unless code sets
                    // it to true.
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

                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                    // Filled with the insert time when EF sends no value. There is no default on
                    // update, so later changes to Status do not move it unless the update writes
                    // it.
                    b.Property<DateTime>("LastAppStatusChange")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // LastBuildStatus starts at 0 when EF sends no value, which matches the CLR
                    // default of an int property.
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

                    // A persisted computed column that converts $.schemaVersion from Json to int.
                    // A value of 3 or "3" gives 3, and a missing path gives NULL. A value that is
                    // not a whole number, such as "v3" or 3.5, makes the CAST fail, and the insert
                    // or update of Json is rejected.
                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                    // Status is a tinyint, so it holds 0 to 255. The byte CLR type means EF cannot
                    // send anything outside that range.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    // The tenant index serves listing the apps of one tenant. UQ_UniqueAppName
                    // makes app names unique within a tenant: a second app called Demo under the
                    // same tenant is rejected, while two different tenants may each have one.
                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // An ordered log of edits per app. The clustered key (AppId, EditVersion) stores an
            // app's edits together in version order. EditVersion has no default, so the writer
            // chooses the number, and a repeated version for the same app breaks the key.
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

                    // Derived from Data with the same CAST as ProcessApp.SchemaVersion, with the
                    // same outcomes: a number gives it, a missing path gives NULL, and text that
                    // is not a whole number makes the write fail.
                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Data,'$.schemaVersion') as int)", true);

                    // The edit's time comes from getutcdate() when EF sends no value.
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

            // The publish history of apps, stored in the ProcessAppPublishHistory table. Id
            // defaults to newId() on the server when EF sends no value, and the (AppId, Version)
            // index backs the foreign key to the edit being published.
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

                    b.HasIndex("AppId", "Version");

                    b.ToTable("ProcessAppPublishHistory");
                });

            // Published versions of an app type, per tenant. The clustered key (AppTypeKey,
            // Tenant, PublishTime) orders the versions of each app type by publish time.
            // UQ_ProcessAppVersion forbids publishing the same Version string twice for one app
            // type and tenant. IX_ProcessAppActiveVersions serves finding the row whose
            // VersionIsCurrent is set.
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

                    // PublishTime is part of the key and comes from GETUTCDATE() when EF sends no
                    // value. Two publishes of one app type for one tenant that get the same
                    // datetime2 value would collide on the key.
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

                    // SampleDataBlobsReady and SampleDataReady both start as false when EF sends
                    // no value.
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

                    // Version is nvarchar(450) rather than nvarchar(max) because it is part of a
                    // unique index, and SQL Server cannot use a max-length column as an index key
                    // column.
                    b.Property<string>("Version")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Name and value properties of one published version. The key is the parent's
            // three-part key plus PropertyName, so each property appears once per version.
            // PublishTime has no default here because it must copy the parent's value for the
            // foreign key to match.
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

                    // IX_ProcessAppVersionPKs covers the three parent key columns, so all
                    // properties of one version can be fetched with one seek.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                    b.ToTable("ProcessAppVersionMetadata");
                });

            // A restricted field for one user in one app. Each app, field and user combination is
            // stored once, and indexes on AppId and UserId serve lookups from either side.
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

            // Each role belongs to one tenant through TenantId, which is indexed for listing a
            // tenant's roles. Name is required and limited to 255 characters, and the schema adds
            // no uniqueness rule for it.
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

            // One rule set per user and app. The key (AppId, UserId) allows a single row per pair,
            // so a second row for the same pair breaks the key.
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

            // The stages of an app. The unique (AppId, StageType) index allows each app at most
            // one stage of each type, so adding a second stage of the same type to an app fails.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // When EF sends no value, SQL Server builds AppSecret itself.
                    // CRYPT_GEN_RANDOM(40) yields 40 random bytes, HASHBYTES with SHA2_512 turns
                    // them into a 64-byte digest, and CONVERT with style 2 writes that digest as
                    // hexadecimal digits, without a 0x prefix, into an nvarchar(64), the same
                    // length as the column.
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

                    b.HasKey("Id");

                    // LastIngestionId and SuccessfulIngestionId are each unique when set, which
                    // makes the links to Ingestion one to one: an ingestion can be the last
                    // ingestion, or the successful ingestion, of only one stage. The IS NOT NULL
                    // filters let any number of stages have no such ingestion yet.
                    b.HasIndex("LastIngestionId")
                        .IsUnique()
                        .HasFilter("[LastIngestionId] IS NOT NULL");

                    // SourceConnectionId and TargetConnectionId are indexed but not unique, so
                    // several stages may use the same connection.
                    b.HasIndex("SourceConnectionId");

                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    b.HasIndex("TargetConnectionId");

                    b.HasIndex("AppId", "StageType")
                        .IsUnique();

                    b.ToTable("Stages");
                });

            // Tenants, with the LastTenantStatusChanged column from Up shown as it stands after
            // this step: datetime2, required, and filled by getutcdate() when EF sends no value.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.Property<string>("CallBackUrl")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Tenant CallBackUrl");

                    b.Property<DateTime>("LastTenantStatusChanged")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Last time the status of the tenant changed");

                    // LicenseConsumptionLastUpdate and LicenseConsumptionStatus are required and
                    // have no default, so each insert writes whatever the entity holds. If code
                    // leaves them unset, EF sends DateTime.MinValue and 0; datetime2 can store
                    // that date, while the older datetime type could not.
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

                    // SwWarehouse is required and limited to 255 characters, so an insert with a
                    // null value fails.
                    b.Property<string>("SwWarehouse")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Snowflake Warehouse");

                    b.HasKey("Id");

                    b.ToTable("Tenants");
                });

            // Per-user grants on a tenant, keyed by (TenantId, UserId), so each user holds one
            // Actions value per tenant, with an index for each side of the pair.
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

            // For each app and file path, the time that file was last built. The clustered (AppId,
            // FullPath) key keeps one app's files together, and the nvarchar(450) type lets
            // FullPath be a key column, which an nvarchar(max) column cannot be.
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

            // A per-principal key and value store. Each principal has at most one Value per Key of
            // up to 255 characters, and the key is nonclustered, so rows are not physically
            // ordered by it.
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

            // From here on the relationships are declared, now that every entity's columns exist.
            // These two fix the foreign key constraint names of the role membership link, and each
            // row must point to an existing principal and an existing role.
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

            // The tenant membership link works the same way: the principal and the tenant must
            // exist before a link row can be inserted.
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

            // Both relationships cascade, so deleting an app or a principal removes its
            // ConfiguredProcessAppPermission rows in the database.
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

            // Configured restricted fields are removed with their app and appear on ProcessApp as
            // its ConfiguredRestrictedFields collection.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("ConfiguredRestrictedFields")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");
                });

            // Assignments depend on both the app and their restricted field, linked through the
            // shared AppId column.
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

                    // The (AppId, FieldId) foreign key uses NoAction, so the database refuses to
                    // delete a ConfiguredRestrictedField while assignments still point to it.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                        .WithMany("Assignments")
                        .HasForeignKey("AppId", "FieldId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Assignee");

                    b.Navigation("RestrictedField");
                });

            // Configured rule sets are deleted together with their app.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                        .WithMany("ConfiguredSetOfRules")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ProcessApp");
                });

            // A rule set assignment disappears when either its principal or its rule set is
            // deleted.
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

            // The assignee of a ConfiguredTenantPermission is a Role, not a Principal as in the
            // app-level grants, so AssigneeId must hold an existing role id. Deleting the role or
            // the tenant removes the grant.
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

            // Connections belong to a tenant through the Tenant column, with no navigation
            // property on either side. Deleting a tenant deletes its connections, but that is
            // refused while a stage still points to one of them, as the NoAction links on Stage
            // below show.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("Tenant")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Ingestions are deleted together with their stage.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                        .WithMany("Ingestions")
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Stage");
                });

            // Edits are deleted with their app. Deleting the principal who made an edit keeps the
            // edit and sets its UserId to NULL, which is why UserId is nullable.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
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

            // Publication rows are deleted with their app. Deleting the publishing principal keeps
            // the history row and clears its UserId, as with edits.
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

                    // The publication's (AppId, Version) must match an edit's (AppId,
                    // EditVersion): a publication of app A at Version 5 needs edit (A, 5) to
                    // exist. Because of NoAction, that edit cannot be deleted while a publication
                    // refers to it.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                        .WithMany("Publications")
                        .HasForeignKey("AppId", "Version")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Edit");

                    b.Navigation("User");
                });

            // Removing a ProcessAppVersion removes all of its metadata properties. The
            // three-column foreign key repeats the parent key in the same order.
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

            // Restricted field rows are removed when either their app or their user is deleted.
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

            // Each role must point to an existing tenant, and the constraint keeps a fixed name.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            // Per-user rule sets are removed when either their app or their user is deleted.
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

            // Stages are deleted with their app. The ingestion and connection links use NoAction,
            // so SQL Server refuses to delete an Ingestion that a stage still names as its last or
            // successful ingestion, or a Connection that a stage uses as source or target, until
            // those ids are cleared.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Stages")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // LastIngestion and SuccessfulIngestion are one-to-one links whose foreign
                    // keys are on Stage, while each Ingestion also points back to its stage
                    // through StageId. The two directions are separate foreign keys.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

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

                    b.Navigation("LastIngestion");

                    b.Navigation("SuccessfulIngestion");
                });

            // Tenant permissions are removed when either the tenant or the user is deleted.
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

            // A principal's user data entries are deleted with the principal, under a fixed
            // constraint name.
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

            // These last blocks declare the collection navigations on the principal side of the
            // relationships set up above, under the same names given in the matching WithMany
            // calls.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Navigation("Assignments");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.Navigation("Assignments");
                });

            // Principal exposes its edits, publications and user data. Its memberships,
            // permissions and rule sets are reachable only from the dependent side.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
                {
                    b.Navigation("Edits");

                    b.Navigation("Publications");

                    b.Navigation("UserData");
                });

            // ProcessApp exposes the nine collections configured above, from
            // ConfiguredRestrictedFieldAssignments to Stages.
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

            // Tenant exposes Permissions and Roles. Its memberships, configured permissions and
            // connections have no navigation on this side.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
