/*
 * Makes the Ingestions table stop linking AppId to ProcessApps. Up drops the foreign key and the
 * AppId/LastUpdated index, then makes AppId nullable. Down runs the same three steps in reverse
 * order. The order matters because SQL Server refuses to alter a column that an index or foreign
 * key still uses. BuildTargetModel describes the whole metadata model as it stands after Up:
 * Ingestion keeps a nullable AppId with no relationship and is tied only to its Stage. The
 * DbContext and Migration attributes bind the class to MetadataDbContext and give it the
 * identifier that places it in the ordered list of migrations.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations;

[DbContext(typeof(MetadataDbContext))]
[Migration("20240604081320_RemoveAppIngestion_link")]
public partial class RemoveAppIngestion_link : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // First step of Up. The constraint has to go before the column change, because ALTER
        // COLUMN fails while a foreign key still uses the column. After this step the database no
        // longer checks Ingestions.AppId against ProcessApps Id. Deleting a process app then
        // leaves its ingestion rows in place instead of being refused.
        migrationBuilder.DropForeignKey(
            name: "FK_Ingestions_ProcessApps_AppId",
            table: "Ingestions");

        // The composite index also uses AppId and would block the ALTER COLUMN below, so it is
        // dropped here. Up does not recreate it, and the target model further down keeps only the
        // StageId index on Ingestions. Queries that filtered by AppId and ordered by LastUpdated
        // lose this index.
        migrationBuilder.DropIndex(
            name: "IX_Ingestions_AppId_LastUpdated",
            table: "Ingestions");

        // Runs last in Up, once both dependent objects are gone. It keeps the GUID type and only
        // allows null, so later rows may carry no app. Existing AppId values stay unchanged. The
        // old* arguments describe the previous non-nullable column, so the provider can generate
        // the change from that state.
        migrationBuilder.AlterColumn<Guid>(
            name: "AppId",
            table: "Ingestions",
            type: "uniqueidentifier",
            nullable: true,
            oldClrType: typeof(Guid),
            oldType: "uniqueidentifier");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down reverses the column change first, because the index and key it recreates would
        // otherwise block it. Going back to non-nullable needs a value for rows whose AppId became
        // null while Up was in effect. EF Core's SQL Server provider fills those null rows with
        // the supplied default before applying NOT NULL.
        migrationBuilder.AlterColumn<Guid>(
             name: "AppId",
             table: "Ingestions",
             type: "uniqueidentifier",
             nullable: false,
             defaultValue: new Guid("00000000-0000-0000-0000-000000000000"),
             oldClrType: typeof(Guid),
             oldType: "uniqueidentifier",
             oldNullable: true);

        // Recreates the index exactly as Up found it. The key columns are AppId then LastUpdated,
        // so a seek by app reads its ingestions in LastUpdated order. The SqlServer:Include
        // annotation adds FailureReason, DetailsJson and Kpis as non-key columns, so such a query
        // can read them from the index alone. This step must follow the AlterColumn above.
        migrationBuilder.CreateIndex(
            name: "IX_Ingestions_AppId_LastUpdated",
            table: "Ingestions",
            columns: new[] { "AppId", "LastUpdated" })
            .Annotation(
                "SqlServer:Include",
                new string[] { "FailureReason", "DetailsJson", "Kpis" });

        // Restored last, after AppId is non-nullable again. Adding the constraint checks existing
        // rows. Every Ingestions.AppId at this point, including rows filled with the default
        // above, must match a ProcessApps Id or this step fails. With NoAction, the database then
        // refuses to delete a process app that still has ingestions.
        migrationBuilder.AddForeignKey(
            name: "FK_Ingestions_ProcessApps_AppId",
            table: "Ingestions",
            column: "AppId",
            principalTable: "ProcessApps",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);

    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
#pragma warning disable 612, 618
        // Describes the full model after Up has run; building it changes no schema by itself. The
        // second annotation caps generated identifier names at 128 characters, the SQL Server
        // limit for names of tables, keys, indexes and constraints.
        modelBuilder
            .HasAnnotation("ProductVersion", "8.0.6")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Makes IDENTITY the model-wide strategy for integer keys that are generated on add, such
        // as the DataProtectionKeys Id configured just below.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

        modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
            {
                // The CLR property Id is stored in a column named IntId, so raw SQL against
                // DataProtectionKeys has to use IntId rather than Id.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("IntId");

                // Turns that column into an IDENTITY column, so SQL Server assigns the number on
                // insert and EF Core reads it back afterwards.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                b.Property<string>("FriendlyName")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Xml")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "DataProtectionKeys");
            });

        // RoleMembership and TenantMembership each hold only two GUID columns, and together those
        // columns form the key. Each row links one principal to one role, or to one tenant. Their
        // foreign keys are configured in the relationship blocks further down.
        modelBuilder.Entity("RoleMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("RoleId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Role GUID");

                b.HasKey("PrincipalId", "RoleId");

                // The composite key is enforced by a nonclustered index (false). Lookups by
                // principal use the key's leading column. The separate RoleId index serves lookups
                // from the role side.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                b.HasIndex("RoleId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "RoleMemberships", (string)null);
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

                // Same layout as RoleMemberships: a nonclustered key led by PrincipalId, plus a
                // TenantId index for finding all principals of one tenant.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

                b.HasIndex("TenantId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantMemberships", (string)null);
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
                // If a row is inserted without a value, the server's UTC clock fills it in.
                // Because Timestamp leads the clustered key below, audit rows are stored in time
                // order.
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                // Id is generated on add with no SQL default. For a GUID key property, EF Core
                // creates the value on the client before the insert is sent.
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

                b.HasKey("Timestamp", "Id");

                // Clustered on (Timestamp, Id). Time decides the row order and Id only separates
                // rows written at the same instant, so two audits with equal timestamps are both
                // kept. A query over a time window reads one contiguous range.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Audit", (string)null);
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
            {
                b.Property<string>("BackgroundJobIdentifier")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Identifier on behalf of which we are recording scan timestamp");

                // Each row records, per job identifier, when that job last scanned. An insert
                // without a value takes the server's UTC time.
                b.Property<DateTime>("ScanTimestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())")
                    .HasComment("Timestamp of last scan");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "BackgroundJobs");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("AppId", "AssigneeId");

                // Clustered on (AppId, AssigneeId), so each principal has at most one Actions
                // value per app. A second row for the same pair is rejected. Deletes from either
                // side cascade, as configured further down.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"));

                b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredProcessAppPermissions");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("FieldId")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                // Keyed by app and field, so a field appears at most once per app. The assignment
                // table below references this same pair.
                b.HasKey("AppId", "FieldId");

                b.HasIndex("AppId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredRestrictedFields");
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

                // Three-part key: a field of an app is assigned to a given principal at most once.
                // Its AppId and FieldId parts also form the foreign key to
                // ConfiguredRestrictedFields, configured further down.
                b.HasKey("AppId", "FieldId", "AssigneeId");

                b.HasIndex("AppId");

                b.HasIndex("AssigneeId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredRestrictedFieldAssignments");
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

                // The Model property is stored in a column named Json, so raw SQL must use Json.
                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("Json");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)");

                b.HasKey("Id");

                // Unique on (AppId, Name): two rule sets in one app cannot share a name, but
                // different apps may reuse one.
                b.HasIndex("AppId", "Name")
                    .IsUnique();

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredSetOfRules");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
            {
                b.Property<Guid>("SetOfRulesId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("SetOfRulesId", "AssigneeId");

                // SetOfRulesId leads the key, so this separate index serves lookups of all rule
                // sets assigned to one principal.
                b.HasIndex("AssigneeId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredSetOfRulesAssignments");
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

                // Clustered on (TenantId, AssigneeId), one Actions value per pair. Unlike the
                // app-level tables, the assignee here is a Role, per the relationship configured
                // further down.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"));

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredTenantPermissions");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
            {
                b.Property<string>("Id")
                    .HasMaxLength(900)
                    .HasColumnType("nvarchar(900)");

                b.Property<DateTimeOffset?>("AbsoluteExpiration")
                    .HasColumnType("datetimeoffset");

                // Non-nullable and indexed below, so entries past a given moment can be found with
                // a range seek on that index. AbsoluteExpiration and SlidingExpirationInSeconds
                // are nullable, so an entry may have neither.
                b.Property<DateTimeOffset>("ExpiresAtTime")
                    .HasColumnType("datetimeoffset");

                b.Property<long?>("SlidingExpirationInSeconds")
                    .HasColumnType("bigint");

                b.Property<byte[]>("Value")
                    .IsRequired()
                    .HasColumnType("varbinary(max)");

                b.HasKey("Id");

                b.HasIndex("ExpiresAtTime");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "DistributedCache");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                // After this migration AppId is a nullable GUID with no foreign key. The only
                // relationship left on Ingestion is StageId, configured further down.
                b.Property<Guid?>("AppId")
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

                // A persisted computed column (true), derived from DetailsJson. JSON_QUERY returns
                // the object or array found at MaterializationDetails.IngestionVersion as JSON
                // text, and returns null when the path is missing or holds a scalar. For example,
                // DetailsJson {'MaterializationDetails':{'IngestionVersion':{'a':1}}} stores
                // {'a':1}, written with double quotes in real JSON. EF Core never writes this
                // column and reads it back after each insert or update.
                b.Property<string>("VersionSetJson")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                b.HasKey("Id");

                // This index backs the Stage-to-Ingestions foreign key and the cascade delete from
                // Stages.
                b.HasIndex("StageId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Ingestions");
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

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Principals");
            });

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

                b.Property<long?>("DatasinkId")
                    .HasColumnType("bigint");

                b.Property<bool>("DbtChangedSinceLastPublish")
                    .HasColumnType("bit");

                // A persisted computed column: JSON_VALUE reads the scalar at summary.description
                // from Json, and a missing path gives null. EF Core reads it back after each save
                // and never writes it. Changing Json is the only way to change it. Kpi1Name and
                // Kpi2Name below follow the same pattern.
                b.Property<string>("Description")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                b.Property<bool?>("DevEnvForceFullRebuild")
                    .HasColumnType("bit");

                b.Property<bool?>("DevEnvIsInitialized")
                    .HasColumnType("bit")
                    .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                // Inserts that leave DevMode unset store false through the column default.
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

                // Filled from the server's UTC clock when a row is inserted without a value.
                b.Property<DateTime>("LastAppStatusChange")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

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

                // Persisted computed int, cast from the schemaVersion scalar in Json. A Json
                // containing schemaVersion 3 or the string 3 stores 3, and a missing property
                // stores null. Because the column is computed on every write, a value that cannot
                // be cast to int makes the insert or update itself fail.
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

                // Unique on (Tenant, Name): app names must differ within a tenant, but the same
                // name may exist under different tenants. IX_ProcessApps_Tenant above serves
                // lookups by tenant alone.
                b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                    .IsUnique();

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessApps");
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

                // Same computed pattern as ProcessApp.SchemaVersion, but read from Data. A
                // non-integer schemaVersion in an edit's Data makes saving that edit fail.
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

                // Nullable because deleting the principal sets this column to null (SetNull
                // below), so edits outlive their author.
                b.Property<Guid?>("UserId")
                    .HasColumnType("uniqueidentifier");

                // Clustered on (AppId, EditVersion): each app has at most one edit per version
                // number, and an app's edits are stored together in version order. Publications
                // reference this key through their (AppId, Version) foreign key.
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

                // One row per app and user. Deletes of either the app or the principal cascade, as
                // configured further down.
                b.HasKey("AppId", "UserId");

                b.HasIndex(new[] { "AppId" }, "IX_ProcessAppPermissions_AppId");

                b.HasIndex(new[] { "UserId" }, "IX_ProcessAppPermissions_UserId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPermissions");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
            {
                // The SQL default newId() makes the database create the key when a publication is
                // inserted without one.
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

                // Together with AppId, Version forms the foreign key to ProcessAppEdits (AppId,
                // EditVersion), so it must name an existing edit number of the same app. The
                // (AppId, Version) index below supports that key.
                b.Property<int>("Version")
                    .HasColumnType("int");

                b.HasKey("Id");

                b.HasIndex("UserId");

                b.HasIndex("AppId", "Version");

                // This entity is stored in a table named ProcessAppPublishHistory rather than one
                // named after the entity.
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPublishHistory");
            });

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

                // PublishTime is part of the key, and inserts without a value take the server's
                // UTC time.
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

                // Version is a bounded nvarchar rather than nvarchar(max) because it is a key
                // column of UQ_ProcessAppVersion below, and SQL Server does not allow
                // nvarchar(max) columns as index keys.
                b.Property<string>("Version")
                    .IsRequired()
                    .HasColumnType("nvarchar(450)");

                b.Property<bool>("VersionIsCurrent")
                    .HasColumnType("bit");

                b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                // Clustered on (AppTypeKey, Tenant, PublishTime): each publish of an app type for
                // a tenant is a separate row, and rows are stored in publish order within that
                // pair.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                // Forbids storing the same Version string twice for one app type and tenant.
                // IX_ProcessAppActiveVersions above serves filtering on VersionIsCurrent for an
                // app type and tenant.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                    .IsUnique();

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersions");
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

                // The key extends the parent version's key with PropertyName, so each published
                // version holds at most one value per property. The first three parts form the
                // foreign key to ProcessAppVersions configured further down.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

                b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersionMetadata");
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

                // Unlike ConfiguredRestrictedFields, the user is part of the key here, so the same
                // field can be listed once for each user of an app.
                b.HasKey("AppId", "FieldId", "UserId");

                b.HasIndex("AppId");

                b.HasIndex("UserId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "RestrictedFields");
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

                b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                    .IsUnique();

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Roles");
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

                // One rule model per app and user, stored in the Json column named above.
                b.HasKey("AppId", "UserId");

                b.HasIndex("UserId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "SetOfRules");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                // Inserting a stage without AppSecret makes SQL Server fill it in.
                // CRYPT_GEN_RANDOM(40) produces 40 random bytes, and HASHBYTES with SHA2_512
                // hashes them to 64 bytes. CONVERT with style 2 then writes the hash as hex digits
                // without a 0x prefix into an nvarchar(64) value.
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

                // A filtered unique index: a non-null LastIngestionId can belong to only one
                // stage, while any number of stages may hold null. A plain unique index in SQL
                // Server would allow only one null row. SuccessfulIngestionId below uses the same
                // pattern.
                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                // At most one stage of each StageType per app, so an app with two types can have
                // two stages but never two of the same type.
                b.HasIndex("AppId", "StageType")
                    .IsUnique();

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Stages");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Tenant GUID");

                b.Property<string>("CallBackUrl")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Tenant CallBackUrl");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Tenant Name");

                b.Property<int>("Status")
                    .HasColumnType("int")
                    .HasComment("Tenant Status");

                b.Property<string>("SwWarehouse")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Snowflake Warehouse");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Tenants");
            });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
            {
                b.Property<Guid>("TenantId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                // Same shape as ProcessAppPermissions, at tenant level: one Actions value per
                // tenant and user, with cascade deletes from both sides.
                b.HasKey("TenantId", "UserId");

                b.HasIndex(new[] { "TenantId" }, "IX_TenantPermissions_TenantId");

                b.HasIndex(new[] { "UserId" }, "IX_TenantPermissions_UserId");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantPermissions");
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

                // Nonclustered key (PrincipalId, Key): each principal stores at most one value per
                // key, and the value must be valid JSON according to its column comment.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                RelationalEntityTypeBuilderExtensions.ToTable(b, "UserData");
            });

        modelBuilder.Entity("RoleMembership", b =>
            {
                // From here on, each block configures the relationships of one dependent entity;
                // the blocks above defined only columns, keys and indexes. Both membership keys
                // are required and carry explicit constraint names.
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
                // Deleting a process app or a principal removes that app's permission rows for it
                // (Cascade on both keys).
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

                // NoAction, because assignments already cascade from ProcessApps through AppId,
                // and SQL Server rejects a second cascade path to the same table (ProcessApps to
                // ConfiguredRestrictedFields to assignments). A restricted field that still has
                // assignments therefore cannot be deleted by itself.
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

                // Deleting a rule set, or the assigned principal, removes the matching assignment
                // rows.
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
                // The assignee is a Role, so deleting a role removes its tenant permission rows,
                // and deleting a tenant does the same.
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
                // Deleting a stage deletes its ingestions. This is now the only relationship on
                // Ingestion, so an ingestion reaches its app only through its stage.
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

                // SetNull keeps the edit history when a principal is deleted and clears UserId.
                // That is why UserId is nullable above.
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

                // Ties each publication to the edit it published: (AppId, Version) points to
                // (AppId, EditVersion). NoAction is used because publications and edits both
                // already cascade from ProcessApps, and SQL Server rejects multiple cascade paths.
                // An edit that still has publications cannot be deleted on its own.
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
                // Deleting a published version row cascades to all of its metadata properties
                // through the three-part key.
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
                // Role to Tenant is required, with no delete behaviour set here, under an explicit
                // constraint name that differs from the key column name.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .HasConstraintName("FK_Roles_TenantKey_Tenants_Id")
                    .IsRequired();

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
                // Deleting an app cascades to its stages, and from there to their ingestions
                // through the Stage relationship above.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Stages")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // Optional one-to-one pointers from a stage to its latest ingestion and its latest
                // successful one. NoAction is used because ingestions already cascade from stages,
                // and a cascade back would form a cycle that SQL Server rejects. Deleting an
                // ingestion that a stage still points to fails until that pointer is cleared.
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
                // Deleting a tenant or a principal removes the matching tenant permission rows.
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
                // Deleting a principal deletes all of its stored user data entries.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                    .WithMany("UserData")
                    .HasForeignKey("PrincipalId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id");

                b.Navigation("Principal");
            });

        // The remaining blocks only register collection navigations on the principal side of the
        // relationships above, so each pair has both ends in the model.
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

        // ProcessApp has no Ingestions collection, matching the link that Up removes. Ingestions
        // are reached through Stages.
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

        // Stage.Ingestions is the inverse of the required StageId relationship on Ingestion, which
        // is the path from an app to its ingestions after this migration.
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
