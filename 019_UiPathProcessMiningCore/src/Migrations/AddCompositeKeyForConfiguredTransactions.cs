/*
 * Makes each ConfiguredTransactions row unique by the pair of its stage and transaction name, and
 * records the full EF Core model that results. Up first drops the stand-alone StageId index and
 * then makes (StageId, TransactionName) the primary key. Down runs the same two steps backwards,
 * which leaves the table with the plain index again and no key. BuildTargetModel sends no SQL: it
 * describes every entity, key, index and relationship as they stand once Up has run, and the
 * migration tooling reads that description. The attributes on the class tie it to
 * MetadataDbContext and give it the identifier that the migrations history table stores.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations;

/// <inheritdoc />
[DbContext(typeof(MetadataDbContext))]
[Migration("20241118101852_AddCompositeKeyForConfiguredTransactions")]
public partial class AddCompositeKeyForConfiguredTransactions : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The single-column StageId index goes first. The composite key added next has StageId as
        // its leading column, so its index can already serve lookups and the Stage foreign key on
        // StageId alone. Keeping the old index as well would give a second structure over the same
        // column that every insert and delete must maintain.
        migrationBuilder.DropIndex(
            name: "IX_ConfiguredTransactions_StageId",
            table: "ConfiguredTransactions");

        // After this, a stage can hold many transactions, but only one with a given name; for
        // example, a second row for stage S named Orders is rejected. The statement fails if
        // existing rows already repeat a pair or hold null in either column. It also needs the
        // table to have no primary key yet, because nothing is dropped first. Column order
        // matters: StageId must lead so the key's index can replace the dropped one.
        migrationBuilder.AddPrimaryKey(
            name: "PK_ConfiguredTransactions",
            table: "ConfiguredTransactions",
            columns: new[] { "StageId", "TransactionName" });
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down mirrors Up in reverse: it removes the key first and then brings the index back.
        // Rows are left untouched. After Down, duplicate (StageId, TransactionName) pairs can be
        // inserted again, so running Up a second time fails if any were added in the meantime.
        migrationBuilder.DropPrimaryKey(
            name: "PK_ConfiguredTransactions",
            table: "ConfiguredTransactions");

        // Recreates the non-unique StageId index under the same name Up removed. Once the key's
        // index is gone, StageId lookups and checks on the Stage foreign key would otherwise have
        // no index to use.
        migrationBuilder.CreateIndex(
            name: "IX_ConfiguredTransactions_StageId",
            table: "ConfiguredTransactions",
            column: "StageId");
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
#pragma warning disable 612, 618
        // These are model-level annotations. MaxIdentifierLength 128 is SQL Server's limit on
        // identifier names, and EF truncates generated names for keys, indexes and constraints to
        // fit within it.
        modelBuilder
            .HasAnnotation("ProductVersion", "8.0.11")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Sets identity columns as the model's strategy for generating integer keys on SQL Server.
        // In this model, only the DataProtectionKey key actually uses an identity column.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

        // Storage for keys used by the ASP.NET Core Data Protection EF Core store. Each row holds
        // one key's friendly name and its serialized XML. Both columns are nullable nvarchar(max).
        modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
            {
                // The CLR property Id is mapped to a column named IntId. Raw SQL against
                // DataProtectionKeys must therefore use IntId, not Id.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("IntId");

                // Makes IntId an IDENTITY column with the default seed and increment. The database
                // assigns 1, 2, 3 and so on at insert, and EF reads the new value back into Id.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                b.Property<string>("FriendlyName")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Xml")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Id");

                b.ToTable("DataProtectionKeys");
            });

        // This join entity is known only by the name RoleMembership, with no CLR namespace. Each
        // row links one principal to one role, and the composite key stops the same pair from
        // being stored twice.
        modelBuilder.Entity("RoleMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("RoleId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Role GUID");

                b.HasKey("PrincipalId", "RoleId");

                // The key is nonclustered, so rows are not stored in (PrincipalId, RoleId) order.
                // Lookups by principal can use the key's leading column, while the separate RoleId
                // index below serves lookups that start from the role side.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                b.HasIndex("RoleId");

                // A null schema maps the table into the connection's default schema.
                b.ToTable("RoleMemberships", (string)null);
            });

        modelBuilder.Entity("TenantMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("TenantId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Tenant GUID");

                b.HasKey("PrincipalId", "TenantId");

                // Same layout as RoleMembership, with TenantId as the second key part: a
                // nonclustered key, plus a TenantId index for queries that start from the tenant.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

                b.HasIndex("TenantId");

                b.ToTable("TenantMemberships", (string)null);
            });

        // Audit rows are keyed by (Timestamp, Id), and that key is clustered, so rows are stored
        // in time order. Id breaks ties between entries that share the same Timestamp value.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
                // When an insert leaves Timestamp out, the database fills it with getutcdate(), so
                // stored times are UTC rather than server local time. Because it is generated on
                // add, EF omits the column from the insert while the CLR value is still
                // default(DateTime).
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("(getutcdate())")
                    .HasColumnType("datetime2");

                // Id has no SQL default. Because it is a Guid key part marked as generated on add,
                // EF creates the value on the client when the entity is added.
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

                // Both key parts are needed for uniqueness. Two audit entries written in the same
                // instant get equal Timestamps, and only their Ids tell them apart.
                b.HasKey("Timestamp", "Id");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                b.ToTable("Audit", (string)null);
            });

        // No key is declared for BackgroundJob. EF can therefore read and insert its rows but
        // cannot track them by identity, and nothing in the schema stops two rows from sharing an
        // identifier.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
            {
                b.Property<string>("BackgroundJobIdentifier")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Identifier on behalf of which we are recording scan timestamp");

                // When an insert omits ScanTimestamp, the database default fills in the current
                // UTC time.
                b.Property<DateTime>("ScanTimestamp")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("(getutcdate())")
                    .HasColumnType("datetime2")
                    .HasComment("Timestamp of last scan");

                b.ToTable("BackgroundJobs");
            });

        // Holds one row per (app, assignee) pair with a clustered key, so all assignees of an app
        // are stored together. The AssigneeId index serves queries that start from the principal
        // side.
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

                // A configured restricted field is identified by its app plus a field id of up to
                // 255 characters. That same pair is the target of the two-column foreign key from
                // ConfiguredRestrictedFieldAssignment further down.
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

                // The three-part key lets one field be assigned to many assignees and one assignee
                // to many fields, but each exact combination only once.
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

                // The Model property is stored in a column named Json, so SQL queries must use
                // Json.
                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("Json");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)");

                b.HasKey("Id");

                // Rule-set names are unique within an app. Apps A and B may each have a set called
                // Default, but a second Default in app A is rejected.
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

                // The key stops a rule set from being assigned to the same principal twice. The
                // AssigneeId index covers lookups by principal, because the key leads with
                // SetOfRulesId.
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

                // The clustered key groups each tenant's permission rows together. Despite that,
                // an explicit single-column TenantId index is also declared below.
                b.HasKey("TenantId", "AssigneeId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"));

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                b.ToTable("ConfiguredTenantPermissions");
            });

        // This is the shape Up produces: the key is StageId plus TransactionName (at most 256
        // characters), and no StageId-only index remains. Only the tenant index is listed
        // separately.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTransaction", b =>
            {
                b.Property<Guid>("StageId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("TransactionName")
                    .HasMaxLength(256)
                    .HasColumnType("nvarchar(256)");

                // Both date filters are nullable datetime2, so a configured transaction may carry
                // either bound, both bounds or neither.
                b.Property<DateTime?>("EndDateFilter")
                    .HasColumnType("datetime2");

                b.Property<DateTime?>("StartDateFilter")
                    .HasColumnType("datetime2");

                b.Property<Guid>("TenantId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("StageId", "TransactionName");

                // The tenant index keeps its explicit name, and this migration leaves it
                // unchanged.
                b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTransactions_Tenant");

                b.ToTable("ConfiguredTransactions");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("ExtractionServiceConnectionId")
                    .HasMaxLength(256)
                    .HasColumnType("nvarchar(256)");

                b.Property<Guid?>("IntegrationServiceConnectionId")
                    .HasColumnType("uniqueidentifier");

                // ValueGeneratedOnAddOrUpdate tells EF never to send this column and to read it
                // back after inserts and updates. The SQL default supplies the current UTC time on
                // insert.
                b.Property<DateTime>("LastUpdated")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasDefaultValueSql("(getutcdate())")
                    .HasColumnType("datetime2");

                b.Property<int>("Status")
                    .HasColumnType("int");

                b.Property<string>("Tables")
                    .HasColumnType("nvarchar(max)");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Type")
                    .HasColumnType("int");

                b.HasKey("Id");

                // The filter limits uniqueness to non-null values. Any number of connections may
                // lack an extraction-service id, but no two connections can share the same id.
                b.HasIndex("ExtractionServiceConnectionId")
                    .IsUnique()
                    .HasFilter("[ExtractionServiceConnectionId] IS NOT NULL");

                // The same filtered-unique rule applies to the integration-service id. Nulls
                // repeat freely, but a given Guid can belong to only one connection.
                b.HasIndex("IntegrationServiceConnectionId")
                    .IsUnique()
                    .HasFilter("[IntegrationServiceConnectionId] IS NOT NULL");

                b.HasIndex("Tenant");

                b.ToTable("Connections");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DataMigration", b =>
            {
                b.Property<string>("MigrationId")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                // Created and LastModified both default to getutcdate() when an insert leaves them
                // out. No computed expression or update rule for LastModified is declared here.
                b.Property<DateTime>("Created")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("getutcdate()")
                    .HasColumnType("datetime2");

                b.Property<DateTime>("LastModified")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("getutcdate()")
                    .HasColumnType("datetime2");

                // Status defaults to Pending when an insert omits it. The column is free text of
                // up to 255 characters, so the values listed in its comment are not enforced by
                // the schema.
                b.Property<string>("Status")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Migration status, one of: Pending, Running, Failed, Done, Skipped. Last 2 indicate inactive migration.")
                    .HasDefaultValue("Pending");

                b.HasKey("MigrationId");

                b.ToTable("DataMigrations");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
            {
                // Id is the string key of a cache entry, with a maximum of 900 characters.
                b.Property<string>("Id")
                    .HasMaxLength(900)
                    .HasColumnType("nvarchar(900)");

                // Only ExpiresAtTime is required. The two other expiry columns are nullable, so an
                // entry can have a sliding window, an absolute end, both or neither.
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

                // Indexing ExpiresAtTime lets expired entries be found with a range scan on time
                // instead of reading every row.
                b.HasIndex("ExpiresAtTime");

                b.ToTable("DistributedCache");
            });

        // Extraction rows are indexed on each foreign key column and on Status. Queries by stage,
        // connection, tenant or state can then seek instead of scanning.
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
                    .HasDefaultValueSql("(getutcdate())")
                    .HasColumnType("datetime2");

                b.Property<string>("Parameters")
                    .HasColumnType("nvarchar(max)");

                // RetryCount and Status default to 0 in the database. Because both are marked
                // generated on add, EF leaves them out of the insert while the CLR value is 0, and
                // the database default of 0 applies.
                b.Property<int>("RetryCount")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(0)
                    .HasColumnType("int");

                b.Property<Guid>("SourceConnectionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("StageId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Status")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(0)
                    .HasColumnType("int");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                b.HasIndex("DestinationConnectionId");

                b.HasIndex("SourceConnectionId");

                b.HasIndex("StageId");

                b.HasIndex("Status");

                b.HasIndex("Tenant");

                b.ToTable("Extractions");
            });

        // An ingestion belongs to one stage through StageId. EditVersion and the timestamp columns
        // record what that run used.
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

                // Both license-consumption columns default to 0 when an insert leaves them at 0,
                // so new ingestions start at the same value without the caller setting it.
                b.Property<int>("LicenseConsumptionFailureReason")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(0)
                    .HasColumnType("int");

                b.Property<int>("LicenseConsumptionStatus")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(0)
                    .HasColumnType("int");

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

                // This is a persisted computed column: SQL Server evaluates JSON_QUERY on
                // DetailsJson whenever the row is written and stores the result. JSON_QUERY
                // returns only objects or arrays, so if $.MaterializationDetails.IngestionVersion
                // is missing or is a scalar, the column is null. EF never writes it and reads it
                // back after saves.
                b.Property<string>("VersionSetJson")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                b.HasKey("Id");

                // Queries for a stage's ingestions in a given state can seek on this index. Its
                // leading StageId also serves the Stage foreign key, so no separate StageId index
                // is needed.
                b.HasIndex("StageId", "Status");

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

        // ProcessApp is the hub of the schema: stages, edits, publications, permissions, rule
        // sets, restricted fields and user data all hang off its Id, mostly with cascade delete.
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

                b.Property<string>("AppTypeVersion")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)")
                    .HasDefaultValue("");

                b.Property<int>("DataSourceType")
                    .HasColumnType("int")
                    .HasMaxLength(64);

                b.Property<long?>("DatasinkId")
                    .HasColumnType("bigint");

                b.Property<bool>("DbtChangedSinceLastPublish")
                    .HasColumnType("bit");

                // Description, Kpi1Name and Kpi2Name are persisted computed columns read from Json
                // with JSON_VALUE, and EF never writes them. JSON_VALUE returns at most 4000
                // characters, and in its default lax mode it yields null for a missing path as
                // well as for a longer value.
                b.Property<string>("Description")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                b.Property<bool?>("DevEnvForceFullRebuild")
                    .HasColumnType("bit");

                b.Property<bool?>("DevEnvIsInitialized")
                    .HasColumnType("bit")
                    .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                b.Property<bool>("DevMode")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasComment("If DevMode set to true the Application used as development environment")
                    .HasDefaultValue(false);

                b.Property<bool>("EltTransformPending")
                    .HasColumnType("bit");

                b.Property<string>("Json")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                // Reads $.summary.kpi1name from Json. For example, Json
                // {"summary":{"kpi1name":"Throughput"}} stores Throughput here, and Json without
                // that path stores null.
                b.Property<string>("Kpi1Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                b.Property<string>("Kpi2Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                // The default gives new apps the current UTC time as their first status-change
                // time.
                b.Property<DateTime>("LastAppStatusChange")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("(getutcdate())")
                    .HasColumnType("datetime2");

                // New apps start with LastBuildStatus 0 when the insert leaves it at 0.
                // LastBuildStatusChange, by contrast, stays null until a value is written.
                b.Property<int>("LastBuildStatus")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValue(0)
                    .HasColumnType("int")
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

                // Casts $.schemaVersion to int: "schemaVersion": 3 or "3" stores 3, and a missing
                // path stores null, which is why the property is int?. Because the column is
                // persisted, a value that cannot be cast makes the insert or update that writes
                // such Json fail.
                b.Property<int?>("SchemaVersion")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("int")
                    .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                // Status is a tinyint mapped to byte, so its range is 0 to 255.
                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                // App names are unique per tenant, not globally. Two tenants can each own an app
                // named Sales, but one tenant cannot have two.
                b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                    .IsUnique();

                b.ToTable("ProcessApps");
            });

        // Edits form a numbered sequence for each app, keyed and clustered on (AppId,
        // EditVersion), so an app's edits are stored together in version order.
        // ProcessAppPublication refers to the same pair through its (AppId, Version) foreign key.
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

                // Same computed cast as ProcessApp.SchemaVersion, but taken from the Data column.
                // Data that lacks schemaVersion yields null.
                b.Property<int?>("SchemaVersion")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("int")
                    .HasComputedColumnSql("CAST(JSON_VALUE(Data,'$.schemaVersion') as int)", true);

                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("(getutcdate())")
                    .HasColumnType("datetime2");

                b.Property<string>("Type")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("The type of edit that is done");

                // UserId is nullable because deleting the principal sets it to null instead of
                // removing the edit.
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

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
            {
                // For this Guid key, the SQL default newId() supplies the value when an insert
                // sends none.
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("newId()")
                    .HasColumnType("uniqueidentifier");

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
                    .HasDefaultValueSql("(getutcdate())")
                    .HasColumnType("datetime2");

                b.Property<bool>("UsePublishStatusesOnNextIngestion")
                    .HasColumnType("bit");

                b.Property<Guid?>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Version")
                    .HasColumnType("int");

                b.HasKey("Id");

                b.HasIndex("UserId");

                // This index matches the two-column foreign key to ProcessAppEdit. Each
                // publication's (AppId, Version) must equal the (AppId, EditVersion) of an
                // existing edit.
                b.HasIndex("AppId", "Version");

                // The entity is stored in a table whose name differs from the entity's:
                // ProcessAppPublishHistory.
                b.ToTable("ProcessAppPublishHistory");
            });

        // ProcessAppVersion rows are grouped by AppTypeKey and Tenant. Version and
        // VersionIsCurrent tell apart the versions within a group.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
            {
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("AppTypeKey")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Process app unique code (AppType)");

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

                b.Property<string>("Metadata")
                    .HasMaxLength(4096)
                    .HasColumnType("nvarchar(max)")
                    .HasComment("Metadata as a JSON string");

                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                // When an insert leaves PublishTime out, the database supplies the current UTC
                // time.
                b.Property<DateTime>("PublishTime")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("GETUTCDATE()")
                    .HasColumnType("datetime2");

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

                b.Property<Guid>("Tenant")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

                // nvarchar(450) is the length EF Core chooses on SQL Server for strings used in
                // keys and indexes. Version is part of the unique index UQ_ProcessAppVersion.
                b.Property<string>("Version")
                    .IsRequired()
                    .HasColumnType("nvarchar(450)");

                b.Property<bool>("VersionIsCurrent")
                    .HasColumnType("bit");

                b.HasKey("Id");

                // The primary key is nonclustered because IX_ProcessAppVersion_AppTypeKey_Tenant
                // below is the clustered index, and a SQL Server table can have only one.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Id"), false);

                // Covers searches for the current version of an app type within a tenant by
                // matching all three columns in order.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                // Despite its name, this index covers only PublishTime.
                b.HasIndex(new[] { "PublishTime" }, "IX_ProcessAppVersion_AppTypeKey_PublishTime");

                b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersion_AppTypeKey_Tenant");

                // Clusters the table on (AppTypeKey, Tenant), so all versions of one app type for
                // one tenant sit together. This index is not unique, so SQL Server adds a hidden
                // uniquifier to rows that share a pair.
                SqlServerIndexBuilderExtensions.IsClustered(b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersion_AppTypeKey_Tenant"), true);

                // A version string can appear only once per app type and tenant. For example, a
                // second row with the same key, tenant and Version 1.2.0 is rejected.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                    .IsUnique();

                b.ToTable("ProcessAppVersions");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
            {
                b.Property<Guid>("AppVersionId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

                b.Property<string>("PropertyName")
                    .HasColumnType("nvarchar(450)")
                    .HasComment("The metadata property name");

                b.Property<string>("AppTypeKey")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Process app unique code (AppType)");

                b.Property<string>("PropertyValue")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("The metadata property value");

                b.Property<DateTime>("PublishTime")
                    .HasColumnType("datetime2");

                b.Property<Guid>("Tenant")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

                // Each app version stores at most one value per property name. The clustered key
                // keeps one version's properties together.
                b.HasKey("AppVersionId", "PropertyName");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppVersionId", "PropertyName"));

                b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersionClusters");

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

                // Unlike the configured variant, this three-part key holds the user directly, so
                // each user has at most one row per app field.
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

                // Roles are keyed by Id. TenantId is indexed separately for listing a tenant's
                // roles.
                b.HasKey("Id");

                b.HasIndex("TenantId");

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

                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("Json");

                // Each user has at most one rule set per app. The Model column is mapped to Json
                // here as well.
                b.HasKey("AppId", "UserId");

                b.HasIndex("UserId");

                b.ToTable("SetOfRules");
            });

        // A stage belongs to one app, refers to connections, and points to its latest extraction,
        // latest ingestion and last successful ingestion.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                // When an insert omits AppSecret, the database builds it: CRYPT_GEN_RANDOM(40)
                // gives 40 random bytes, HASHBYTES with SHA2_512 turns them into a 64-byte hash,
                // and CONVERT style 2 writes that as hex without a 0x prefix. The hex is 128
                // characters, and nvarchar(64) keeps only the first 64.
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

                b.Property<string>("LatestAppliedMapping")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("ProcessTreeLocation")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("ProjectLocation")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)")
                    .HasComment("Location information for DBT project that needs to run for this app.")
                    .HasDefaultValue("");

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

                b.Property<long>("TransactionsETag")
                    .HasColumnType("bigint");

                b.HasKey("Id");

                // Filtered unique indexes allow many stages with no last extraction but stop one
                // extraction from being the last of two stages. LastIngestionId and
                // SuccessfulIngestionId follow the same rule, which matches the one-to-one
                // relations declared below.
                b.HasIndex("LastExtractionId")
                    .IsUnique()
                    .HasFilter("[LastExtractionId] IS NOT NULL");

                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                b.HasIndex("SourceConnectionId");

                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                b.HasIndex("TargetConnectionId");

                // Each app has at most one stage of each StageType. The leading AppId also serves
                // the App foreign key.
                b.HasIndex("AppId", "StageType")
                    .IsUnique();

                b.ToTable("Stages");
            });

        // Tenant rows anchor roles, permissions, connections and memberships. Several of those
        // relations cascade from here.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Tenant GUID");

                b.Property<string>("CallBackUrl")
                    .HasMaxLength(2000)
                    .HasColumnType("nvarchar(2000)")
                    .HasComment("Tenant CallBackUrl");

                // When an insert leaves LastTenantStatusChanged out, the database sets it to the
                // current UTC time.
                b.Property<DateTime>("LastTenantStatusChanged")
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("(getutcdate())")
                    .HasColumnType("datetime2")
                    .HasComment("Last time the status of the tenant changed");

                b.Property<int>("LicenseConsumptionFailureReason")
                    .HasColumnType("int");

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

                // The key allows one permission row per tenant and user. Named single-column
                // indexes are declared on both parts.
                b.HasKey("TenantId", "UserId");

                b.HasIndex(new[] { "TenantId" }, "IX_TenantPermissions_TenantId");

                b.HasIndex(new[] { "UserId" }, "IX_TenantPermissions_UserId");

                b.ToTable("TenantPermissions");
            });

        // Records per app and file path when a transformation file was last built. The clustered
        // key on (AppId, FullPath) keeps an app's entries together. No foreign key on AppId is
        // declared in this model, so the database does not cascade app deletes into this table.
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

        // A principal has one JSON value per app, stored under a Key that holds the app id. The
        // key is nonclustered, and the Key index serves lookups and deletes that start from the
        // app.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the Principal owning the value");

                b.Property<Guid>("Key")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Key (representing the AppId) used to retrieve the value");

                b.Property<string>("Value")
                    .IsRequired()
                    .HasColumnType("NVARCHAR(MAX)")
                    .HasComment("Any valid JSON");

                b.HasKey("PrincipalId", "Key");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                b.HasIndex("Key");

                b.ToTable("UserData");
            });

        // From here, the relationships are configured in a second pass. Each entity appears again
        // by name and only adds foreign keys and navigations; these two give their constraints
        // explicit names.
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

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
            {
                // Deleting an app, or the principal it was assigned to, also deletes the matching
                // permission rows.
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

                // The assignment's (AppId, FieldId) must match an existing configured restricted
                // field. With NoAction, a field that still has assignments cannot be deleted on
                // its own. SQL Server also refuses two cascade paths into one table, and the
                // assignments table is already reached from ProcessApp through AppId.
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
                // Deleting an app also deletes its configured rule sets, and their assignments
                // follow through the cascade below.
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

                // A rule set's assignments go with it when it is deleted, and they also go when
                // the assigned principal is deleted.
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
                // Here the assignee is a Role, not a Principal, so AssigneeId in tenant
                // permissions holds role ids.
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
                // Deleting a stage deletes its configured transactions. The tenant link uses
                // NoAction, so a tenant cannot be deleted while configured transactions still
                // point to it.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", null)
                    .WithMany()
                    .HasForeignKey("StageId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                    .WithMany()
                    .HasForeignKey("TenantId")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
            {
                // Connections are removed when their tenant is deleted.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                    .WithMany()
                    .HasForeignKey("Tenant")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
            {
                // The destination connection is optional, but the source connection is required.
                // Both use NoAction, so a connection still named by an extraction cannot be
                // deleted.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "DestinationConnection")
                    .WithMany()
                    .HasForeignKey("DestinationConnectionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "SourceConnection")
                    .WithMany()
                    .HasForeignKey("SourceConnectionId")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                // Deleting a stage deletes its extractions. The tenant link below uses NoAction,
                // so a tenant cannot be removed while extractions still refer to it.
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
                // Deleting a stage deletes its ingestions. Stage.Ingestions is the collection side
                // of this link.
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

                // Deleting a principal keeps its edits and sets their UserId to null.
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

                // Each publication must point to the edit with the same AppId and an EditVersion
                // equal to Version. With NoAction, an edit that a publication still refers to
                // cannot be deleted directly; deleting the app removes both through their
                // cascades.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                    .WithMany("Publications")
                    .HasForeignKey("AppId", "Version")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                // As with edits, deleting a principal keeps its publications and clears their
                // UserId.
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
                // Deleting an app version also deletes its metadata properties. The constraint has
                // an explicit name.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                    .WithMany("MetadataProperties")
                    .HasForeignKey("AppVersionId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_ProcessAppVersionMetadata_AppVersionId_ProcessAppVersion");

                b.Navigation("ProcessAppVersion");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
            {
                // Deleting either the app or the user removes that user's restricted-field rows
                // for the app.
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
                // Every role must belong to an existing tenant. The constraint name is given
                // explicitly.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .IsRequired()
                    .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                b.Navigation("Tenant");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                // A per-user rule set is removed with its app or with its user.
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
                // Deleting an app deletes its stages, and through them their extractions,
                // ingestions and configured transactions.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Stages")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // Extractions and ingestions already cascade from Stage. These pointers back from
                // Stage use NoAction, so an extraction or ingestion that a stage still points to
                // cannot be deleted until that pointer is cleared.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Extraction", "LastExtraction")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastExtractionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastIngestionId")
                    .OnDelete(DeleteBehavior.NoAction);

                // The source and target connections have no navigation on Stage. With NoAction, a
                // connection still used by a stage cannot be deleted.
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
                // Tenant permissions go with their tenant and with their user.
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
                // UserDataEntry.Key is the foreign key to ProcessApp, so deleting an app removes
                // every principal's stored value for that app.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("UserDataEntries")
                    .HasForeignKey("Key")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("App");
            });

        // The closing blocks only register collection navigations on the principal side. Their
        // names match the WithMany arguments used above.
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
            });

        // These are the ten collections reachable from an app, each matching one relationship
        // above that has a WithMany name pointing at ProcessApp.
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

                b.Navigation("UserDataEntries");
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

        // Tenant exposes its permissions and roles as collections. Its other dependents, such as
        // connections and configured transactions, have no navigation back.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                b.Navigation("Permissions");

                b.Navigation("Roles");
            });
#pragma warning restore 612, 618
    }
}
