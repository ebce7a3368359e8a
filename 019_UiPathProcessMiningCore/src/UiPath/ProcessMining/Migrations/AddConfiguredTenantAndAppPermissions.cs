/*
 * Adds two permission tables and fills them from the existing Permissions rows: one grants actions
 * on process apps to principals, the other grants actions on tenants to roles. Up creates both
 * tables with nonclustered composite keys, cascading foreign keys and single-column indexes. Only
 * then does it run two INSERT SELECT statements, because the rows they insert must satisfy those
 * foreign keys. Each statement collapses one-row-per-action data into one row per resource and
 * assignee, with an integer of combined action flags. Down drops the two tables and nothing else,
 * and BuildTargetModel describes the whole entity model once this step is applied.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this step to MetadataDbContext. The Migration attribute gives
    /// the identifier that orders the steps and records them as applied, so changing it makes
    /// databases that already ran this step treat it as new.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220209123815_AddConfiguredTenantAndAppPermissions")]
    public class AddConfiguredTenantAndAppPermissions : Migration
    {
        /// <summary>
        /// Creates the tables, then the indexes, then copies data, in that order; the copy depends
        /// on both tables and their foreign keys already existing.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each row grants one assignee a set of actions on one process app. AppId with
            // AssigneeId is the key, so an app holds at most one row per assignee, and Actions
            // carries all granted actions in one integer.
            migrationBuilder.CreateTable(
                name: "ConfiguredProcessAppPermissions",
                columns: table => new
                {
                    AppId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AssigneeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Actions = table.Column<int>(type: "int", nullable: false),
                },
                constraints: table =>
                {
                    // The composite key is declared nonclustered, so SQL Server builds it as a
                    // separate index; this step adds no clustered index to the table.
                    table.PrimaryKey("PK_ConfiguredProcessAppPermissions", x => new { x.AppId, x.AssigneeId })
                        .Annotation("SqlServer:Clustered", false);
                    // The assignee must exist in Principals, and deleting a principal deletes its
                    // app grants with it.
                    table.ForeignKey(
                        name: "FK_ConfiguredProcessAppPermissions_Principals_AssigneeId",
                        column: x => x.AssigneeId,
                        principalTable: "Principals",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a process app removes its grants as well, so no row is left
                    // pointing at a missing app.
                    table.ForeignKey(
                        name: "FK_ConfiguredProcessAppPermissions_ProcessApps_AppId",
                        column: x => x.AppId,
                        principalTable: "ProcessApps",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                }
            );

            // Same shape as the app table, but scoped to tenants, and the assignee is a role
            // rather than a principal. The first SQL statement below fills it from Permissions
            // rows with ResourceType 1 whose assignee is in Roles. Action 0 becomes flag 2 and
            // Action 1 becomes flag 1, then SUM per tenant and role merges them. A role holding
            // both actions on a tenant gets 2 + 1 = 3, and one holding only Action 1 gets 1.
            // Because the two flags are distinct bits, adding one of each gives the same result as
            // a bitwise OR.
            migrationBuilder.CreateTable(
                name: "ConfiguredTenantPermissions",
                columns: table => new
                {
                    TenantId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AssigneeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Actions = table.Column<int>(type: "int", nullable: false),
                },
                constraints: table =>
                {
                    // Nonclustered composite key, as for the app table, keeping one row per tenant
                    // and role pair.
                    table.PrimaryKey("PK_ConfiguredTenantPermissions", x => new { x.TenantId, x.AssigneeId })
                        .Annotation("SqlServer:Clustered", false);
                    // The assignee references Roles, not Principals, which is why the copy below
                    // keeps only assignees found in Roles; removing a role removes its tenant
                    // grants.
                    table.ForeignKey(
                        name: "FK_ConfiguredTenantPermissions_Roles_AssigneeId",
                        column: x => x.AssigneeId,
                        principalTable: "Roles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a tenant cascades to all its grants in this table.
                    table.ForeignKey(
                        name: "FK_ConfiguredTenantPermissions_Tenants_TenantId",
                        column: x => x.TenantId,
                        principalTable: "Tenants",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                }
            );

            // define indices
            migrationBuilder.CreateIndex(
                name: "IX_ConfiguredProcessAppPermissions_AppId",
                table: "ConfiguredProcessAppPermissions",
                column: "AppId");

            // Lookups by assignee, such as listing the apps a principal can reach or the cascade
            // from Principals, use this index; the key leads with AppId and cannot serve them.
            migrationBuilder.CreateIndex(
                name: "IX_ConfiguredProcessAppPermissions_AssigneeId",
                table: "ConfiguredProcessAppPermissions",
                column: "AssigneeId");

            // The tenant table's key leads with TenantId, so searches and cascades by role rely on
            // this separate index.
            migrationBuilder.CreateIndex(
                name: "IX_ConfiguredTenantPermissions_AssigneeId",
                table: "ConfiguredTenantPermissions",
                column: "AssigneeId");

            // Index on the leading key column, matching the AppId index created for the app table.
            migrationBuilder.CreateIndex(
                name: "IX_ConfiguredTenantPermissions_TenantId",
                table: "ConfiguredTenantPermissions",
                column: "TenantId");

            // migrate data 
            migrationBuilder.Sql(
                @"INSERT INTO ConfiguredTenantPermissions(TenantId, AssigneeId, Actions)
SELECT TenantId, AssigneeId, SUM(Actions) AS Actions
    FROM (SELECT
        ResourceId AS TenantId,
    AssigneeId,
    CASE Action
        WHEN 0 THEN 2 /* ManageRoles */
        WHEN 1 THEN 1 /* CreateApplications */
    END AS Actions
    FROM Permissions
WHERE ResourceType = 1 AND AssigneeId IN (SELECT Id FROM Roles)) AS P
GROUP BY TenantId, AssigneeId");

        // Copies app grants from Permissions rows with ResourceType 0 whose assignee is in
        // Principals, mapping Action 2 to 1 and Action 3 to 15, then grouping per app and
        // assignee. MAX is used rather than SUM because 15 already contains the 1 bit. An assignee
        // with both a View row and an All row ends with MAX(1, 15) = 15, whereas SUM would give
        // 16, which is neither mapped value. Assignees missing from Principals are skipped, so no
        // inserted row can break the foreign key.
        migrationBuilder.Sql(
@"INSERT INTO ConfiguredProcessAppPermissions(AppId, AssigneeId, Actions)
SELECT AppId, AssigneeId, MAX(Actions) AS Actions
FROM (SELECT
    ResourceId AS AppId,
    AssigneeId,
    CASE Action
        WHEN 2 THEN 1 /* View */
        WHEN 3 THEN 15 /* All */
    END AS Actions
    FROM Permissions
WHERE ResourceType = 0 AND AssigneeId IN (SELECT Id FROM Principals)) AS P
GROUP BY AppId, AssigneeId");
        }

        /// <summary>
        /// Reverses Up by dropping both new tables, which removes their keys, indexes and foreign
        /// keys too. Up only read the Permissions table, so the original rows are still there and
        /// nothing has to be copied back.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither new table references the other, so the two drops can run in either order.
            migrationBuilder.DropTable(
                name: "ConfiguredProcessAppPermissions");

            migrationBuilder.DropTable(
                name: "ConfiguredTenantPermissions");
        }

        /// <summary>
        /// Describes the complete model as it stands after this step, which EF Core compares
        /// against when the next step is created; it issues no schema changes itself. Each entity
        /// is first declared with its properties, keys and indexes, and relationships and
        /// navigations follow in later blocks.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            #pragma warning disable 612, 618
            // Records the EF Core product version of the model and SQL Server's limit of 128
            // characters per identifier, which bounds key, index and constraint names.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.0")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets identity columns as the model's SQL Server value-generation strategy.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Join entity with no CLR class, named by string. Each row links one principal to one
            // role, so a principal can be in many roles but each pairing appears once.
            modelBuilder.Entity("RoleMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("RoleId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Role GUID");

                b.HasKey("PrincipalId", "RoleId");

                // Serves lookups of a role's members, since the key leads with PrincipalId.
                b.HasIndex("RoleId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                b.ToTable("RoleMemberships");
            });

            // Same shape as RoleMembership, linking principals to tenants instead of roles.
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

            // Audit rows are keyed on Timestamp then Id, and this is the only key whose
            // IsClustered call does not pass false, so rows are stored in time order.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
                // When no value is supplied, the database fills Timestamp with the UTC time at
                // insert, so callers can leave it unset.
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                // Id is generated on add; for a Guid key EF Core creates the value on the client
                // before inserting.
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                // Details, Entity, Operation and User are all required and capped at 255
                // characters, so longer text is rejected by the database on save.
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

                b.HasKey("Timestamp", "Id");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                b.ToTable("Audit");
            });

            // Stores, per job identifier, the time of the last scan, defaulting to the UTC time at
            // insert when none is given.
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

            // Model entry for the app grant table created in Up; the index names here match those
            // passed to CreateIndex, so a later comparison finds no difference.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("AppId", "AssigneeId");

                b.HasIndex("AppId")
                    .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AppId");

                b.HasIndex("AssigneeId")
                    .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AssigneeId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), false);

                b.ToTable("ConfiguredProcessAppPermissions");
            });

            // Model entry for the tenant grant table, matching Up in the same way.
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

            // Keeps data protection keys as XML text under a Guid id; FriendlyName may be null,
            // while Xml is required and has no length cap.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DataProtectionKey", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("FriendlyName")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.Property<string>("Xml")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Id");

                b.ToTable("DataProtectionKeys");
            });

            // KPI values sit in a sql_variant column exposed as object, so each row can hold a
            // number, text or another scalar; an app has at most one value per Key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the corresponding app");

                b.Property<string>("Key")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("name of the kpi");

                b.Property<object>("Value")
                    .HasColumnType("sql_variant")
                    .HasComment("value of the kpi");

                b.HasKey("AppId", "Key");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Key"), false);

                b.ToTable("Kpis");
            });

            // The table Up reads from. Every column, Action included, belongs to the five-part
            // key, so one row stands for one action, and granting several actions takes several
            // rows. ResourceType 1 and 0 and Action values 0 to 3 are the ones the data copy
            // translates.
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

                b.HasKey("ResourceId", "ResourceType", "AssigneeId", "AssigneeType", "Action");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("ResourceId", "ResourceType", "AssigneeId", "AssigneeType", "Action"), false);

                b.ToTable("Permissions");
            });

            // Principal rows are the targets of app grants, memberships and the per-user
            // permission tables below.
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

            // ProcessApp keeps its details in the Json column. SQL Server computes Description,
            // Kpi1Name and Kpi2Name with JSON_VALUE from paths under $.summary, so EF Core treats
            // them as read-only and reloads them after each insert or update. A missing path gives
            // NULL.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("Description")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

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

                // If SchemaVersion is left unset on insert, the database stores its default text.
                b.Property<string>("SchemaVersion")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasDefaultValueSql("(N\'n/a\')");

                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Type")
                    .HasColumnType("int");

                // Version is a concurrency token. EF Core puts its original value in the WHERE
                // clause of updates and deletes, so if another writer has changed it, no row
                // matches and the save throws DbUpdateConcurrencyException. It also gets a
                // database default on insert.
                b.Property<string>("Version")
                    .IsConcurrencyToken()
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasDefaultValueSql("(N\'no-version-set\')");

                b.HasKey("Id");

                b.HasIndex("Tenant")
                    .HasDatabaseName("IX_ProcessApps_Tenant");

                // App names must be unique within a tenant but may repeat across tenants; the
                // separate Tenant index covers tenant-only lookups.
                b.HasIndex("Tenant", "Name")
                    .IsUnique()
                    .HasDatabaseName("UQ_UniqueAppName");

                b.ToTable("ProcessApps");
            });

            // Per-user app grants keyed by app and user, with the same shape as the new app table
            // but using UserId; Up neither reads nor changes this table.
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

            // Each role belongs to exactly one tenant through TenantId, which is indexed for
            // listing a tenant's roles.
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

            // Tenants carry a required name and two required account settings, each at most 255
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

            // Per-user tenant grants, keyed by tenant and user and likewise left untouched by Up.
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

            // Each membership row must point at an existing principal and role, with constraint
            // names given explicitly. No navigation name is passed, so neither side exposes the
            // other as a property.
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

            // Same rules for tenant memberships: a principal and a tenant must both exist, under
            // fixed constraint names.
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

            // An app grant's Assignee navigation points at Principal, while the tenant grant below
            // points at Role, matching the foreign keys Up creates; both relationships cascade on
            // delete.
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

            // A tenant grant depends on both a role and a tenant, and removing either one removes
            // the grant.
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

            // KPIs are reachable through ProcessApp.Kpis and are deleted along with their app.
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

            // The per-user app grant appears in ProcessApp.Permissions, whereas
            // ConfiguredProcessAppPermission has no inverse collection on ProcessApp.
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

            // Each role requires a tenant and appears in that tenant's Roles collection.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .IsRequired()
                    .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                b.Navigation("Tenant");
            });

            // Tenant.Permissions refers to this per-user table, not to
            // ConfiguredTenantPermissions.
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

            // Declares the inverse collections named by the Kpi and ProcessAppPermission
            // relationships above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Navigation("Kpis");

                b.Navigation("Permissions");
            });

            // Declares the inverse collections named by the TenantPermission and Role
            // relationships above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                b.Navigation("Permissions");

                b.Navigation("Roles");
            });
            #pragma warning restore 612, 618
        }
    }
}
