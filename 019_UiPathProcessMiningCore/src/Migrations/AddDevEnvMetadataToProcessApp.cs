/*
 * Adds four columns to the ProcessApps table that hold development environment flags and the app's
 * last build status, and removes them again on rollback. Up adds the columns, with the one
 * non-nullable column backfilled by a default. Down drops the same four columns and discards
 * whatever they held. BuildTargetModel describes the whole entity model as it stands once Up has
 * run: tables, keys, indexes, computed columns and relationships, with each entity named by
 * string. The DbContext and Migration attributes bind this class to MetadataDbContext and give it
 * the identifier under which applying it is recorded and ordered.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20240216082304_AddDevEnvMetadataToProcessApp")]
    public class AddDevEnvMetadataToProcessApp : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // DevEnvForceFullRebuild is nullable, so every existing ProcessApps row receives NULL
            // and no default is needed. It is the only one of the four columns added without a
            // column comment.
            migrationBuilder.AddColumn<bool>(
                name: "DevEnvForceFullRebuild",
                table: "ProcessApps",
                type: "bit",
                nullable: true);

            // Also nullable, so existing apps start with NULL rather than false, and readers have
            // to handle NULL as a separate case. The SQL Server provider stores the comment
            // argument as a column description in the database, and the HasComment call in
            // BuildTargetModel repeats the same text so that model and schema match.
            migrationBuilder.AddColumn<bool>(
                name: "DevEnvIsInitialized",
                table: "ProcessApps",
                type: "bit",
                nullable: true,
                comment: "If DevEnvIsInitialized set to true the Application development environment is initialized");

            // This is the only non-nullable column added here. Adding a NOT NULL column to a table
            // that already holds rows needs a default, so defaultValue 0 fills every existing app
            // with 0 and also covers later inserts that leave the column out. Without the default,
            // the ALTER on a populated table would fail.
            migrationBuilder.AddColumn<int>(
                name: "LastBuildStatus",
                table: "ProcessApps",
                type: "int",
                nullable: false,
                defaultValue: 0,
                comment: "Last build status of the app");

            // Existing apps get NULL here, which the column comment reads as never built, even
            // though the previous step has just set their LastBuildStatus to 0.
            migrationBuilder.AddColumn<DateTime>(
                name: "LastBuildStatusChange",
                table: "ProcessApps",
                type: "datetime2",
                nullable: true,
                comment: "Last time the build status was changed, null if never built");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes Up column by column. Dropping is destructive: any flags and build status
            // written after Up ran are lost, and running Up again brings back only NULLs and the 0
            // default.
            migrationBuilder.DropColumn(
                name: "DevEnvForceFullRebuild",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "DevEnvIsInitialized",
                table: "ProcessApps");

            // LastBuildStatus carries a default constraint from Up. The SQL Server provider drops
            // that constraint before it drops the column, because SQL Server will not drop a
            // column that a default still references.
            migrationBuilder.DropColumn(
                name: "LastBuildStatus",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "LastBuildStatusChange",
                table: "ProcessApps");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the default strategy for integer keys that are generated
            // on add. The DataProtectionKey Id below relies on it.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Table that holds data protection keys as XML with an optional friendly name, keyed
            // by an integer the database assigns.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property is Id but the column is IntId, so raw SQL against this
                    // table has to use IntId.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // Marks Id as an IDENTITY column. The database numbers new rows 1, 2, 3 and so
                    // on, and EF reads the value back after the insert instead of sending one.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // A membership table named by plain string, with no namespace. Each row pairs one
            // principal with one role, and the composite key forbids the same pair appearing
            // twice.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.HasKey("PrincipalId", "RoleId");

                    // The composite key is made non-clustered, so the table gets no clustered
                    // index from its key. PrincipalId leads the key, so lookups by principal can
                    // use it, while lookups by role rely on the separate RoleId index that
                    // follows.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same shape as RoleMembership but it pairs principals with tenants. Its key is also
            // non-clustered, and the TenantId index serves lookups from the tenant side, because
            // PrincipalId leads the key.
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

            // Audit rows are keyed by (Timestamp, Id) rather than by Id alone. Two entries written
            // in the same instant stay distinct through their Id.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // When an insert does not supply Timestamp, the database fills it with
                    // getutcdate(), so stored audit times are the server's UTC clock.
                    // ValueGeneratedOnAdd lets EF leave the value out and read it back.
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

                    // Details and DetailsJSON are both required, so an entry with nothing extra to
                    // record must still supply a non-null value for each of them.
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

                    // EntityType is a plain int with no comment or constraint in this model.
                    b.Property<int>("EntityType")
                        .HasColumnType("int");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.Property<Guid>("User")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Subject/ who performed the action.");

                    b.HasKey("Timestamp", "Id");

                    // Clustering on (Timestamp, Id) stores audit rows in time order. Because
                    // Timestamp defaults to the current UTC time, new rows normally land at the
                    // end of the index, and a query over a time range reads one contiguous
                    // stretch.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    b.ToTable("Audit", (string)null);
                });

            // No HasKey call appears for this entity. Each row holds an identifier and a scan
            // time, and the scan time defaults to the current UTC time when the insert leaves it
            // out.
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

            // The key (AppId, AssigneeId) allows one Actions value per app and assignee. Granting
            // again to an existing pair has to update that row, because a second insert violates
            // the key. Actions is stored as a plain int.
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

                    // Explicitly named indexes on each key column. AppId already leads the
                    // clustered key; the AssigneeId index is what lets a query find every app one
                    // assignee is configured for without a scan.
                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // A restricted field is identified by its app and its field name. FieldId is capped at
            // 255 characters, so the key takes at most 16 + 510 = 526 bytes, which fits under SQL
            // Server's 900-byte clustered index key limit.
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

            // An assignment ties one restricted field of an app to one assignee. Its key (AppId,
            // FieldId, AssigneeId) starts with the restricted field's own key, and the foreign key
            // to ConfiguredRestrictedField set up further down uses that same pair.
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

            // A named rule set belonging to one app. Its Model property is stored in a column
            // called Json, as the HasColumnName below shows.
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

                    // Rule set names are unique within an app. A second set with the same Name
                    // under one AppId fails on insert, while the same name under different apps is
                    // allowed.
                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    b.ToTable("ConfiguredSetOfRules");
                });

            // Links a configured rule set to an assignee. The AssigneeId index covers lookups from
            // the assignee side, since SetOfRulesId leads the key.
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

            // Same shape as ConfiguredProcessAppPermission but per tenant. Its AssigneeId is tied
            // to Role in the relationship block further down, not to Principal.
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

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex("TenantId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // Cache entries are found by a string Id and hold their payload as raw bytes. Every
            // entry has an ExpiresAtTime. AbsoluteExpiration and SlidingExpirationInSeconds are
            // nullable, so either can be absent for a given entry.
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

                    // Indexing ExpiresAtTime lets a sweep for entries that expire before a given
                    // time read a range of the index instead of scanning the whole table.
                    b.HasIndex("ExpiresAtTime");

                    b.ToTable("DistributedCache");
                });

            // An ingestion belongs to a stage and, through AppId, to an app. Status and the JSON
            // detail columns are written by code, and two columns are computed from them in the
            // database.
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

                    // Persisted computed column (the true argument): SQL Server stores
                    // IIF([Status] = 2, 1, 0) cast to bit and recomputes it whenever Status
                    // changes, so Status 2 yields 1 and Status 3 yields 0.
                    // ValueGeneratedOnAddOrUpdate means EF never writes it and reads it back after
                    // every save, so setting IsSuccessful in code does not change the stored
                    // value.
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

                    // Persisted computed column filled by JSON_QUERY from DetailsJson. JSON_QUERY
                    // returns only an object or an array, so in its default lax mode a missing
                    // path, or a path holding a number or string, gives NULL. For DetailsJson
                    // {"MaterializationDetails":{"IngestionVersion":{"a":1}}} the column holds
                    // {"a":1}.
                    b.Property<string>("VersionSetJson")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                    b.HasKey("Id");

                    // Supports the cascading foreign key from Stage, so that deleting a stage can
                    // find its ingestions without a table scan.
                    b.HasIndex("StageId");

                    // Rows in this index are sorted by AppId, then IsSuccessful, then LastUpdated.
                    // A query for an app's newest successful ingestion can seek AppId with
                    // IsSuccessful = 1 and take the last LastUpdated entry. IsSuccessful can sit
                    // in an index because it is a persisted computed column.
                    b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                    // INCLUDE copies FailureReason, DetailsJson and Kpis into the leaf rows of
                    // that index, so such queries return them without a lookup into the table.
                    // These nvarchar(max) columns can only be included, never used as key columns.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), new[] { "FailureReason", "DetailsJson", "Kpis" });

                    b.ToTable("Ingestions");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
                {
                    // A principal is a GUID plus an int Type, and every membership, permission and
                    // user data row below points at one.
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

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

                    // When an insert does not supply AppSecret, SQL Server draws 40 random bytes
                    // and hashes them with SHA2_512 into 64 bytes. It then converts those bytes to
                    // hexadecimal with style 2, which leaves out the 0x prefix. That gives 128 hex
                    // characters, of which the conversion to nvarchar(64) keeps the first 64. EF
                    // reads the value back because it is generated on add.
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

                    // Required, but it has a database default, so inserts that leave it unset
                    // still succeed. EF omits the property on insert when it holds the CLR default
                    // and reads back what the database stored.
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

                    // Persisted computed column read from the app's Json column. JSON_VALUE
                    // returns the scalar at $.summary.description, or NULL when the path is
                    // missing or holds an object or array. For Json
                    // {"summary":{"description":"Orders"}} the column holds Orders. Changing Json
                    // updates it, and values set on Description in code are ignored.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                    // Matches the column added by Up: a nullable bit with no default, so it is
                    // NULL until code sets it.
                    b.Property<bool?>("DevEnvForceFullRebuild")
                        .HasColumnType("bit");

                    b.Property<bool?>("DevEnvIsInitialized")
                        .HasColumnType("bit")
                        .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                    // DevMode defaults to false in the database, so apps inserted without it are
                    // stored with false rather than failing the NOT NULL check.
                    b.Property<bool>("DevMode")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false)
                        .HasColumnType("bit")
                        .HasComment("If DevMode set to true the Application used as development environment");

                    b.Property<bool>("EltTransformPending")
                        .HasColumnType("bit");

                    b.Property<Guid?>("FailedIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Json")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Same pattern as Description, reading $.summary.kpi1name. JSON path keys are
                    // case-sensitive, so a document that spells the key kpi1Name gives NULL here.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                    // Same as Kpi1Name but for $.summary.kpi2name, with the same NULL result when
                    // the key is absent or spelled differently.
                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                    // The getutcdate() default applies only on insert. Later status changes do not
                    // touch this column unless code sets it.
                    b.Property<DateTime>("LastAppStatusChange")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // Mirrors the default of 0 that Up gave this column. With ValueGeneratedOnAdd,
                    // EF leaves it out of inserts when it holds the CLR default and reads back the
                    // stored value.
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

                    b.Property<string>("SasUri")
                        .HasColumnType("nvarchar(max)")
                        .HasComment("App Container SAS Url (encrypted)");

                    // Casts $.schemaVersion from Json to int. Because the column is persisted, the
                    // cast runs on every write of Json: a missing path gives NULL, a value of 3
                    // gives 3, and a non-numeric value makes the CAST raise a conversion error, so
                    // that insert or update fails.
                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                    // Status is a byte mapped to tinyint, so stored values range from 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid?>("SuccessfulIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    // Filtered unique index: only rows whose FailedIngestionId is not NULL are
                    // indexed. Any number of apps can have no failed ingestion, while a given
                    // ingestion can be the failed one of at most one app. Without the filter, a
                    // unique index in SQL Server would allow only one NULL in the column.
                    b.HasIndex("FailedIngestionId")
                        .IsUnique()
                        .HasFilter("[FailedIngestionId] IS NOT NULL");

                    // Same filtered uniqueness for LastIngestionId: an ingestion can be the last
                    // one of at most one app, and apps without one are not constrained.
                    b.HasIndex("LastIngestionId")
                        .IsUnique()
                        .HasFilter("[LastIngestionId] IS NOT NULL");

                    // Same filtered uniqueness for SuccessfulIngestionId.
                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    b.HasIndex("Tenant")
                        .HasDatabaseName("IX_ProcessApps_Tenant");

                    // App names are unique per tenant. The same Name under two tenants is allowed,
                    // but a second one in the same tenant violates UQ_UniqueAppName.
                    // IX_ProcessApps_Tenant above indexes the same leading column on its own.
                    b.HasIndex("Tenant", "Name")
                        .IsUnique()
                        .HasDatabaseName("UQ_UniqueAppName");

                    b.ToTable("ProcessApps");
                });

            // Each row is one numbered edit of an app, whose JSON is kept in Data, with the time
            // of the edit and an optional user.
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

                    // Same cast rule as ProcessApp.SchemaVersion, applied to Data: missing gives
                    // NULL, and a non-numeric schemaVersion makes the write fail.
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

                    // UserId is nullable because deleting the principal sets it to NULL, through
                    // the relationship configured further down, rather than deleting the edit.
                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "EditVersion");

                    // The clustered key (AppId, EditVersion) stores each app's edits together in
                    // version order, so reading an app's edit history is a single range read.
                    // Reusing an EditVersion for the same app violates the key.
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

                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ProcessAppPermissions_AppId");

                    b.HasIndex("UserId")
                        .HasDatabaseName("IX_ProcessAppPermissions_UserId");

                    b.ToTable("ProcessAppPermissions");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    // With newId() as its default, the database assigns a random GUID when the
                    // insert leaves Id out, and EF reads it back.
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

                    // Version holds the EditVersion of the edit that was published. Together with
                    // AppId it forms the foreign key to ProcessAppEdit set up further down, and
                    // the (AppId, Version) index below supports that foreign key.
                    b.Property<int>("Version")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("UserId");

                    b.HasIndex("AppId", "Version");

                    // The entity maps to a table whose name differs from the entity name, so raw
                    // SQL has to use ProcessAppPublishHistory.
                    b.ToTable("ProcessAppPublishHistory");
                });

            // Published versions of an app type, per tenant. Each row holds the model, notes,
            // default name and description, and a flag marking the current version.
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

                    // PublishTime is part of the key and defaults to the server's UTC time. Two
                    // publications of the same app type and tenant in the same instant would
                    // therefore collide unless the caller supplies distinct times.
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

                    b.Property<string>("Version")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    // The clustered key (AppTypeKey, Tenant, PublishTime) stores the versions of
                    // one app type and tenant next to each other in publish order, so listing its
                    // version history is a range read.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                    // Serves lookups of the version flagged current for an app type and tenant, by
                    // seeking on all three columns.
                    b.HasIndex("AppTypeKey", "Tenant", "VersionIsCurrent")
                        .HasDatabaseName("IX_ProcessAppActiveVersions");

                    // A version string can be published only once per app type and tenant. Version
                    // is nvarchar(450) rather than max because an nvarchar(max) column cannot be
                    // an index key.
                    b.HasIndex("AppTypeKey", "Tenant", "Version")
                        .IsUnique()
                        .HasDatabaseName("UQ_ProcessAppVersion");

                    b.ToTable("ProcessAppVersions");
                });

            // Name–value metadata for one published version. The first three key columns repeat
            // the version's key, so each row belongs to exactly one version.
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

                    // Adding PropertyName to the key allows one value per property per version.
                    // Writing the same property again must update the row rather than insert a new
                    // one.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

                    // Indexes the three columns that form the foreign key to ProcessAppVersion,
                    // which the cascade delete configured further down uses to find a version's
                    // metadata.
                    b.HasIndex("AppTypeKey", "Tenant", "PublishTime")
                        .HasDatabaseName("IX_ProcessAppVersionPKs");

                    b.ToTable("ProcessAppVersionMetadata");
                });

            // One row per app, field and user, keyed on all three, with separate indexes on AppId
            // and UserId for lookups from either side.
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

            // Roles belong to a tenant through TenantId, and the TenantId index supports the
            // foreign key to Tenants set up further down.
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

            // The key (AppId, UserId) allows one rule set per app and user, and the Model property
            // is stored in a column named Json.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // Uses the same random-hash default as ProcessApp.AppSecret. Each stage draws
                    // its own value at insert time, so it does not share the app's secret.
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

                    // Same filtered uniqueness as on ProcessApp: each ingestion can be the last
                    // one of at most one stage, and stages with NULL are not constrained.
                    b.HasIndex("LastIngestionId")
                        .IsUnique()
                        .HasFilter("[LastIngestionId] IS NOT NULL");

                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    // Unique (AppId, StageType): an app has at most one stage of each type, and
                    // adding a second stage of the same type to an app fails.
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

                    // SwWarehouse is required, so a tenant cannot be stored without a warehouse
                    // name.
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

                    // Same shape as ProcessAppPermission but per tenant: one Actions value per
                    // tenant and user, with named indexes on both key columns.
                    b.HasKey("TenantId", "UserId");

                    b.HasIndex("TenantId")
                        .HasDatabaseName("IX_TenantPermissions_TenantId");

                    b.HasIndex("UserId")
                        .HasDatabaseName("IX_TenantPermissions_UserId");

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

                    b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("NVARCHAR(MAX)")
                        .HasComment("Any valid JSON");

                    b.HasKey("PrincipalId", "Key");

                    // The key (PrincipalId, Key) allows one value per key for each principal and
                    // is non-clustered. Saving a key that already exists for a principal must
                    // update the row, because a second insert violates the key.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                    b.ToTable("UserData");
                });

            // The entities are now revisited to add relationships, after every entity and its key
            // has been defined above, since a foreign key can only point at a key that already
            // exists. A second Entity call on the same name extends the earlier configuration
            // rather than replacing it.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    // No OnDelete is set for these membership relationships, unlike the cascading
                    // ones further down. The constraint names are given explicitly, so the
                    // database names do not depend on naming conventions.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    // Deleting an app or a principal cascades to the configured app permissions
                    // that reference it.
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

                    // NoAction here leaves one cascade path from ProcessApp to these assignments,
                    // the direct one through AppId, because SQL Server rejects a table reachable
                    // by more than one cascade path. Every assignment must match an existing
                    // (AppId, FieldId) restricted field, and deleting that field on its own fails
                    // while assignments still reference it.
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

                    // Deleting a configured rule set cascades to its assignments. Deleting an app
                    // reaches them through the rule set, because ConfiguredSetOfRules cascades
                    // from ProcessApp.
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
                    // AssigneeId points at Role rather than Principal, so tenant-level configured
                    // permissions are granted to roles, and deleting a role cascades to its
                    // permissions.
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
                    // AppId is not marked required here, and delete is NoAction. Deleting an app
                    // still removes its ingestions through the other path: ProcessApp cascades to
                    // Stage, and Stage cascades to Ingestion. This keeps a single cascade path to
                    // Ingestions.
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
                    // These three references from app to ingestion use NoAction because ingestions
                    // already depend on apps, and a cascade back would form a cycle. Deleting an
                    // ingestion that an app still holds as failed, last or successful fails until
                    // that reference is cleared. WithOne, together with the filtered unique
                    // indexes above, limits each ingestion to one app per role.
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

                    // SetNull keeps an edit when its principal is deleted and clears UserId
                    // instead, which is why UserId is nullable.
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

                    // A publication must point at an existing edit whose EditVersion equals its
                    // Version. NoAction is needed because ProcessApp already cascades to both
                    // edits and publications; deleting an edit that has publications fails unless
                    // those publications are removed first.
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
                    // Deleting a published version cascades to all its metadata rows through the
                    // three-column foreign key.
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
                    // Every role needs an existing tenant, and no delete behavior is configured
                    // for this link.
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
                    // Deleting an app cascades to its stages and from there to their ingestions,
                    // which is the cascade path the NoAction link from Ingestion to ProcessApp
                    // leaves open.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Stages")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // As on ProcessApp, these references from stage to ingestion are NoAction, so
                    // an ingestion referenced as a stage's last or successful one cannot be
                    // deleted while the reference remains.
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
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Permissions")
                        .HasForeignKey("TenantId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Deleting either the tenant or the user cascades to the tenant permission
                    // rows that reference it.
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
                    // Deleting a principal cascades to all its user data entries.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                        .WithMany("UserData")
                        .HasForeignKey("PrincipalId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id");

                    b.Navigation("Principal");
                });

            // The remaining blocks only name collection navigations on the principal side of
            // relationships already configured above. They add no columns, keys or constraints.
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
}
