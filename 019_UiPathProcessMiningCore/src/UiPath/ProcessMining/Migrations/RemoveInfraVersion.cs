/*
 * Drops the InfraVersion column from the ProcessApps table and records the metadata schema as it
 * stands once that drop is applied. Up moves the database forward, and Down reverses it by adding
 * the column back, but the dropped values are not restored. BuildTargetModel does not touch the
 * database. It describes the tables, keys, indexes and relationships of the metadata context after
 * Up, and EF Core compares that description with the current entity model when it builds the next
 * migration. Because of this, the ProcessApp entity in the target model has no InfraVersion
 * property, matching what Up removes.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// Binds the migration to the metadata context. The migration identifier sets where it falls
    /// among the context's other migrations, and EF Core stores it in the migrations history table
    /// once it is applied.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220203170718_RemoveInfraVersion")]
    public class RemoveInfraVersion : Migration
    {
        /// <summary>
        /// Takes the database from the previous schema to the one described by BuildTargetModel. It
        /// issues a single ALTER TABLE that drops the column.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every value stored in InfraVersion is discarded here. Running Down afterwards brings
            // back the column but not the data.
            migrationBuilder.DropColumn(
                name: "InfraVersion",
                table: "ProcessApps");
        }

        /// <summary>
        /// Undoes Up so that the database returns to the previous migration's schema.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column comes back as NOT NULL, so SQL Server needs a default to fill rows that
            // already exist. Every existing ProcessApps row therefore gets 1, whatever value it
            // held before Up ran.
            migrationBuilder.AddColumn<byte>(
                name: "InfraVersion",
                table: "ProcessApps",
                type: "tinyint",
                nullable: false,
                defaultValueSql: "((1))");
        }

        /// <summary>
        /// Snapshot of the model after this migration, used by EF Core for diffing and never run
        /// against the database. Editing it without also changing the entity configuration makes
        /// the next generated migration include spurious or missing operations.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // The 128-character identifier limit is what EF Core uses when it shortens long
            // generated constraint and index names for SQL Server.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.0")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Integer keys that are generated on add default to SQL Server IDENTITY columns.
            // BackgroundTask.Id below relies on this.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Join table addressed only by its string name, with no CLR type behind it. It links
            // principals to roles.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // The composite key lets a principal hold many roles and a role have many
                    // members, while rejecting a second row for the same pair.
                    b.HasKey("PrincipalId", "RoleId");

                    // The primary key is nonclustered, so the table is stored as a heap or under
                    // some other clustered index, and the key only enforces uniqueness.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // PrincipalId leads the composite key, so lookups by RoleId alone, such as
                    // listing a role's members, need this separate index.
                    b.HasIndex("RoleId");

                    // The null schema argument keeps the table in the connection's default schema.
                    // The cast picks the (name, schema) overload.
                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same layout as RoleMembership, but it links principals to tenants. The TenantId
            // index serves lookups by tenant, because PrincipalId leads the key.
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

            // Append-style audit trail of operations. Each row records who did what to which
            // object, within one tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // The database fills Timestamp with the UTC time at insert when no value is
                    // supplied, so callers do not need to set it.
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

                    // The key leads with Timestamp, so rows created at the same instant still stay
                    // distinct through Id. For example, two audits at the same time differ only by
                    // their GUIDs.
                    b.HasKey("Timestamp", "Id");

                    // The clustered key orders rows on disk by Timestamp first. Inserts carrying
                    // the current UTC time land at the end of the table, and time-range reads scan
                    // a contiguous block of rows.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"), true);

                    b.ToTable("Audit", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    // Records the last scan time for each job identifier. The nvarchar(255) limit
                    // caps the length of that identifier.
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // The database supplies the current UTC time as the default when no value is
                    // given.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Timestamp of last scan");

                    b.ToTable("BackgroundJobs");
                });

            // Queue of background work items. Each row carries its handler name, serialized
            // arguments, scheduling fields, retry counters and lease and ownership columns.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundTask", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    // IDENTITY seeded at 1 with step 1, so the first inserted task gets Id 1, the
                    // next 2, and so on. Gaps can appear after failed inserts.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    // AcquiredBy, AcquiredTime and LeaseTime are nullable, so an unclaimed task
                    // has no values in them.
                    b.Property<Guid?>("AcquiredBy")
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTime?>("AcquiredTime")
                        .HasColumnType("datetime");

                    b.Property<int>("ActivationRequests")
                        .HasColumnType("int");

                    b.Property<string>("Arguments")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid?>("CorrelationId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTime>("CreationTime")
                        .HasColumnType("datetime");

                    // Optional scope. A null value leaves the row out of the filtered index
                    // defined below.
                    b.Property<string>("DeduplicationScope")
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.Property<DateTime?>("EndTime")
                        .HasColumnType("datetime");

                    b.Property<string>("HandlerType")
                        .IsRequired()
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.Property<DateTime?>("LeaseTime")
                        .HasColumnType("datetime");

                    b.Property<int?>("MaxRetries")
                        .HasColumnType("int");

                    b.Property<int>("Priority")
                        .HasColumnType("int");

                    b.Property<bool>("RequiresTransaction")
                        .HasColumnType("bit");

                    b.Property<int>("RetryCount")
                        .HasColumnType("int");

                    b.Property<DateTime>("ScheduledTime")
                        .HasColumnType("datetime");

                    b.Property<DateTime?>("StartTime")
                        .HasColumnType("datetime");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.Property<Guid?>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int?>("TimeoutSeconds")
                        .HasColumnType("int");

                    b.Property<Guid>("UniqueId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    // Id is the primary key but is not clustered. Physical row order comes from
                    // the status index instead.
                    b.HasKey("Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Id"), false);

                    // Supports finding the tasks that share a correlation identifier.
                    b.HasIndex(new[] { "CorrelationId" }, "IX_BackgroundTasks_CorrelationId");

                    // Only rows with a non-null DeduplicationScope are indexed, which keeps the
                    // index small. The index is not declared unique, so it speeds up duplicate
                    // lookups but does not prevent duplicates.
                    RelationalIndexBuilderExtensions.HasFilter(b.HasIndex(new[] { "DeduplicationScope", "HandlerType" }, "IX_BackgroundTasks_DeduplicationScope_HandlerType"), "([DeduplicationScope] IS NOT NULL)");

                    // Rows are stored clustered by Status, then ScheduledTime, then Priority, so a
                    // scan for tasks in one status that are due by a given time reads adjacent
                    // rows. The trailing Id makes the key unique.
                    b.HasIndex(new[] { "Status", "ScheduledTime", "Priority", "Id" }, "IX_BackgroundTasks_Status_ScheduledTime_Priority");

                    SqlServerIndexBuilderExtensions.IsClustered(b.HasIndex(new[] { "Status", "ScheduledTime", "Priority", "Id" }, "IX_BackgroundTasks_Status_ScheduledTime_Priority"), true);

                    b.ToTable("BackgroundTasks");
                });

            // Table of stored key material, one XML document per row.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DataProtectionKey", b =>
                {
                    // No value generation is configured, so the caller must supply Id on insert.
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FriendlyName")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Xml is required and unbounded, while FriendlyName is optional and capped at
                    // 255 characters.
                    b.Property<string>("Xml")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // Named KPI values attached to a process app, one row per app and key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("name of the kpi");

                    // sql_variant lets different rows store values of different SQL base types in
                    // the same column. An example is an integer for one KPI and a string for
                    // another.
                    b.Property<object>("Value")
                        .HasColumnType("sql_variant")
                        .HasComment("value of the kpi");

                    // Each app holds at most one value per KPI name. Writing the same AppId and
                    // Key again must update the existing row rather than insert a new one.
                    b.HasKey("AppId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Key"), false);

                    b.ToTable("Kpis");
                });

            // Grants an action on a tenant or app resource to a role or principal. ResourceType
            // and AssigneeType hold the discriminating integers.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Permission", b =>
                {
                    b.Property<Guid>("ResourceId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Target GUID");

                    b.Property<int>("ResourceType")
                        .HasColumnType("int")
                        .HasComment("Type of resource to which the permission is assigned, either tenant or app");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Target GUID");

                    b.Property<int>("AssigneeType")
                        .HasColumnType("int")
                        .HasComment("Type to which the permission is assigned; either role or principal");

                    b.Property<int>("Action")
                        .HasColumnType("int")
                        .HasComment("Action allowed from this permission");

                    // All five columns form the key, so one resource and assignee pair can hold
                    // several rows, one per Action. Only an exact repeat of all five values is
                    // rejected.
                    b.HasKey("ResourceId", "ResourceType", "AssigneeId", "AssigneeType", "Action");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("ResourceId", "ResourceType", "AssigneeId", "AssigneeType", "Action"), false);

                    b.ToTable("Permissions");
                });

            // Users and groups share this table and are told apart by Type.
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

            // A process app belongs to a tenant. Its Json column holds a document from which
            // several columns are computed.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    // This computed column and the two Kpi name columns below are evaluated by SQL
                    // Server from Json. ValueGeneratedOnAddOrUpdate means EF Core reads them back
                    // after each save and never writes them. If the JSON path is missing, the
                    // column is NULL.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

                    // Changing the summary fields in this document is the only way to change
                    // Description, Kpi1Name and Kpi2Name.
                    b.Property<string>("Json")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')");

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("SasUri")
                        .HasColumnType("nvarchar(max)")
                        .HasComment("App Container SAS Url (encrypted)");

                    // When an insert supplies no value, the database default of 'n/a' applies.
                    b.Property<string>("SchemaVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'n/a')");

                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    // Version is a concurrency token. EF Core adds its original value to the WHERE
                    // clause of updates and deletes, and if another writer has changed it, no row
                    // matches and DbUpdateConcurrencyException is thrown. New rows start with the
                    // default value.
                    b.Property<string>("Version")
                        .IsConcurrencyToken()
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'no-version-set')");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // App names must be unique within a tenant. Two tenants may each have an app
                    // with the same name, but a second app with the same name in one tenant fails
                    // on insert.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // Actions granted to one principal on one app. The key on AppId and UserId allows
            // exactly one row per pair, so all of a user's actions on an app share that single
            // integer.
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

            // Roles belong to a tenant. Role names are required but are not constrained to be
            // unique here.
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

            // Tenant records. The account and warehouse columns are required strings of at most
            // 255 characters.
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

            // Per-tenant counterpart of ProcessAppPermission, with one Actions row per tenant and
            // principal pair.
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

            // Tracks applied schema versions in a table separate from the EF Core migrations
            // history.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.VersionInfo", b =>
                {
                    b.Property<DateTime?>("AppliedOn")
                        .HasColumnType("datetime");

                    b.Property<string>("Description")
                        .HasMaxLength(1024)
                        .HasColumnType("nvarchar(1024)");

                    b.Property<long>("Version")
                        .HasColumnType("bigint");

                    // The unique clustered index on Version stores rows in version order and
                    // rejects the same version recorded twice.
                    b.HasIndex(new[] { "Version" }, "UC_Version")
                        .IsUnique();

                    SqlServerIndexBuilderExtensions.IsClustered(b.HasIndex(new[] { "Version" }, "UC_Version"), true);

                    b.ToTable("VersionInfo", (string)null);
                });

            // Relationships are configured in a second pass over entity types that were already
            // declared, and EF Core merges them into the earlier definitions. The null navigation
            // names mean neither side of the membership joins exposes a navigation property.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", null)
                        .WithMany()
                        .HasForeignKey("PrincipalId")
                        .HasConstraintName("FK_RoleMemberships_PrincipalId_Principals_Id")
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Role", null)
                        .WithMany()
                        .HasForeignKey("RoleId")
                        .HasConstraintName("FK_RoleMemberships_RoleId_Roles_Id")
                        .IsRequired();
                });

            modelBuilder.Entity("TenantMembership", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", null)
                        .WithMany()
                        .HasForeignKey("PrincipalId")
                        .HasConstraintName("FK_TenantMemberships_PrincipalId_Principals_Id")
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("TenantId")
                        .HasConstraintName("FK_TenantMemberships_TenantId_Tenants_Id")
                        .IsRequired();
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    // Each KPI must reference an existing app. The navigations let an app expose
                    // its Kpis collection and a KPI reach its App.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Kpis")
                        .HasForeignKey("AppId")
                        .HasConstraintName("FK_Kpis_AppId_ProcessApps_Id")
                        .IsRequired();

                    b.Navigation("App");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
                {
                    // With cascade delete, removing an app also removes its per-user permission
                    // rows.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Permissions")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Removing a principal likewise removes that principal's app permission rows
                    // through the cascade.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("User");
                });

            // Required link from each role to its tenant, exposed as Role.Tenant and Tenant.Roles.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id")
                        .IsRequired();

                    b.Navigation("Tenant");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
                {
                    // Deleting a tenant, or a principal further down, cascades to the matching
                    // TenantPermission rows.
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

            // Declares the collection navigations on the principal side whose foreign keys were
            // configured on the dependent entities above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("Kpis");

                    b.Navigation("Permissions");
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
