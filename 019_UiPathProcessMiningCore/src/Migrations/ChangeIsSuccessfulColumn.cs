/*
 * Records one schema change to the Ingestions table and the full model it produces. Up swaps how
 * the stored computed column IsSuccessful is derived: before, a row counted as successful when
 * FailureReason was NULL; after, only when Status equals 2. Down puts the FailureReason formula
 * back, so the two methods must stay exact mirrors. BuildTargetModel describes every entity as it
 * stands after Up, in three passes over the ModelBuilder: columns, keys, indexes and tables first;
 * then foreign keys and reference navigations; then collection navigations. EF Core compares a
 * later model against this one to work out the next schema change.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations;

/// <inheritdoc />
[DbContext(typeof(MetadataDbContext))]
[Migration("20230213100047_ChangeIsSuccessfulColumn")]
public class ChangeIsSuccessfulColumn : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The old* arguments restate the current definition so the provider can see that only the
        // computed SQL changes and Down can reverse it. Worked rows: Status 2 with a non-null
        // FailureReason went from 0 to 1; Status 3 with a NULL FailureReason went from 1 to 0.
        // Rows are recomputed by SQL Server, not by application code. The composite index on
        // AppId, IsSuccessful and LastUpdated groups rows by this value, so queries through it now
        // split rows by Status rather than by FailureReason.
        migrationBuilder.AlterColumn<bool>(
            name: "IsSuccessful",
            table: "Ingestions",
            type: "bit",
            nullable: false,
            computedColumnSql: "CAST(IIF([Status] = 2, 1, 0) AS BIT)",
            stored: true,
            oldClrType: typeof(bool),
            oldType: "bit",
            oldComputedColumnSql: "CAST(IIF([FailureReason] IS NULL, 1, 0) AS BIT)",
            oldStored: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Exact inverse of Up: the new and old formulas trade places, and type, nullability and
        // stored stay the same. After rolling back, a row's success again depends only on whether
        // FailureReason is NULL, whatever its Status. If Up's arguments are edited, these must be
        // edited to match, or rolling back leaves a different column from the one Up replaced.
        migrationBuilder.AlterColumn<bool>(
            name: "IsSuccessful",
            table: "Ingestions",
            type: "bit",
            nullable: false,
            computedColumnSql: "CAST(IIF([FailureReason] IS NULL, 1, 0) AS BIT)",
            stored: true,
            oldClrType: typeof(bool),
            oldType: "bit",
            oldComputedColumnSql: "CAST(IIF([Status] = 2, 1, 0) AS BIT)",
            oldStored: true);
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // MaxIdentifierLength 128 is the SQL Server limit on identifier names, so EF shortens any
        // key, index or constraint name it builds for itself that would run longer.
        modelBuilder
            .HasAnnotation("ProductVersion", "7.0.2")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Model-wide default for SQL Server identity columns: seed 1, step 1. Only the integer
        // keys marked below use it.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

        // Rows of the ASP.NET Core Data Protection key store. Id is an int identity, but its
        // column is named IntId, so raw SQL must use IntId. FriendlyName and Xml are unbounded
        // nvarchar and may hold NULL, because neither is marked required.
        modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
        {
            b.Property<int>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("int")
                .HasColumnName("IntId");

            // Restates identity seed 1 and step 1 for this property. Inserts leave Id unset and
            // read the database value back.
            SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

            b.Property<string>("FriendlyName")
                .HasColumnType("nvarchar(max)");

            b.Property<string>("Xml")
                .HasColumnType("nvarchar(max)");

            b.HasKey("Id");

            RelationalEntityTypeBuilderExtensions.ToTable(b, "DataProtectionKeys");
        });

        // Entity named without a namespace and built only from two Guid columns and their keys. It
        // links principals to roles. The composite key allows each (PrincipalId, RoleId) pair
        // once; a duplicate insert fails with a key violation.
        modelBuilder.Entity("RoleMembership", b =>
        {
            b.Property<Guid>("PrincipalId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Principal GUID");

            b.Property<Guid>("RoleId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Role GUID");

            b.HasKey("PrincipalId", "RoleId");

            // The primary key is nonclustered, so the table's row order is not set by this key.
            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

            // The key leads with PrincipalId, which helps lookups by principal. Lookups by RoleId
            // alone need this separate index.
            b.HasIndex("RoleId");

            RelationalEntityTypeBuilderExtensions.ToTable(b, "RoleMemberships", (string)null);
        });

        // Same shape as RoleMembership, for principals and tenants: one row per (PrincipalId,
        // TenantId) pair, a nonclustered key, and a separate TenantId index for lookups that start
        // from the tenant.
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

            RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantMemberships", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
        {
            // Timestamp leads the key, and getutcdate() fills it in the database when EF sends no
            // value. Rows therefore sort by UTC insert time.
            b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            // A Guid key part marked ValueGeneratedOnAdd gets its value from EF on the client when
            // the caller leaves it empty. Two audit rows written in the same clock tick stay
            // distinct through this column.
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

            // Entity, Tenant and User are non-nullable Guids with no foreign key declared anywhere
            // in this model. The database therefore does not check that they refer to existing
            // rows, and deleting an app or principal leaves its audit rows in place.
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

            // Clustered on (Timestamp, Id): new rows mostly go at the end of the table, and range
            // scans by time read neighbouring pages.
            b.HasKey("Timestamp", "Id");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

            RelationalEntityTypeBuilderExtensions.ToTable(b, "Audit", (string)null);
        });

        // Stores one scan timestamp per job identifier. No key is configured in this block.
        // ScanTimestamp falls back to the database's UTC time when EF sends none.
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

            RelationalEntityTypeBuilderExtensions.ToTable(b, "BackgroundJobs");
        });

        // Permission grants per app and assignee. Actions is a plain int with no constraint on its
        // values. Unlike ProcessAppPermission below, the assignee here is linked further down to
        // Principal, and both links cascade.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            b.HasKey("AppId", "AssigneeId");

            // Nonclustered composite key. The two named single-column indexes serve lookups by app
            // alone and by assignee alone. The AppId index repeats the key's leading column but is
            // kept under its own name.
            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), false);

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

            // One row per field ID in an app. FieldId is capped at 255 characters, and the
            // assignments table repeats this cap because it points at this key.
            b.HasKey("AppId", "FieldId");

            b.HasIndex("AppId");

            RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredRestrictedFields");
        });

        // Links an assignee to one restricted field of an app. The three-part key allows each
        // (AppId, FieldId, AssigneeId) once. (AppId, FieldId) must also match a
        // ConfiguredRestrictedField row, through the composite foreign key set up further down.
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

        // A named rule set belonging to an app. Id is the key. The unique (AppId, Name) index
        // means names must differ within one app but may repeat across apps. Inserting a second
        // set named the same for the same app fails.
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

            // The CLR property is Model, but the column is Json. Raw SQL and the model use
            // different names for the same data.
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

            RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredSetOfRules");
        });

        // Assignee per rule set. The key leads with SetOfRulesId, so lookups by assignee use the
        // separate AssigneeId index.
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

        // Permissions per tenant and assignee. The assignee foreign key set up below points to
        // Role, not Principal, so AssigneeId here holds role IDs.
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

            b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

            b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

            RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredTenantPermissions");
        });

        // Cache rows keyed by a string of up to 900 characters. The value is binary and required.
        // AbsoluteExpiration and SlidingExpirationInSeconds are both nullable, while ExpiresAtTime
        // is always set. The ExpiresAtTime index lets queries find rows by expiry time without
        // scanning the table.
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

            RelationalEntityTypeBuilderExtensions.ToTable(b, "DistributedCache");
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

            // FailureReason is nullable and capped at 1023 characters. After Up it no longer feeds
            // IsSuccessful, so a row can be successful and still carry a reason.
            b.Property<string>("FailureReason")
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)");

            // Must match Up's computedColumnSql and stored flag exactly. If they differ, the next
            // model diff sees a change that was never intended. ValueGeneratedOnAddOrUpdate makes
            // EF leave the column out of writes and read it back after each insert or update, so
            // setting it in code has no effect on the database.
            b.Property<bool>("IsSuccessful")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("bit")
                .HasComputedColumnSql("CAST(IIF([Status] = 2, 1, 0) AS BIT)", true);

            b.Property<string>("Kpis")
                .HasColumnType("nvarchar(max)");

            b.Property<DateTime>("LastUpdated")
                .HasColumnType("datetime2");

            // Status is a plain int. After Up, the value 2 is what turns IsSuccessful on; other
            // values leave it off.
            b.Property<int>("Status")
                .HasColumnType("int");

            b.HasKey("Id");

            b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

            // The included columns are copied into the index leaf pages. A query that filters on
            // AppId, IsSuccessful and LastUpdated and reads FailureReason, DetailsJson or Kpis can
            // be answered from the index without visiting the base table, at the cost of storing
            // those wide values twice.
            SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), "FailureReason", "DetailsJson", "Kpis");

            RelationalEntityTypeBuilderExtensions.ToTable(b, "Ingestions");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
        {
            // KPI values per ingestion. The key (IngestionId, Key) allows each name once per
            // ingestion. AppId is stored here too but has no foreign key in this model.
            b.Property<Guid>("IngestionId")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("Key")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("name of the kpi");

            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            // A sql_variant column mapped to object lets one column hold differently typed values.
            // Readers must check the runtime type of what comes back.
            b.Property<object>("Value")
                .HasColumnType("sql_variant")
                .HasComment("value of the kpi");

            b.HasKey("IngestionId", "Key");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("IngestionId", "Key"), false);

            RelationalEntityTypeBuilderExtensions.ToTable(b, "Kpis");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
        {
            // Principal rows hold only an ID and an int Type. Memberships, permissions, edits and
            // user data all point here.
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

            // Required, yet it has a database default. EF leaves the column out of the INSERT
            // while the property is still null, and the database fills it in.
            b.Property<string>("AppTypeVersion")
                .IsRequired()
                .ValueGeneratedOnAdd()
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)")
                .HasDefaultValue("");

            // Description is computed and stored from the Json column with JSON_VALUE at
            // $.summary.description, and EF only reads it. When the path is missing, JSON_VALUE in
            // its default lax mode yields NULL, so Description is NULL too. Kpi1Name and Kpi2Name
            // below work the same way with their own paths.
            b.Property<string>("Description")
                .ValueGeneratedOnAddOrUpdate()
                .HasColumnType("nvarchar(max)")
                .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

            // DevMode defaults to false in the database when EF sends no value. Because false is
            // also the CLR default, EF treats an explicit false like an unset value and lets the
            // database default apply.
            b.Property<bool>("DevMode")
                .ValueGeneratedOnAdd()
                .HasColumnType("bit")
                .HasDefaultValue(false)
                .HasComment("If DevMode set to true the Application used as development environment");

            // FailedIngestionId, LastIngestionId and SuccessfulIngestionId are nullable pointers
            // to Ingestion rows. Each has a unique filtered index below, and each is a one-to-one
            // link with NoAction on delete.
            b.Property<Guid?>("FailedIngestionId")
                .HasColumnType("uniqueidentifier");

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

            // Nullable, yet it gets the database's UTC time on insert when EF sends none.
            b.Property<DateTime?>("LastAppStatusChange")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            b.Property<Guid?>("LastIngestionId")
                .HasColumnType("uniqueidentifier");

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

            // Stored as tinyint, so values range from 0 to 255. This is separate from
            // Ingestion.Status, which is an int.
            b.Property<byte>("Status")
                .HasColumnType("tinyint");

            b.Property<Guid?>("SuccessfulIngestionId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("Tenant")
                .HasColumnType("uniqueidentifier");

            b.HasKey("Id");

            // The filter restricts uniqueness to non-null rows. Any number of apps may have no
            // failed ingestion, but two apps can never point at the same ingestion.
            // LastIngestionId and SuccessfulIngestionId follow the same rule.
            b.HasIndex("FailedIngestionId")
                .IsUnique()
                .HasFilter("[FailedIngestionId] IS NOT NULL");

            b.HasIndex("LastIngestionId")
                .IsUnique()
                .HasFilter("[LastIngestionId] IS NOT NULL");

            b.HasIndex("SuccessfulIngestionId")
                .IsUnique()
                .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

            b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

            // App names are unique per tenant: inserting a second app with the same Tenant and
            // Name fails. The plain Tenant index serves tenant-only lookups.
            b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                .IsUnique();

            RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessApps");
        });

        // Edit history per app, with its key on (AppId, Version).
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Identifier of the corresponding app");

            b.Property<int>("Version")
                .ValueGeneratedOnAdd()
                .HasColumnType("int");

            // Version is an identity column shared by the whole table, not counted per app. Worked
            // example: edits saved for app A, then B, then A get versions 1, 2 and 3, so A holds 1
            // and 3. Versions within one app increase but can have gaps.
            SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"), 1L, 1);

            b.Property<string>("Data")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasComment("Contains the edit that is done in JSON");

            b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            b.Property<string>("Type")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("The type of edit that is done");

            // UserId is nullable because the link to Principal below uses SetNull. Deleting a
            // principal keeps its edits and clears this column.
            b.Property<Guid?>("UserId")
                .HasColumnType("uniqueidentifier");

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

            b.HasIndex(new[] { "AppId" }, "IX_ProcessAppPermissions_AppId");

            b.HasIndex(new[] { "UserId" }, "IX_ProcessAppPermissions_UserId");

            RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPermissions");
        });

        // A publication record per app version, in the ProcessAppPublishHistory table. Version is
        // not generated here. It must name an existing ProcessAppEdit, because (AppId, Version) is
        // also the foreign key to that edit.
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

            RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPublishHistory");
        });

        // Published versions of an app type per tenant. The clustered key is (AppTypeKey, Tenant,
        // PublishTime), so two publishes of one type for one tenant need different PublishTime
        // values. Tenant and PublishTime both have database defaults used when EF sends none. Id
        // is generated on add but is not the key.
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

            // The explicit store type nvarchar(max) sets the column. The 4096 length is kept in
            // the model only and does not limit the column. ReleaseNotes below works the same way.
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

            // Version is bounded at 450 characters, so it can take part in the unique index with
            // the other key columns. The index rejects a repeated version string for the same type
            // and tenant.
            b.Property<string>("Version")
                .IsRequired()
                .HasColumnType("nvarchar(450)");

            b.Property<bool>("VersionIsCurrent")
                .HasColumnType("bit");

            b.HasKey("AppTypeKey", "Tenant", "PublishTime");

            SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

            // Serves lookups for the current version of a type within a tenant. Nothing in this
            // model stops several rows of one type and tenant from having VersionIsCurrent set.
            b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

            b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                .IsUnique();

            RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersions");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
        {
            // Name-value metadata rows for one published version. The first three key columns copy
            // the parent's key and together form the foreign key to ProcessAppVersion.
            b.Property<string>("AppTypeKey")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Process app unique code (AppType)");

            b.Property<Guid>("Tenant")
                .ValueGeneratedOnAdd()
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

            // Unlike in ProcessAppVersion, PublishTime has no default here. Each row must carry
            // the parent's exact PublishTime, or the composite foreign key fails.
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

            b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

            RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersionMetadata");
        });

        // Per-user restricted fields of an app. Each (AppId, FieldId, UserId) appears once, and
        // both AppId and UserId have their own indexes for single-column lookups.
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

        // Roles belong to one tenant through TenantId. Id is the primary key and also has the
        // unique index IX_Roles_Id.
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

        // Keyed on (AppId, UserId), so each user has at most one rule model per app. The model
        // text is stored in the Json column.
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

        // Tenant rows: both Name and SwWarehouse are required and capped at 255 characters.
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

        // Per-user permissions on a tenant. Each (TenantId, UserId) appears once, and Actions is a
        // plain int.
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

        // Per-principal key-value store in the UserData table. Each (PrincipalId, Key) appears
        // once, and Key is capped at 255 characters. Value is unbounded nvarchar and is not
        // checked as JSON by the database.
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

        // The second pass over the entities adds relationships. Every entity needs to be declared
        // above before it can be referenced here. No delete behavior is given for the
        // RoleMembership and TenantMembership links, so EF's default for a required relationship
        // applies to them. Only the constraint names are set explicitly.
        modelBuilder.Entity("RoleMembership", b =>
        {
            RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", null)
                .WithMany()
                .HasForeignKey("PrincipalId")
                .IsRequired(), "FK_RoleMemberships_PrincipalId_Principals_Id");

            RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Role", null)
                .WithMany()
                .HasForeignKey("RoleId")
                .IsRequired(), "FK_RoleMemberships_RoleId_Roles_Id");
        });

        modelBuilder.Entity("TenantMembership", b =>
        {
            RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", null)
                .WithMany()
                .HasForeignKey("PrincipalId")
                .IsRequired(), "FK_TenantMemberships_PrincipalId_Principals_Id");

            RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                .WithMany()
                .HasForeignKey("TenantId")
                .IsRequired(), "FK_TenantMemberships_TenantId_Tenants_Id");
        });

        // Both links cascade. Deleting either the app or the principal removes the matching
        // permission rows.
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

            // This link shares AppId with the ProcessApp link above. Both this table and
            // ConfiguredRestrictedField already cascade from ProcessApp, and a cascade here would
            // give SQL Server two cascade paths from the same parent, which it rejects. With
            // NoAction, a ConfiguredRestrictedField cannot be deleted while assignments still
            // point at it, unless the app itself is being deleted.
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

            // Deleting a rule set removes its assignments, and deleting the app removes the rule
            // set. Removing an app therefore clears both tables.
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
            // AssigneeId here refers to Role. Deleting a role or a tenant removes the matching
            // rows.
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
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany("Ingestions")
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("App");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
        {
            // Kpi rows cascade from Ingestion, which cascades from ProcessApp. Deleting an app
            // removes its ingestions and then their KPIs.
            b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "Ingestion")
                .WithMany()
                .HasForeignKey("IngestionId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Ingestion");
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
        {
            // The three links back to Ingestion are one-to-one with NoAction, while Ingestion
            // already cascades from ProcessApp through AppId. While an app points at an ingestion
            // through any of these columns, deleting that ingestion on its own fails until the
            // pointer is cleared or changed.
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

            // SetNull keeps edit history when a principal is deleted and only clears UserId.
            // Publications below do the same.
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

            // One-to-one from a publication to the edit with the same (AppId, Version). NoAction
            // avoids a second cascade path from ProcessApp, because both tables already cascade
            // from it through AppId. An edit that has a publication cannot be deleted on its own.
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
            // The composite foreign key matches ProcessAppVersion's full three-part key. Deleting
            // a version removes all of its metadata rows.
            RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                .WithMany("MetadataProperties")
                .HasForeignKey("AppTypeKey", "Tenant", "PublishTime")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired(), "FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion");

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
            // Required link from Role to Tenant with an explicit constraint name and no delete
            // behavior given.
            RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                .WithMany("Roles")
                .HasForeignKey("TenantId")
                .IsRequired(), "FK_Roles_TenantKey_Tenants_Id");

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
            // Deleting a principal removes all of its user data entries.
            RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                .WithMany("UserData")
                .HasForeignKey("PrincipalId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired(), "FK_UserDataEntry_PrincipalId_Principal_Id");

            b.Navigation("Principal");
        });

        // The third pass registers collection navigations named in the WithMany and WithOne calls
        // above. Renaming one of those needs a matching change here.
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

        // These collections list what the earlier links attach to ProcessApp: restricted fields
        // and their assignments, rule sets, edits, ingestions, permissions, publications and
        // per-user rule models.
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

        // Tenant exposes its permissions and roles. The memberships and configured permissions
        // link to Tenant without a navigation back.
        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
        {
            b.Navigation("Permissions");

            b.Navigation("Roles");
        });
    }
}
