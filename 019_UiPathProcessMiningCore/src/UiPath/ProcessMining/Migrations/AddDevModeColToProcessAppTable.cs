/*
 * Adds a non-nullable DevMode flag column to the ProcessApps table, and can remove it again, as
 * one step in the ordered schema history of MetadataDbContext. EF Core calls Up when applying this
 * step and Down when rolling back past it. The two are inverses, except that Down discards
 * whatever DevMode values the rows held. BuildTargetModel shares no state with them: through the
 * fluent model builder it describes every table, key, index and relationship the context has once
 * Up has run, including the new column with the same type, default and comment that Up uses. It
 * first declares each entity's columns and keys, then the relationships between entities, and last
 * the collection navigations on the principal side.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this step to MetadataDbContext only. The identifier string sets
    /// where the step sorts among the context's other migrations, and it is the value EF Core
    /// records in its migrations history table once Up has succeeded.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220724064031_AddDevModeColToProcessAppTable")]
    public class AddDevModeColToProcessAppTable : Migration
    {
        /// <summary>
        /// Runs once when the database is moved forward past this step; the history table entry
        /// keeps it from running a second time.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so the default is what lets the column be added to a table
            // that already has rows: every existing app gets false rather than the statement
            // failing. New inserts that leave the column out also get false.
            migrationBuilder.AddColumn<bool>(
                name: "DevMode",
                table: "ProcessApps",
                type: "bit",
                nullable: false,
                defaultValue: false,
                comment: "If DevMode set to true the Application used as development environment");
        }

        /// <summary>
        /// Reverses Up when the database is rolled back to the previous migration. It assumes Up
        /// has run, so the DevMode column exists to be dropped.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column permanently loses any true values set on apps; re-applying Up
            // later brings every row back as false.
            migrationBuilder.DropColumn(
                name: "DevMode",
                table: "ProcessApps");
        }

        /// <summary>
        /// Describes the whole model as it stands after Up, not only the change this step makes. It
        /// must agree with Up and Down; for example, the DevMode property below carries the same
        /// bit type, false default and comment that Up writes to the database.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // A maximum identifier length of 128 matches SQL Server's limit on the length of names
            // for tables, columns, keys and indexes.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the default way integer keys are generated in this model,
            // which the two UseIdentityColumn calls below rely on.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Storage for the ASP.NET Core data protection key ring, mapped here so it lives in
            // the same database as the metadata tables.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property is named Id, but the database column is IntId; queries
                    // written in SQL must use the column name.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // The database assigns the key through IDENTITY, so new keys are inserted
                    // without an Id value and EF reads the generated one back.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // A join entity with no CLR class, named only by string, linking principals to roles;
            // both of its columns are foreign keys declared further down.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // The composite key means a principal can hold a given role only once;
                    // inserting the same pair twice violates the key.
                    b.HasKey("PrincipalId", "RoleId");

                    // The key is nonclustered, so the table's physical row order is not tied to
                    // this key.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // The composite key already serves lookups by PrincipalId, its leading column,
                    // so only RoleId needs its own index for finding all members of a role.
                    b.HasIndex("RoleId");

                    // Passing a null schema places the table in the database's default schema.
                    b.ToTable("RoleMemberships", (string)null);
                });

            // Join entity linking principals to tenants, shaped like RoleMembership: a
            // nonclustered pair key and a separate index on the second column, TenantId.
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

                    // Lookups by PrincipalId use the leading column of the key, so only TenantId
                    // is indexed separately.
                    b.HasIndex("TenantId");

                    b.ToTable("TenantMemberships", (string)null);
                });

            // Audit trail of actions. Category, Action, Entity, Details and DetailsJSON are all
            // required, so every insert must supply each of them.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // ValueGeneratedOnAdd together with the SQL default means that when Timestamp
                    // is left at its CLR default, EF omits it from the insert and SQL Server
                    // stores the current UTC time.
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

                    b.Property<string>("Entity")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Object/ who was affected. E.g. app guid.");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.Property<Guid>("User")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Subject/ who performed the action.");

                    // Timestamp leads the key and Id makes it unique, so two audit rows written in
                    // the same instant are still distinct as long as their Ids differ.
                    b.HasKey("Timestamp", "Id");

                    // Clustering on (Timestamp, Id) stores audit rows in time order, which suits
                    // appending new entries and reading ranges of time.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    b.ToTable("Audit", (string)null);
                });

            // Records, per job identifier, when that job last scanned. No key is declared for this
            // entity here.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // If the scan time is left unset on insert, the database fills in the current
                    // UTC time.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasComment("Timestamp of last scan")
                        .HasDefaultValueSql("(getutcdate())");

                    b.ToTable("BackgroundJobs");
                });

            // Permission grants on a single process app, given to a principal (the Assignee
            // relationship is declared further down).
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    // Actions is stored as a plain int; this model puts no range or check on it.
                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // One row per app and assignee pair, so changing a grant means updating
                    // Actions on the existing row, not adding a second row.
                    b.HasKey("AppId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), false);

                    // Each key column gets its own named index, so listing the grants of one app
                    // and the grants of one assignee both avoid a full scan.
                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // Tenant-wide permission grants; unlike the app-level table above, the Assignee
            // declared further down is a Role, not a Principal.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // One grant row per tenant and role pair, with a nonclustered key and a
                    // separate named index on each of the two columns.
                    b.HasKey("TenantId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"), false);

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // Named KPI values per app; each app can have at most one row per Key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("name of the kpi");

                    // sql_variant lets a single column hold values of different SQL types, so
                    // Value maps to object and readers must check the runtime type they get back.
                    b.Property<object>("Value")
                        .HasColumnType("sql_variant")
                        .HasComment("value of the kpi");

                    // AppId leads the key, so fetching all KPIs of one app is a range read on the
                    // key.
                    b.HasKey("AppId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Key"), false);

                    b.ToTable("Kpis");
                });

            // A user or group identity referenced by the membership, permission, edit, publication
            // and user data tables.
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

            // The central process app row, keyed by Id and owned by a Tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // AppTypeVersion is required, but the database default is used when EF leaves
                    // it unset on insert.
                    b.Property<string>("AppTypeVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)")
                        .HasDefaultValue("");

                    // Description is computed by SQL Server from the Json column and is never
                    // written by EF; it is re-read after each insert and update. For example, Json
                    // of {"summary":{"description":"Orders"}} yields Orders, and a null Json or a
                    // missing path yields NULL.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

                    b.Property<bool>("Detached")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasComment("Indication that the app Bound to tenant and App specific DBT")
                        .HasDefaultValue(false);

                    // This mirrors the column Up adds: when EF inserts an app without setting
                    // DevMode, the database default makes it false.
                    b.Property<bool>("DevMode")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasComment("If DevMode set to true the Application used as development environment")
                        .HasDefaultValue(false);

                    b.Property<string>("IngestionFailureReason")
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    b.Property<string>("Json")
                        .HasColumnType("nvarchar(max)");

                    // Like Description, Kpi1Name and Kpi2Name are read-only values pulled from the
                    // summary object inside Json; changing Json is the only way to change them.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')");

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')");

                    b.Property<DateTime?>("LastFailedIngestion")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("LastSuccessfulIngestion")
                        .HasColumnType("datetime2");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<Guid?>("PublishedProcessAppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("SasUri")
                        .HasColumnType("nvarchar(max)")
                        .HasComment("App Container SAS Url (encrypted)");

                    // Status is a tinyint, so it holds values from 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    // Apps inserted without a Version get the literal no-version-set from the
                    // database.
                    b.Property<string>("Version")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'no-version-set')");

                    b.HasKey("Id");

                    // Supports listing every app that belongs to one tenant.
                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // Names are unique per tenant only: two apps in one tenant cannot share a
                    // Name, but apps in different tenants can.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // The edit history of an app. Each row stores one edit as JSON in Data, along with its
            // type, the user who made it and when.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Version comes from a table-wide IDENTITY, not a per-app counter. If app A's
                    // edit gets 1, app B's gets 2 and app A's next gets 3, A's versions rise but
                    // have gaps.
                    b.Property<int>("Version")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    // Because the database assigns Version, an edit's full key (AppId, Version) is
                    // only known after the insert has completed.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"));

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

                    b.Property<Guid>("UserId")
                        .HasColumnType("uniqueidentifier");

                    // The clustered key keeps each app's edits together in version order, so
                    // reading an app's history is a single range read.
                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppEdits");
                });

            // Per-app permissions for a principal. Like ConfiguredProcessAppPermission, it holds
            // one Actions value per pair, but its key is left at the default clustering.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // One row per app and user pair, with separate named indexes on each column
                    // below.
                    b.HasKey("AppId", "UserId");

                    b.HasIndex(new[] { "AppId" }, "IX_ProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "UserId" }, "IX_ProcessAppPermissions_UserId");

                    b.ToTable("ProcessAppPermissions");
                });

            // Records that an app edit was published, by whom, and when.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Version here is not generated: it must equal an existing edit's Version for
                    // the same AppId, because (AppId, Version) is also the foreign key to that
                    // edit.
                    b.Property<int>("Version")
                        .HasColumnType("int");

                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<Guid>("UserId")
                        .HasColumnType("uniqueidentifier");

                    // Sharing the key with ProcessAppEdit makes the link one-to-one: an edit can
                    // be published at most once.
                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppPublishHistory");
                });

            // Published versions of an app type, kept separately for each tenant and told apart by
            // their publish time.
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

                    // When PublishTime is left unset on insert, SQL Server stamps the current UTC
                    // time, and that value becomes part of the key.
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

                    // Publish time is part of the clustered key, so an app type's versions for one
                    // tenant are stored in order of publication.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                    // Indexes the VersionIsCurrent flag next to the app type and tenant, to find
                    // the current version(s) without scanning every published version.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    // The same version string cannot be published twice for one app type in one
                    // tenant, even though the primary key would allow it at a different
                    // PublishTime.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Roles belong to one tenant through TenantId, and ConfiguredTenantPermission grants
            // permissions to them.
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

            // Tenant row holding its name and its warehouse settings; roles and tenant permissions
            // hang off it.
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

                    // SwAccount is required but has a database default, so inserts that leave it
                    // unset still succeed; SwWarehouse has no default and must always be supplied.
                    b.Property<string>("SwAccount")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Snowflake Account")
                        .HasDefaultValue("");

                    b.Property<string>("SwWarehouse")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Snowflake Warehouse");

                    b.HasKey("Id");

                    b.ToTable("Tenants");
                });

            // Tenant-level permissions given directly to a principal, unlike
            // ConfiguredTenantPermission, which targets roles.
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

            // A per-principal key and value store; Value must hold JSON.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the Principal owning the value");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Key used to retrieve the value");

                    // Value is required, so an entry cannot hold NULL; removing a value means
                    // deleting its row.
                    b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("NVARCHAR(MAX)")
                        .HasComment("Any valid JSON");

                    // A principal has at most one value per Key, and entries are found by the
                    // pair.
                    b.HasKey("PrincipalId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                    b.ToTable("UserData");
                });

            // Relationships start here, after every entity type has been declared above, because
            // HasOne refers to those types by name. These two foreign keys have no navigation
            // properties, since RoleMembership has no CLR class.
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

            // Both sides are required, so a membership row cannot exist without its principal and
            // its tenant.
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

            // Deleting either the app or the assignee principal cascades and removes the grant row
            // along with it.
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

            // Here the assignee is a Role, so deleting a role or a tenant removes that
            // tenant-level grant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    // The property is still named AssigneeId, but it points at Roles and not at
                    // Principals.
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

            // Deleting an app cascades to its KPIs, and the app reaches them through its Kpis
            // collection.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Kpis")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_Kpis_AppId_ProcessApps_Id");

                    b.Navigation("App");
                });

            // Deleting an app removes its edits, and deleting the principal who made an edit also
            // removes that edit.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Edits")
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

            // App permissions disappear together with their app or with the user they were given
            // to.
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

            // Publications cascade from both their app and their user, like edits do.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Publications")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The one-to-one link to the edit reuses the key columns as the foreign key.
                    // NoAction means deleting an edit that still has a publication is refused by
                    // the constraint, instead of the publication being removed with it.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                        .WithOne("Publication")
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Edit");

                    b.Navigation("User");
                });

            // The constraint name refers to a TenantKey column, while the foreign key itself is
            // TenantId; the name is only a label, and what matters is that it matches the
            // database.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            // Tenant permissions are removed with their tenant or their principal.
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

            // Deleting a principal deletes all of its user data entries.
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

            // The remaining blocks declare the collection side of relationships set up above;
            // these are separate calls on entities already configured, so they add to those
            // entities rather than replacing them.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
                {
                    b.Navigation("UserData");
                });

            // Edits, Kpis, Permissions and Publications are the collections on ProcessApp that
            // match the WithMany names used in the relationships above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("Edits");

                    b.Navigation("Kpis");

                    b.Navigation("Permissions");

                    b.Navigation("Publications");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Navigation("Publication");
                });

            // Permissions and Roles on Tenant correspond to the WithMany names in TenantPermission
            // and Role.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
