/*
 * Removes the Permissions table from the metadata database and records the EF Core model as it
 * stands after that removal. Up drops the table, and Down rebuilds its columns and key so the step
 * can be rolled back, though rows removed by Up do not come back. BuildTargetModel gives EF Core
 * the full shape of the remaining entities (columns, keys, indexes and relationships), which it
 * compares against when later model changes are scaffolded. The two attributes bind the class to
 * MetadataDbContext and give the migration id that EF Core sorts by and records in its history
 * table once applied.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// The migration id string orders this step among the context's other migrations, so renaming
    /// it makes EF Core treat the step as a new, unapplied migration.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220210140415_RemovePermissionsTable")]
    public class RemovePermissionsTable : Migration
    {
        /// <summary>
        /// Runs when the database moves forward past this migration.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the table discards all of its rows; nothing here copies them elsewhere
            // first.
            migrationBuilder.DropTable(
                name: "Permissions");
        }

        /// <summary>
        /// Runs on rollback and recreates the table as an empty shell with the earlier column
        /// layout.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Columns are non-nullable int and GUID types with no defaults, so any row inserted
            // after rollback must supply all five values.
            migrationBuilder.CreateTable(
                name: "Permissions",
                columns: table => new
                {
                    ResourceId = table.Column<Guid>(type: "uniqueidentifier", comment: "Target GUID"),
                    ResourceType = table.Column<int>(type: "int", comment: "Type of resource to which the permission is assigned, either tenant or app"),
                    AssigneeId = table.Column<Guid>(type: "uniqueidentifier", comment: "Target GUID"),
                    AssigneeType = table.Column<int>(type: "int", comment: "Type to which the permission is assigned; either role or principal"),
                    Action = table.Column<int>(type: "int", comment: "Action allowed from this permission")
                },
                constraints: table =>
                {
                    // The key covers only ResourceId and AssigneeId, so a resource and assignee
                    // pair can hold one row whatever its ResourceType, AssigneeType or Action. It
                    // is created nonclustered, leaving the table without a clustered index.
                    table.PrimaryKey("PK_Permissions", x => new { x.ResourceId, x.AssigneeId }).Annotation("SqlServer:Clustered", false);
                });
        }

        /// <summary>
        /// Describes the model after this migration, with Permissions absent. Entities are named by
        /// string rather than by CLR type, so this snapshot keeps working if the entity classes
        /// later change.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.0")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets SQL Server identity columns as the default strategy for integer keys. The keys
            // shown below are GUIDs and strings, so this setting only matters for keys of other
            // types.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Join entity linking principals to roles, declared only by name with two GUID
            // properties and no CLR class listed.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // The composite key stops a principal from being added to the same role twice.
                    // It is nonclustered, so insert order does not follow GUID order.
                    b.HasKey("PrincipalId", "RoleId")
                        .IsClustered(false);

                    // The key already serves lookups by PrincipalId as its leading column. This
                    // extra index serves lookups by RoleId alone.
                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same layout as RoleMembership, joining principals to tenants.
            modelBuilder.Entity("TenantMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.HasKey("PrincipalId", "TenantId")
                        .IsClustered(false);

                    // Supports finding the members of a tenant, since TenantId is the second key
                    // column and the key cannot serve it alone.
                    b.HasIndex("TenantId");

                    b.ToTable("TenantMemberships", (string)null);
                });

            // Audit rows are keyed and clustered by time first, so new entries land at the end of
            // the clustered index.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // The database fills the timestamp with getutcdate() when an insert leaves it
                    // unset, so stored times are UTC.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // Marked generated on add, so inserts can leave Id unset. Pairing it with
                    // Timestamp in the key keeps two entries written in the same instant distinct.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // Required and capped at 255 characters, like Entity, Operation and User;
                    // longer values fail on save.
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

                    b.HasKey("Timestamp", "Id")
                        .IsClustered();

                    b.ToTable("Audit", (string)null);
                });

            // No key is declared for this entity in the snapshot. The scan timestamp defaults to
            // the UTC time of the insert.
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

            // Grants on a process app to a principal. The composite key allows one Actions value
            // per app and assignee, so changing a grant means updating that row.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("AppId", "AssigneeId")
                        .IsClustered(false);

                    // AppId leads the primary key as well, so this index repeats what the key
                    // already gives for app lookups.
                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // Grants on a tenant, where the assignee is a Role (see the relationship further down)
            // rather than a Principal as in the app-level table.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("TenantId", "AssigneeId")
                        .IsClustered(false);

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex("TenantId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // Holds data protection keys as XML. FriendlyName is optional, while Xml is required
            // and unbounded in length.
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

            // Per-app KPI values keyed by app and name, so each KPI name appears once per app.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("name of the kpi");

                    // Stored as sql_variant so one column can hold values of differing SQL types;
                    // such a column is limited to 8016 bytes per value and cannot hold
                    // nvarchar(max) or varbinary(max).
                    b.Property<object>("Value")
                        .HasColumnType("sql_variant")
                        .HasComment("value of the kpi");

                    b.HasKey("AppId", "Key")
                        .IsClustered(false);

                    b.ToTable("Kpis");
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

            // Process app metadata. Several columns are computed from the Json document, and
            // Version guards against lost updates.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    // Computed by SQL Server from Json and marked generated on add or update, so
                    // EF Core never writes it and reads it back after each save. For example, Json
                    // {"summary":{"description":"Sales"}} yields "Sales", and JSON_VALUE returns
                    // NULL if the path is missing.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

                    b.Property<string>("Json")
                        .HasColumnType("nvarchar(max)");

                    // Reads $.summary.kpi1name the same way; Kpi2Name below reads
                    // $.summary.kpi2name. Both are NULL when Json is NULL or lacks the key.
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

                    // The column comment states the SAS URL is stored encrypted; whatever encrypts
                    // and decrypts it lies outside this model.
                    b.Property<string>("SasUri")
                        .HasColumnType("nvarchar(max)")
                        .HasComment("App Container SAS Url (encrypted)");

                    // Required, but the database fills 'n/a' when an insert omits it.
                    b.Property<string>("SchemaVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'n/a')");

                    // Stored as tinyint, so values must fit in 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    // As a concurrency token, Version is added to the WHERE clause of updates and
                    // deletes. If another writer changed it since the entity was loaded, no row
                    // matches and EF Core throws DbUpdateConcurrencyException. New rows default to
                    // 'no-version-set'.
                    b.Property<string>("Version")
                        .IsConcurrencyToken()
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'no-version-set')");

                    b.HasKey("Id");

                    // Serves listing the apps of one tenant. The unique index below also starts
                    // with Tenant, so it could serve the same queries.
                    b.HasIndex("Tenant")
                        .HasDatabaseName("IX_ProcessApps_Tenant");

                    // App names must be unique within a tenant, so inserting or renaming to a name
                    // that tenant already uses fails on save. The same name under two tenants is
                    // allowed.
                    b.HasIndex("Tenant", "Name")
                        .IsUnique()
                        .HasDatabaseName("UQ_UniqueAppName");

                    b.ToTable("ProcessApps");
                });

            // User-level app grants, keyed by app and user. No IsClustered(false) is given, so SQL
            // Server's default clustered primary key applies.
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

            // Roles belong to exactly one tenant through the required TenantId.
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

                    // Id is already the primary key, so this unique index adds no rule beyond it.
                    b.HasIndex("Id")
                        .IsUnique()
                        .HasDatabaseName("IX_Roles_Id");

                    b.ToTable("Roles");
                });

            // Tenant records, each with a required name plus the account and warehouse names from
            // its column comments, all capped at 255 characters.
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

            // Tenant-level grants keyed by tenant and user; like ProcessAppPermission, the primary
            // key stays clustered by default.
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

            // Relationships are declared in a second pass so all entity types exist before they
            // reference each other.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    // Required foreign keys, so a membership row cannot point at a missing
                    // principal or role.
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
                    // Deleting a process app deletes its configured grants, and deleting a
                    // principal does the same through the next relationship.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    // Cascade from Role means deleting a role removes every tenant grant assigned
                    // to it.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    // Cascade delete removes an app's KPI rows along with the app.
                    // WithMany("Kpis") pairs this with the ProcessApp.Kpis collection declared at
                    // the end.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Kpis")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_Kpis_AppId_ProcessApps_Id");

                    b.Navigation("App");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
                {
                    // Pairs with ProcessApp.Permissions, so that collection holds these user-level
                    // grants and not the configured ones, which have no inverse collection.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    // Pairs with Tenant.Roles. The constraint name is kept exactly as written
                    // because the database object carries this name.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
                {
                    // Deleting a tenant or a principal cascades to these grants; this relationship
                    // feeds the Tenant.Permissions collection.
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

            // Inverse collections reached from ProcessApp. They are declared last because they
            // depend on the relationships defined above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("Kpis");

                    b.Navigation("Permissions");
                });

            // Tenant.Permissions holds TenantPermission rows, not ConfiguredTenantPermission rows,
            // and Tenant.Roles holds the tenant's roles.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
