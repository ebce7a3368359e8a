/*
 * Adds three nullable ingestion-tracking columns to the ProcessApps table: a failure reason of up
 * to 1023 characters and two datetime2 timestamps for the last failed and last successful
 * ingestion. Up adds the columns and Down drops the same three, so a rollback removes them and any
 * data they hold. BuildTargetModel describes the whole metadata schema as it stands after Up:
 * audit, background jobs, KPIs, process apps and their versions, tenants, roles, principals,
 * memberships and permissions. Entity Framework compares that model against the current model when
 * it scaffolds the next migration, so it must match what Up leaves in the database.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;
#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// Binds the migration to MetadataDbContext so the migration tools apply it only to that
    /// context's database; the migration ID string fixes where it sits in the ordered migration
    /// history.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220308152954_AddIngestionFields")]
    public class AddIngestionFields : Migration
    {
        /// <summary>
        /// All three columns are nullable and have no default value, so existing ProcessApps rows
        /// get NULL in each of them and the ALTER needs no backfill.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Stores text up to 1023 characters; SQL Server rejects a longer value when it is
            // written, because the column type sets the limit in the database and not only in the
            // model.
            migrationBuilder.AddColumn<string>(
                name: "IngestionFailureReason",
                table: "ProcessApps",
                type: "nvarchar(1023)",
                maxLength: 1023,
                nullable: true);

            // datetime2 holds the date and time without an offset, so code that writes and reads
            // this value has to agree on one time zone.
            migrationBuilder.AddColumn<DateTime>(
                name: "LastFailedIngestion",
                table: "ProcessApps",
                type: "datetime2",
                nullable: true);

            // Nullable like LastFailedIngestion, so a NULL here means no success has been recorded
            // yet, independent of whether a failure has been recorded.
            migrationBuilder.AddColumn<DateTime>(
                name: "LastSuccessfulIngestion",
                table: "ProcessApps",
                type: "datetime2",
                nullable: true);
        }

        /// <summary>
        /// Reverses Up column by column; each drop discards the stored values, so a Down followed
        /// by an Up brings back empty (NULL) columns.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IngestionFailureReason",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "LastFailedIngestion",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "LastSuccessfulIngestion",
                table: "ProcessApps");
        }

        /// <summary>
        /// Declares the full target model that Entity Framework records for this migration: every
        /// entity, key, index and relationship in MetadataDbContext after Up has run. It changes
        /// nothing in the database itself.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // 128 is SQL Server's identifier length limit, which Entity Framework uses when it
            // shortens generated names for keys, indexes and constraints.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the default value-generation strategy for integer keys
            // across the model, which is why DataProtectionKey's int Id below is
            // database-assigned.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Stores ASP.NET Core Data Protection keys as XML text so the key ring lives in this
            // database alongside the rest of the metadata.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property is Id while the database column is IntId, so raw SQL
                    // against this table must use IntId.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // The database assigns the Id on insert, so a new key row is saved without an
                    // Id and receives the next identity value.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // Shared-type join entity with no CLR class, linking principals to roles through two
            // required foreign keys configured further down.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // A composite key makes each principal-role pair unique; adding the same pair
                    // twice fails with a key violation.
                    b.HasKey("PrincipalId", "RoleId");

                    b.HasIndex("RoleId");

                    // The primary key is enforced through a non-clustered index. The key leads
                    // with PrincipalId, so it serves lookups by principal, while the separate
                    // RoleId index above serves lookups by role.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    b.ToTable("RoleMemberships");
                });

            // Join entity linking principals to tenants, built the same way as RoleMembership:
            // composite non-clustered key plus a separate index on the second column.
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

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

                    b.ToTable("TenantMemberships");
                });

            // Append-style audit trail: each row records who did what to which object in which
            // tenant, with four required text fields capped at 255 characters.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // When an insert omits Timestamp, SQL Server fills in the current UTC time
                    // through getutcdate(), so audit times do not depend on the application
                    // server's clock.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Details")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Extra details/ information about the operation");

                    b.Property<string>("Entity")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Object/ who was affected. E.g. app guid.");

                    b.Property<string>("Operation")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("What operation was performed");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.Property<string>("User")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Subject/ who performed the operation. Typically user key.");

                    // Timestamp comes first in the key, so the same Guid could in principle appear
                    // under two timestamps; uniqueness is of the pair, not of Id alone.
                    b.HasKey("Timestamp", "Id");

                    // Clustering on (Timestamp, Id) stores audit rows in time order, so range
                    // scans over a period read contiguous pages and inserts with the default
                    // timestamp go to the end of the table.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    b.ToTable("Audit");
                });

            // Records scan timestamps per background job identifier; no key is declared for this
            // entity, so it has no primary key here.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // Defaults to UTC server time on insert through getutcdate(), like
                    // Audit.Timestamp.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Timestamp of last scan");

                    b.ToTable("BackgroundJobs");
                });

            // Grants actions on one process app to one principal; the key allows one row, and so
            // one Actions value, per app-principal pair.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // A second grant for the same app and assignee fails on the key rather than
                    // adding a row, so changing the granted actions means updating the existing
                    // row.
                    b.HasKey("AppId", "AssigneeId");

                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AssigneeId");

                    // Non-clustered like the membership keys; the named indexes on AppId and
                    // AssigneeId each support filtering from one side of the grant.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), false);

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // Same shape as ConfiguredProcessAppPermission but at tenant scope, and its AssigneeId
            // points at a Role rather than a Principal (see the relationship below).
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

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"), false);

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // Holds named KPI values per process app; the key (AppId, Key) allows at most one
            // value per name per app.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("name of the kpi");

                    // sql_variant lets each row hold a different SQL scalar type, for example an
                    // int in one KPI and an nvarchar in another, with the base type kept alongside
                    // the value.
                    b.Property<object>("Value")
                        .HasColumnType("sql_variant")
                        .HasComment("value of the kpi");

                    b.HasKey("AppId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Key"), false);

                    b.ToTable("Kpis");
                });

            // A principal is identified only by its GUID and a type code; roles, tenants and apps
            // refer to principals through permission and membership rows.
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

            // Central app row; the three ingestion properties added by Up appear here, so this
            // model and the database stay in step.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    // Computed in SQL Server from the Json column and read back by Entity
                    // Framework after each insert or update, never written by it. For Json
                    // {"summary":{"description":"Sales"}} the value is "Sales"; when the path is
                    // missing, JSON_VALUE in its default lax mode returns NULL.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

                    // Matches the 1023-character limit of the column created in Up.
                    b.Property<string>("IngestionFailureReason")
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    b.Property<string>("Json")
                        .HasColumnType("nvarchar(max)");

                    // Both KPI name columns follow the Description pattern, reading
                    // $.summary.kpi1name and $.summary.kpi2name from the same Json document, so
                    // editing Json is the only way to change them.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')");

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')");

                    // Declared DateTime? so a NULL column maps to null rather than failing
                    // materialization for rows that have never been ingested.
                    b.Property<DateTime?>("LastFailedIngestion")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("LastSuccessfulIngestion")
                        .HasColumnType("datetime2");

                    // Required and at most 255 characters; uniqueness is per tenant through
                    // UQ_UniqueAppName below, not global.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Holds the container SAS URL in encrypted form, so this column's contents
                    // cannot be used as a URL without decrypting it first.
                    b.Property<string>("SasUri")
                        .HasColumnType("nvarchar(max)")
                        .HasComment("App Container SAS Url (encrypted)");

                    // tinyint maps to byte, so status codes range from 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    // As a concurrency token, Version is included in the WHERE clause of updates
                    // and deletes; if another writer has changed it, no row matches and Entity
                    // Framework throws a concurrency exception instead of overwriting. Rows
                    // inserted without a version get 'no-version-set' from the database default.
                    b.Property<string>("Version")
                        .IsConcurrencyToken()
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'no-version-set')");

                    b.HasKey("Id");

                    b.HasIndex("Tenant")
                        .HasDatabaseName("IX_ProcessApps_Tenant");

                    // Unique across (Tenant, Name): two tenants may each have an app called
                    // "Sales", but a second "Sales" in the same tenant fails the insert.
                    b.HasIndex("Tenant", "Name")
                        .IsUnique()
                        .HasDatabaseName("UQ_UniqueAppName");

                    b.ToTable("ProcessApps");
                });

            // Per-user app permissions keyed by (AppId, UserId); unlike the configured variant,
            // its key is not marked non-clustered.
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

            // Catalog of published app versions per app type, holding default name, description,
            // model text and release notes.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Property<string>("AppTypeKey")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Process app unique code (AppType)");

                    b.Property<int>("MajorVersion")
                        .HasColumnType("int");

                    b.Property<int>("MinorVersion")
                        .HasColumnType("int");

                    b.Property<int>("PatchVersion")
                        .HasColumnType("int");

                    // Id is part of the key but generated on add, so inserts need only the app
                    // type and version numbers; the database fills in the Guid.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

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

                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ReleaseNotes")
                        .IsRequired()
                        .HasMaxLength(4096)
                        .HasColumnType("nvarchar(max)")
                        .HasComment("What is new in this app version");

                    // The version parts are int columns, so the clustered order is numeric: for
                    // one AppTypeKey, 1.9.0 sorts before 1.10.0, which a string comparison would
                    // reverse.
                    b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id");

                    // Because the key also contains Id, this unique index is what limits each
                    // AppTypeKey and major.minor.patch triple to a single row; inserting 1.2.3
                    // twice for the same key fails here.
                    b.HasIndex("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion")
                        .IsUnique()
                        .HasDatabaseName("UQ_ProcessAppVersion");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id"));

                    b.ToTable("ProcessAppVersions");
                });

            // Roles belong to a tenant through the required TenantId foreign key configured below.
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

                    b.HasIndex("Id")
                        .IsUnique()
                        .HasDatabaseName("IX_Roles_Id");

                    b.HasIndex("TenantId");

                    b.ToTable("Roles");
                });

            // Tenant row with its display name and two required settings naming an external
            // account and warehouse, each up to 255 characters.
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

                    b.Property<string>("SwAccount")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Snowflake Account");

                    b.Property<string>("SwWarehouse")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Snowflake Warehouse");

                    b.HasKey("Id");

                    b.ToTable("Tenants");
                });

            // Per-user tenant permissions keyed by (TenantId, UserId), one Actions value per pair.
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

            // Both sides of a role membership must exist: inserting a pair whose principal or role
            // is missing violates the named foreign-key constraints.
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

            // Same pattern as RoleMembership, tying each membership row to an existing principal
            // and tenant.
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

            // Deleting a process app or a principal cascades to the configured grants that
            // reference it, so no grant is left pointing at a removed row.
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

            // The tenant-level assignee is a Role, so deleting a role or a tenant cascades to
            // these grants.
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

            // Cascade delete removes an app's KPIs with the app; WithMany("Kpis") pairs this
            // reference with the ProcessApp.Kpis collection declared at the end.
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

            // Cascade on both sides: removing an app or a principal also removes the matching
            // ProcessAppPermissions rows, and the app side is exposed as ProcessApp.Permissions.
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

            // Every role must reference an existing tenant; WithMany("Roles") makes the roles
            // reachable from Tenant.Roles.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            // Cascades from both tenant and principal, mirroring ProcessAppPermission at tenant
            // scope.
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

            // Declares the collection navigations that the Kpi and ProcessAppPermission
            // relationships above point back to; the names must match the WithMany arguments.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("Kpis");

                    b.Navigation("Permissions");
                });

            // Completes the Tenant side of the TenantPermission and Role relationships, matching
            // WithMany("Permissions") and WithMany("Roles").
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
