/*
 * Adds a nullable UsedDatamodelJson text column to the Ingestions table when the migration is
 * applied, and drops it again when the migration is rolled back. Up and Down are the only members
 * that change the database. BuildTargetModel records the full MetadataDbContext model as it stands
 * after this step, and EF Core's migration tooling compares against it when later model changes
 * are scaffolded. The snapshot first declares each entity's columns, keys and indexes, then wires
 * the relationships between them, then adds the inverse collection navigations, so every type a
 * relationship names is declared before it is used.
 */
using System;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <summary>
    /// The context type binds this migration to MetadataDbContext. EF Core sorts the identifier
    /// string in the next attribute to decide the order in which migrations are applied, and writes
    /// that string to the migrations history table. The class name plays no part in either.
    /// Renaming the class is therefore harmless, but editing the identifier makes existing
    /// databases see this step as not yet applied, and re-running AddColumn would then fail because
    /// the column already exists.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20231213133930_AddDatamodelToIngestion")]
    public class AddDataModelToIngestion : Migration
    {
        /// <summary>
        /// Adds the column as nullable with no default, so every existing Ingestions row gets NULL
        /// and no backfill is needed. Code that reads UsedDatamodelJson has to handle NULL for
        /// ingestions recorded before this step. The nvarchar(max) type puts no length limit on the
        /// stored text.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "UsedDatamodelJson",
                table: "Ingestions",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <summary>
        /// Reverses Up by dropping the column, which discards whatever has been stored in it.
        /// Rolling back and then forward again brings the column back as NULL for every row.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "UsedDatamodelJson",
                table: "Ingestions");
        }

        /// <summary>
        /// Describes the whole model after this migration, not just the change. EF Core turns it
        /// into the migration's target model and never runs it as SQL, so editing it alters no
        /// table. It has to stay in step with Up, which is why the Ingestion entity below already
        /// lists UsedDatamodelJson.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The maximum identifier length of 128 matches SQL Server's limit on object names. EF
            // Core uses it to shorten generated key, index and constraint names that would
            // otherwise be longer.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.0")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the model-wide value generation strategy for integer properties. The
            // per-property calls below record that DataProtectionKey.Id and ProcessAppEdit.Version
            // use that strategy.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // The int key property Id is stored in a column named IntId. Hand-written SQL against
            // DataProtectionKeys must use IntId, while LINQ queries keep using Id.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // The database fills Id through IDENTITY on insert, so EF Core leaves it out
                    // of the INSERT when it still holds the CLR default and reads the generated
                    // number back afterwards.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // Joins principals to roles. The entity is named by a plain string rather than a CLR
            // type, so its columns and key exist only in the model. Its foreign keys are attached
            // in the relationship pass further down.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // The composite key allows each principal–role pair only once; adding the same
                    // PrincipalId and RoleId a second time violates it. The next line makes the
                    // key nonclustered, so SQL Server does not order the table's rows by it.
                    b.HasKey("PrincipalId", "RoleId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // The key leads with PrincipalId and so already serves lookups by principal.
                    // This separate RoleId index covers the other direction, such as listing every
                    // member of one role.
                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Joins principals to tenants with the same shape as RoleMembership: a nonclustered
            // composite key, plus a separate index on TenantId because it is the second key
            // column.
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

            // Audit rows are keyed on (Timestamp, Id) and the key is clustered, so the table is
            // stored in time order first. Id only separates rows that share a timestamp. Timestamp
            // defaults to getutcdate() at insert, so it holds UTC server time unless the caller
            // supplies a value.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // Unlike Timestamp, Id has no database default, so its value on insert comes
                    // from the application side.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // Action and Category are required and limited to 255 characters by their
                    // column types. A longer value makes SQL Server reject the save instead of
                    // cutting the value short.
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

                    // Details and DetailsJSON are both required with no default, so every audit
                    // insert has to supply both, even when there is little to record.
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

                    // EntityType is a plain int with no constraint, so the database accepts any
                    // integer value here.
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

            // BackgroundJob has two columns and this block configures no key for it. ScanTimestamp
            // is filled with the UTC time at insert when the caller does not provide it.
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

            // Stores one Actions integer per (AppId, AssigneeId) pair. The composite key is
            // clustered, so rows are kept grouped by app and an assignee holds at most one Actions
            // value per app.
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

                    // Both indexes have explicit names. The AssigneeId index serves lookups by
                    // assignee across all apps, which the AppId-led key cannot do.
                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // FieldId, at most 255 characters, forms the key together with AppId. A field id can
            // therefore appear once per app, and the same FieldId under another AppId is a
            // separate row.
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

            // Ties one assignee to one configured restricted field of an app. The three-part key
            // allows many fields per assignee and many assignees per field, but never the same
            // triple twice.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // Description is capped at 1024 characters and Name at 128 by their column
                    // types, so longer input fails when saved.
                    b.Property<string>("Description")
                        .IsRequired()
                        .HasMaxLength(1024)
                        .HasColumnType("nvarchar(1024)");

                    // The property is called Model but its column is Json, so hand-written SQL
                    // must use Json.
                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("Json");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.HasKey("Id");

                    // Names are unique within an app only. Two apps may each have a rule set with
                    // the same name, but a second rule set with that name inside one app is
                    // rejected.
                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    b.ToTable("ConfiguredSetOfRules");
                });

            // Links a configured rule set to an assignee. The key (SetOfRulesId, AssigneeId)
            // prevents the same assignee from being added to one rule set twice, and the
            // AssigneeId index supports listing every rule set given to one assignee.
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

            // Follows the same pattern as the app-level permission table but is scoped to a
            // tenant. The relationship pass below points AssigneeId at Role, not at Principal, so
            // the assignees here are roles.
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

            // Rows are keyed by a string Id of up to 900 characters and carry required binary
            // Value data.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(900)
                        .HasColumnType("nvarchar(900)");

                    // AbsoluteExpiration and SlidingExpirationInSeconds are optional, while
                    // ExpiresAtTime is required. Every row therefore carries an expiry time even
                    // when neither optional setting is stored.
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

                    // Indexing ExpiresAtTime lets queries that pick rows by expiry, such as all
                    // entries past a given instant, seek on the index instead of scanning the
                    // table.
                    b.HasIndex("ExpiresAtTime");

                    b.ToTable("DistributedCache");
                });

            // No value generation is configured for Ingestion.Id, so the application supplies it
            // on insert.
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

                    // FailureReason is limited to 1023 characters. A longer message makes the save
                    // fail, so writers have to keep it within that length.
                    b.Property<string>("FailureReason")
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // IsSuccessful is a stored computed column; the true argument persists it. SQL
                    // Server recalculates it whenever Status changes, and EF Core never writes it.
                    // A Status of 2 gives 1, and any other value, for example 0 or 3, gives 0. It
                    // is the middle key column of the index further down.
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

                    // Every ingestion has a required StageId. The index below backs both the
                    // foreign key and the cascade from Stage that deletes ingestions by this
                    // column.
                    b.Property<Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    // UsedDatamodelJson is the column added by Up, declared here as nullable
                    // nvarchar(max) to match it.
                    b.Property<string>("UsedDatamodelJson")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime?>("UsedDbtTimestamp")
                        .HasColumnType("datetime2");

                    // A stored computed column taken from DetailsJson with JSON_QUERY, which
                    // returns the object or array found at
                    // $.MaterializationDetails.IngestionVersion. It yields NULL when that path is
                    // missing or holds a scalar, and when DetailsJson itself is NULL. Any write to
                    // DetailsJson refreshes it automatically.
                    b.Property<string>("VersionSetJson")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                    b.HasKey("Id");

                    b.HasIndex("StageId");

                    // Orders each app's ingestions by success flag and then by LastUpdated. A
                    // query for an app's latest successful ingestion therefore becomes a seek on
                    // (AppId, 1) that reads from the end of the range.
                    b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                    // The INCLUDE list stores FailureReason, DetailsJson and Kpis in the leaf of
                    // that index, so queries going through it read those columns without returning
                    // to the table.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), "FailureReason", "DetailsJson", "Kpis");

                    b.ToTable("Ingestions");
                });

            // Principal holds only an id and an int Type. Many tables below take their assignee,
            // user or owner ids from this key.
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

            // ProcessApp keeps its main definition in the required Json column, and several
            // columns below are computed from it instead of being written.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    // The default is generated by the database. CRYPT_GEN_RANDOM returns 40 random
                    // bytes, SHA2_512 hashes them into 64 bytes, and CONVERT style 2 renders those
                    // as 128 hex characters with no 0x prefix. The nvarchar(64) target keeps the
                    // first 64 characters. Because the value is generated on add, EF Core leaves
                    // it out of the INSERT when the property is unset and reads the result back.
                    b.Property<string>("AppSecret")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)")
                        .HasMaxLength(64)
                        .HasColumnType("nvarchar(64)");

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

                    b.Property<long?>("DatasinkId")
                        .HasColumnType("bigint");

                    b.Property<bool>("DbtChangedSinceLastPublish")
                        .HasColumnType("bit");

                    // Description, Kpi1Name and Kpi2Name are stored computed columns read from
                    // $.summary in Json with JSON_VALUE, which returns NULL when a path is absent.
                    // For example, Json with no summary object leaves all three NULL. They change
                    // only when Json changes.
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

                    // Json is the source for the computed Description, Kpi1Name, Kpi2Name and
                    // SchemaVersion columns, so replacing it recomputes all of them within the
                    // same statement.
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

                    // LastAppStatusChange is filled with the UTC time at insert when no value is
                    // given.
                    b.Property<DateTime>("LastAppStatusChange")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // LastIngestionId, together with FailedIngestionId and SuccessfulIngestionId,
                    // is an optional pointer from an app to a single ingestion. All three are
                    // wired as one-to-one relationships in the relationship pass.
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

                    // Casts JSON_VALUE of $.schemaVersion to int. A value of 3 or "3" becomes 3, a
                    // missing path becomes NULL, and text that is not a whole number makes the
                    // CAST fail. Because the column is stored, that failure surfaces on the insert
                    // or update that writes such Json.
                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                    // Status is a byte stored as tinyint, so it holds 0 to 255, unlike the int
                    // Status on Ingestion.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid?>("SuccessfulIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    // These three unique indexes are filtered to non-null values. Any number of
                    // apps may have no failed, last or successful ingestion. Within one column,
                    // however, an ingestion id can be referenced by only one app; for example, two
                    // apps whose LastIngestionId points at the same ingestion violate the index.
                    b.HasIndex("FailedIngestionId")
                        .IsUnique()
                        .HasFilter("[FailedIngestionId] IS NOT NULL");

                    b.HasIndex("LastIngestionId")
                        .IsUnique()
                        .HasFilter("[LastIngestionId] IS NOT NULL");

                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    // IX_ProcessApps_Tenant supports listing a tenant's apps. UQ_UniqueAppName
                    // makes Name unique within a tenant, so two tenants may each have an app with
                    // the same name.
                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // Edits are keyed on (AppId, EditVersion) with a clustered key. An app's edits are
            // stored together in EditVersion order, and one app cannot have two edits with the
            // same EditVersion.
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

                    // Applies the same cast as ProcessApp.SchemaVersion, but to the Data column,
                    // with the same NULL and failure cases.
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

                    // Version is an IDENTITY column outside the key, so the database numbers it
                    // across all apps. EditVersion, which is in the key, has no generation and is
                    // supplied by the application for each app.
                    b.Property<int>("Version")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"));

                    b.HasKey("AppId", "EditVersion");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"));

                    // UserId is indexed because the relationship below sets it to NULL when a
                    // principal is deleted, and the database has to locate those rows to do so.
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

                    // Allows one Actions value per (AppId, UserId) pair. Unlike the configured
                    // permission tables, this key is not marked clustered in the model.
                    b.HasKey("AppId", "UserId");

                    b.HasIndex(new[] { "AppId" }, "IX_ProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "UserId" }, "IX_ProcessAppPermissions_UserId");

                    b.ToTable("ProcessAppPermissions");
                });

            // Mapped to the ProcessAppPublishHistory table. The key (AppId, Version) is also the
            // foreign key to the edit with the same AppId and EditVersion, set up below. A
            // publication can therefore record only a Version that already exists as an edit of
            // that app.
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

            // App type versions are keyed by (AppTypeKey, Tenant, PublishTime), and the key is
            // clustered, so each app type's versions are stored together in publish order. Tenant
            // and PublishTime receive database defaults when they are not supplied.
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

                    // SampleDataReady is filled as false by the database when it is not set on
                    // insert.
                    b.Property<bool>("SampleDataReady")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<string>("SampleFileNames")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Comma-separated list of files that this app expects during ingestion");

                    // The nvarchar(450) type keeps the unique index key within SQL Server's size
                    // limit. AppTypeKey takes 510 bytes (255 characters), Tenant 16 bytes and
                    // Version 900 bytes, for 1426 bytes in total, under the 1700-byte limit for
                    // nonclustered keys.
                    b.Property<string>("Version")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    // VersionIsCurrent is a plain bit, not a computed value. The database does not
                    // stop two versions of one app type and tenant from both being marked current;
                    // IX_ProcessAppActiveVersions only speeds up finding them.
                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    // UQ_ProcessAppVersion rejects a second row with the same version string for
                    // an app type within one tenant, even when its PublishTime differs.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Metadata properties are attached to a version by its full three-part key plus
            // PropertyName, so a version holds each property name only once.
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

                    // PublishTime has no default here, unlike on ProcessAppVersion. It has to
                    // equal the parent version's PublishTime for the foreign key below to match.
                    b.Property<DateTime>("PublishTime")
                        .HasColumnType("datetime2");

                    b.Property<string>("PropertyName")
                        .HasColumnType("nvarchar(450)")
                        .HasComment("The metadata property name");

                    b.Property<string>("PropertyValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("The metadata property value");

                    // The four-part key is clustered, so all properties of one version are stored
                    // next to each other. IX_ProcessAppVersionPKs covers the three columns used by
                    // the foreign key.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                    b.ToTable("ProcessAppVersionMetadata");
                });

            // Records a field id per app and user. The three-part key allows many users per field
            // and many fields per user, but no duplicate triple.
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

                    b.ToTable("Roles");
                });

            // Holds at most one rule model per (AppId, UserId) pair. The model is stored in the
            // Json column, although the property is named Model.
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

            // A stage belongs to an app. The unique (AppId, StageType) index allows one stage of
            // each type per app; for example, adding a second stage with an existing StageType to
            // the same app is rejected.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // Uses the same generated default as ProcessApp.AppSecret, so each stage gets
                    // its own value at insert, independent of its app's value.
                    b.Property<string>("AppSecret")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)")
                        .HasMaxLength(64)
                        .HasColumnType("nvarchar(64)");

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

                    // Unlike on ProcessApp, EltTransformPending is nullable here, so readers have
                    // to handle NULL as a third state.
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

                    // Filtered unique indexes, as on ProcessApp. Any number of NULLs are allowed,
                    // but an ingestion can be the last or the successful ingestion of only one
                    // stage.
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

            // Tenants are keyed by Id. Name and SwWarehouse are both required and capped at 255
            // characters.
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

            // Stores one Actions integer per (TenantId, UserId) pair, with two named indexes that
            // serve lookups from either side.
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

            // Each principal holds at most one value per Key, because (PrincipalId, Key) is the
            // key. That key is nonclustered.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the Principal owning the value");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Key used to retrieve the value");

                    // Value is required, so an entry can be removed but not stored as NULL.
                    b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("NVARCHAR(MAX)")
                        .HasComment("Any valid JSON");

                    b.HasKey("PrincipalId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                    b.ToTable("UserData");
                });

            // The relationship pass starts here. Each entity is reopened to add its foreign keys
            // now that every target type has been declared above.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    // Both required foreign keys have explicit constraint names and record no
                    // delete behaviour. Unlike most links below, removing a principal or a role is
                    // not configured to cascade to its memberships.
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

            // Both foreign keys cascade, so deleting the app or the principal removes the matching
            // permission rows. The App and Assignee navigations exist only on this side, because
            // WithMany is given no collection name.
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

            // Deleting an app cascades to its configured restricted fields, which ProcessApp
            // exposes as its ConfiguredRestrictedFields collection.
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

                    // Links on (AppId, FieldId) with NoAction. The app already cascades to both
                    // this table and ConfiguredRestrictedFields, and a second cascade through the
                    // field would give SQL Server two cascade paths, which it refuses. As a
                    // result, deleting a configured restricted field that still has assignments
                    // fails until those assignments are removed.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                        .WithMany("Assignments")
                        .HasForeignKey("AppId", "FieldId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Assignee");

                    b.Navigation("RestrictedField");
                });

            // Deleting an app cascades to its configured rule sets, and through the next block to
            // their assignments.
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

                    // Assignments are removed together with their rule set. Combined with the
                    // cascade from the app above, deleting an app removes its rule sets and then
                    // their assignments.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", "SetOfRules")
                        .WithMany("Assignments")
                        .HasForeignKey("SetOfRulesId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Assignee");

                    b.Navigation("SetOfRules");
                });

            // Assignee targets Role here, so deleting a role removes its tenant permission rows.
            // Deleting the tenant removes them as well.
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

            // The link to the app is NoAction and optional, while the link to the stage is
            // required and cascades. The cascade that removes ingestions therefore runs from
            // Stage, which keeps a single cascade path from an app down to its ingestions.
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

            // The app points at three single ingestions through WithOne, with no navigation back
            // from Ingestion. All three links are NoAction, so an ingestion still referenced as an
            // app's failed, last or successful ingestion cannot be deleted until that reference is
            // changed or cleared.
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

            // Edits are deleted with their app. The author link uses SetNull, so deleting a
            // principal keeps the edits and clears their UserId; this is why that column is
            // nullable.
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

            // Permissions are removed with either their app or their principal, and both links are
            // required.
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

                    // This one-to-one link reuses the key columns (AppId, Version) as the foreign
                    // key to the edit's (AppId, EditVersion). It is NoAction because the app
                    // already cascades to both edits and publications. Deleting an edit that has
                    // been published therefore fails until the publication row is gone.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                        .WithOne("Publication")
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // As with edits, a publication keeps its row and loses its UserId when the
                    // publishing principal is deleted.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany("Publications")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("App");

                    b.Navigation("Edit");

                    b.Navigation("User");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
                {
                    // Uses the parent version's full three-part key as the foreign key and
                    // cascades, so deleting a version removes all of its metadata properties.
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

            // No delete behaviour is recorded for the role–tenant link, unlike TenantPermission
            // below, which cascades from the tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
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

            // Stages are deleted with their app. Their last and successful ingestion links are
            // NoAction, so, as with apps, an ingestion still referenced by a stage cannot be
            // deleted.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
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

            // Tenant permissions are removed with their tenant or with their principal.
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

            // User data rows are removed with their principal through a cascading constraint that
            // has an explicit name.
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

            // The last pass declares the collection navigations on the principal side of the
            // relationships above. These navigations map no columns.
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

            // Each of the ten collections listed here matches a name given in a WithMany call
            // above, which pairs it with that relationship.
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

            // Publication is a single reference rather than a collection, because the
            // edit–publication link is one-to-one.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Navigation("Publication");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Navigation("MetadataProperties");
                });

            // Stage.Ingestions pairs with the required, cascading StageId link on Ingestion.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Navigation("Ingestions");
                });

            // Permissions and Roles pair with the TenantPermission and Role links above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
