/*
 * Adds a SchemaVersion column to the ProcessApps and ProcessAppEdits tables, each computed from a
 * JSON document already stored in the row, and records the full metadata model as it stands once
 * that column exists. Up creates both columns as stored (persisted) computed columns, and Down
 * drops them again. Because the value is derived from the JSON, no data is copied or backfilled,
 * and rolling back loses nothing that the JSON does not still hold. BuildTargetModel declares
 * every entity, key, index and relationship of MetadataDbContext in two passes: first the tables
 * and columns, then the foreign keys and navigations. The entity blocks in the second pass only
 * add relationships to entities declared in the first.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <summary>
    /// Adds a persisted column for calculating the schema version
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20230127122451_AddPersistentColumnForSchemaVersion")]
    public class AddPersistentColumnForSchemaVersion : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The value comes from the schemaVersion member at the root of the Json column, read
            // with SQL Server's JSON_VALUE and converted to int. For example, Json
            // {"schemaVersion": 3} or {"schemaVersion": "3"} both give 3. A document without that
            // member gives NULL, which is why the column must be nullable. stored: true makes the
            // column PERSISTED, so SQL Server works out the value on each insert or update rather
            // than on every read. A text value that is not a whole number makes the CAST raise an
            // error when the row is written.
            migrationBuilder.AddColumn<int>(
                name: "SchemaVersion",
                table: "ProcessApps",
                type: "int",
                nullable: true,
                computedColumnSql: "CAST(JSON_VALUE(Json,'$.schemaVersion') as int)",
                stored: true);

            // This is the same expression as for ProcessApps, except that it reads the Data
            // column, because edits keep their JSON there rather than in a column named Json. The
            // two columns must keep the same name and type, because the model below maps both as
            // int? SchemaVersion.
            migrationBuilder.AddColumn<int>(
                name: "SchemaVersion",
                table: "ProcessAppEdits",
                type: "int",
                nullable: true,
                computedColumnSql: "CAST(JSON_VALUE(Data,'$.schemaVersion') as int)",
                stored: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the computed column removes only the derived value. The Json text it was
            // read from stays in the row, so running Up again rebuilds the same values.
            migrationBuilder.DropColumn(
                name: "SchemaVersion",
                table: "ProcessApps");

            // The two drops do not depend on each other, so their order does not matter. Down must
            // drop both columns so that the schema matches the model of the previous migration
            // again.
            migrationBuilder.DropColumn(
                name: "SchemaVersion",
                table: "ProcessAppEdits");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-wide annotations. The 128-character identifier limit matches SQL Server, so
            // any table, column, key or index name declared below must fit in it.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets identity as the value-generation strategy for the whole model. It only takes
            // effect on integer key properties that are generated on add, such as the two
            // properties marked with UseIdentityColumn below.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // The table that holds the data-protection key ring. This entity comes from the
            // ASP.NET Core data-protection library rather than from the project's own entity
            // namespace.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property is Id, but the column is named IntId. Raw SQL against this
                    // table must use IntId, while LINQ queries use Id.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // The database assigns this key as an identity value, so an inserted row's Id
                    // is only known after SaveChanges.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "DataProtectionKeys");
                });

            // RoleMembership is a join entity with no CLR class of its own: it is named by a plain
            // string and mapped only through shadow properties. Each row links one principal to
            // one role, and the two-part key stops the same pair from being stored twice.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.HasKey("PrincipalId", "RoleId");

                    // The composite key is declared nonclustered, so the table's physical order is
                    // not tied to the (PrincipalId, RoleId) pair.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // The key's leading column is PrincipalId, so lookups by principal already use
                    // the key. This index covers the other direction: finding every member of a
                    // given role.
                    b.HasIndex("RoleId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "RoleMemberships");
                });

            // TenantMembership is built the same way as RoleMembership. It links principals to
            // tenants through a nonclustered two-part key, with no CLR class behind it.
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

                    // Gives lookups by tenant their own index, because TenantId is the second key
                    // column and cannot use the key's ordering on its own.
                    b.HasIndex("TenantId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantMemberships");
                });

            // The audit trail. Each row records who did what to which entity, within a tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // When an insert gives no value, SQL Server fills in the current UTC time.
                    // Because Timestamp is the leading key column, the clustered key orders the
                    // rows by time.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // The GUID has no database default, so EF Core supplies it when the entity is
                    // added. Together with Timestamp, it keeps two entries from the same instant
                    // distinct.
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

                    // Timestamp comes before Id in the key. Rows are therefore grouped by time,
                    // and range scans over a time window can use the key.
                    b.HasKey("Timestamp", "Id");

                    // Unlike most composite keys in this model, this one is clustered, so audit
                    // rows are stored in (Timestamp, Id) order.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Audit");
                });

            // One row per background job identifier, holding the time that job last scanned. No
            // key is declared in this block.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // If an insert gives no ScanTimestamp, the UTC time of the insert is used.
                    // Updating the scan time needs an explicit value, because the default only
                    // applies on insert.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasComment("Timestamp of last scan")
                        .HasDefaultValueSql("(getutcdate())");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "BackgroundJobs");
                });

            // A permission on one process app held by one principal. Actions is a plain int whose
            // meaning is defined by the code that reads it.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("AppId", "AssigneeId");

                    // The (AppId, AssigneeId) key is nonclustered, and separate named indexes
                    // follow for each column.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), false);

                    // Explicit index names keep the physical names stable, whatever naming the
                    // conventions would otherwise produce.
                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AssigneeId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredProcessAppPermissions");
                });

            // The key makes each FieldId unique within one app, but the same field id may appear
            // in several apps. The assignment entity below refers to this pair as a whole.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.HasKey("AppId", "FieldId");

                    b.HasIndex("AppId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredRestrictedFields");
                });

            // Each row assigns one restricted field of an app to one principal. The three-part key
            // allows a field to be assigned to many principals, but no principal twice.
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

            // A named set of rules belonging to an app, with its own GUID key so that assignments
            // can refer to it directly.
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

                    // The property is called Model in code but is stored in a column named Json.
                    // SQL written by hand must use the column name.
                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("Json");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.HasKey("Id");

                    // Within one app no two rule sets may share a Name. A second insert with the
                    // same (AppId, Name) fails with a unique-key violation.
                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredSetOfRules");
                });

            // Links a rule set to a principal. The key leads with SetOfRulesId, so the extra index
            // on AssigneeId serves lookups by principal.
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

            // A permission at tenant level. It has the same layout as the app permission but is
            // keyed by TenantId, and its assignee is a Role, as the relationship below shows.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("TenantId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"), false);

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex("TenantId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_TenantId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredTenantPermissions");
                });

            // Rows for a database-backed distributed cache: an entry's bytes under a string key,
            // plus the times that decide when the entry expires.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(900)
                        .HasColumnType("nvarchar(900)");

                    // Nullable, because an entry may have only a sliding expiration, only an
                    // absolute one, or both. ExpiresAtTime, by contrast, is always present.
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

                    // Indexing ExpiresAtTime lets expired entries be found with a range query
                    // instead of a full table scan.
                    b.HasIndex("ExpiresAtTime");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "DistributedCache");
                });

            // One ingestion run for an app. A run counts as failed exactly when it carries a
            // FailureReason.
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

                    // A stored computed flag. CAST(IIF([FailureReason] IS NULL, 1, 0) AS BIT)
                    // gives 1 when no failure reason was saved and 0 otherwise. For example, a row
                    // with FailureReason 'timeout' gets IsSuccessful = 0, and clearing the reason
                    // to NULL flips it to 1 on that update. Code cannot set this property; it can
                    // only read it back.
                    b.Property<bool>("IsSuccessful")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("bit")
                        .HasComputedColumnSql("CAST(IIF([FailureReason] IS NULL, 1, 0) AS BIT)", true);

                    b.Property<string>("Kpis")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    // Ordered by app, then outcome, then LastUpdated. This serves queries such as
                    // "latest successful ingestion of app X" with a seek followed by a range read.
                    b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                    // The included columns are stored in the index leaf, so reading the failure
                    // reason, details or KPIs of the matched ingestions needs no lookup into the
                    // base table.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), new[] { "FailureReason", "DetailsJson", "Kpis" });

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Ingestions");
                });

            // KPI values recorded per ingestion. The key (IngestionId, Key) allows at most one
            // value for each KPI name per ingestion.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.Property<Guid>("IngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("name of the kpi");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // sql_variant lets one column hold numbers, strings or dates, so different
                    // KPIs can use different types. Code reading Value gets an object and must
                    // check its runtime type itself.
                    b.Property<object>("Value")
                        .HasColumnType("sql_variant")
                        .HasComment("value of the kpi");

                    b.HasKey("IngestionId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("IngestionId", "Key"), false);

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Kpis");
                });

            // A principal is an identity that permissions, edits, publications and user data refer
            // to. Type is stored as an int.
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

            // The central app entity. Several of its columns are computed from its Json document,
            // so they cannot be written directly.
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

                    // Description, Kpi1Name and Kpi2Name are stored computed columns read from the
                    // summary object inside Json. Changing $.summary.description in Json is the
                    // only way to change Description. A missing path yields NULL.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                    b.Property<bool>("DevMode")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasComment("If DevMode set to true the Application used as development environment");

                    b.Property<Guid?>("FailedIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Json")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Same pattern as Description. Note that the JSON paths are lower-case,
                    // kpi1name and kpi2name, and JSON_VALUE paths are case-sensitive.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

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

                    // This entry is the model-side counterpart of the column added in Up, with the
                    // same expression and the same stored flag. If the two disagree, the next
                    // migration will try to alter the column.
                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                    // Status is mapped to tinyint, so its values must fit in 0–255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid?>("SuccessfulIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    // Both ingestion pointers are unique only among non-NULL values. Any number of
                    // apps may have no failed or successful ingestion, but two apps can never
                    // point to the same ingestion.
                    b.HasIndex("FailedIngestionId")
                        .IsUnique()
                        .HasFilter("[FailedIngestionId] IS NOT NULL");

                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    // Separate index on Tenant alone, for listing the apps of a tenant.
                    b.HasIndex("Tenant")
                        .HasDatabaseName("IX_ProcessApps_Tenant");

                    // App names are unique per tenant. The same name may be used in different
                    // tenants, but a duplicate within one tenant fails on insert or rename.
                    b.HasIndex("Tenant", "Name")
                        .IsUnique()
                        .HasDatabaseName("UQ_UniqueAppName");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessApps");
                });

            // The edit history of an app. Each row stores one edit as JSON in Data, together with
            // who made it and when.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Version is an identity column, so the database numbers edits from a single
                    // counter across the whole table. Versions therefore increase for each app but
                    // can have gaps. For example, app A may get 1 and 3 while app B gets 2.
                    b.Property<int>("Version")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"));

                    b.Property<string>("Data")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Contains the edit that is done in JSON");

                    // The edit-side SchemaVersion added by Up. It is read from the Data column, so
                    // an edit's schema version can differ from the app's current one.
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

                    // The key (AppId, Version) is clustered, so the edits of one app are stored
                    // together in the order they were made.
                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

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

                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ProcessAppPermissions_AppId");

                    b.HasIndex("UserId")
                        .HasDatabaseName("IX_ProcessAppPermissions_UserId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPermissions");
                });

            // Records which edit versions of an app were published. It is stored in the table
            // ProcessAppPublishHistory, not under the entity name.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Unlike the edit table, Version here is not generated. It must be supplied,
                    // and together with AppId it must name an existing edit, as the relationship
                    // further down requires.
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

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPublishHistory");
                });

            // Published versions of an app type, per tenant. Each row carries the model, release
            // notes and the sample files the app expects.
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

                    // PublishTime defaults to the UTC time of insert and is part of the key. Two
                    // versions of the same app type in the same tenant therefore need distinct
                    // publish times.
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

                    // The clustered key (AppTypeKey, Tenant, PublishTime) stores the versions of
                    // one app type in one tenant together, in publish order.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                    // Serves lookups of the current version of an app type within a tenant, via
                    // the VersionIsCurrent flag.
                    b.HasIndex("AppTypeKey", "Tenant", "VersionIsCurrent")
                        .HasDatabaseName("IX_ProcessAppActiveVersions");

                    // The Version string is unique per app type and tenant, so publishing the same
                    // version label twice fails even when the publish times differ.
                    b.HasIndex("AppTypeKey", "Tenant", "Version")
                        .IsUnique()
                        .HasDatabaseName("UQ_ProcessAppVersion");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersions");
                });

            // Name/value properties attached to a published app version, keyed by that version's
            // three key columns plus PropertyName.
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

                    // Unlike in ProcessAppVersion, PublishTime has no default here. It must be
                    // copied from the version row the property belongs to.
                    b.Property<DateTime>("PublishTime")
                        .HasColumnType("datetime2");

                    b.Property<string>("PropertyName")
                        .HasColumnType("nvarchar(450)")
                        .HasComment("The metadata property name");

                    b.Property<string>("PropertyValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("The metadata property value");

                    // Each version can hold a given PropertyName at most once. Writing the same
                    // property again needs an update rather than a second insert.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

                    b.HasIndex("AppTypeKey", "Tenant", "PublishTime")
                        .HasDatabaseName("IX_ProcessAppVersionPKs");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersionMetadata");
                });

            // Field restrictions per app and user, with the same three-part key layout as
            // ConfiguredRestrictedFieldAssignment but referring to users.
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

            // Roles belong to a tenant through TenantId, and a role can be the assignee of tenant
            // permissions.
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

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Roles");
                });

            // The key (AppId, UserId) allows one rule model per user per app. As with
            // ConfiguredSetOfRules, Model is stored in the Json column.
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

            // A tenant with its name and a warehouse name, both required and limited to 255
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

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Tenants");
                });

            // A user's permission on a tenant. Each (TenantId, UserId) pair appears once, and both
            // columns have named indexes.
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

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantPermissions");
                });

            // Per-principal key/value storage. Value must hold JSON, and the key (PrincipalId,
            // Key) allows one value per key for each principal.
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

            // The relationship pass starts here. These blocks reopen entities declared above and
            // add only foreign keys and navigations, so every entity they refer to must already
            // have been declared.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    // The null navigation name means neither side has a CLR property for this
                    // link. Only the foreign key and its explicit constraint name exist.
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

            // With Cascade on both relationships, deleting either the app or the assignee
            // principal also deletes its permission rows.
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

                    // This foreign key reuses AppId together with FieldId to point at the
                    // restricted field. NoAction means that deleting a ConfiguredRestrictedField
                    // is refused while assignments still refer to it. Deleting the app removes
                    // both the field and its assignments through the App cascades.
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

                    // Deleting a rule set cascades to its assignments, so they never outlive the
                    // set they refer to.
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
                    // The assignee of a tenant permission is a Role, not a Principal. AssigneeId
                    // therefore has to hold a role id.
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
                    // Deleting an app deletes all of its ingestions. The Kpi relationship below
                    // then cascades further, to the KPIs of those ingestions.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Ingestions")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "Ingestion")
                        .WithMany()
                        .HasForeignKey("IngestionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Ingestion");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    // ProcessApp holds optional one-to-one pointers to a failed and a successful
                    // ingestion. NoAction means that deleting an ingestion still referenced by an
                    // app is refused by the database until the app's pointer is cleared.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "FailedIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "FailedIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "SuccessfulIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "SuccessfulIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.Navigation("FailedIngestion");

                    b.Navigation("SuccessfulIngestion");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Edits")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // When the principal is deleted, the edits stay and their UserId is set to
                    // NULL. This is why UserId was declared nullable.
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

                    // Like edits, publications keep existing when their user is removed, but with
                    // a NULL UserId.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany("Publications")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.SetNull);

                    // Each publication refers one-to-one to the edit with the same (AppId,
                    // Version), reusing its own key as the foreign key. An edit therefore has at
                    // most one publication, and a publication cannot be inserted before its edit
                    // exists.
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
                    // The three-column foreign key matches ProcessAppVersion's key. Deleting a
                    // version removes all of its metadata properties.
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
                    // Roles must belong to an existing tenant. The explicit constraint name is
                    // used instead of the conventional one.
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
                    // Deleting a principal also deletes all of its stored user data entries.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                        .WithMany("UserData")
                        .HasForeignKey("PrincipalId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id");

                    b.Navigation("Principal");
                });

            // These last blocks only register the collection navigations on the principal side of
            // relationships already configured above. They add no columns or constraints.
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

            // The full set of child collections reachable from an app. Each corresponds to one
            // WithMany name used in the relationship blocks above.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Navigation("MetadataProperties");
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
