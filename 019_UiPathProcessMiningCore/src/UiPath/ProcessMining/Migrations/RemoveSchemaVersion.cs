/*
 * Removes the SchemaVersion column from the ProcessApps table and, on rollback, adds it back as a
 * required text column. EF Core finds the class through its two attributes. It runs Up when the
 * database is migrated forward past this id and Down when it is migrated back below it.
 * BuildTargetModel does not touch the database. It rebuilds the whole metadata model as it stands
 * once Up has run, so the tools can compare it with the live model when the next migration is
 * scaffolded. That model first declares each entity with its columns and keys, then adds the
 * relationships between them, then the principal-side navigations.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to MetadataDbContext, so only that context's
    /// migrator applies it. The Migration attribute supplies the id that EF Core sorts migrations
    /// by and records in the history table once Up succeeds.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220217102710_RemoveSchemaVersion")]
    public class RemoveSchemaVersion : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its value in every ProcessApps row, and nothing copies
            // the values elsewhere first, so a later Down cannot bring them back.
            migrationBuilder.DropColumn(
                name: "SchemaVersion",
                table: "ProcessApps");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column comes back as NOT NULL, which SQL Server accepts on a table that already
            // has rows only because a default is given. Each existing row gets that default, so
            // after Down every app reads 'n/a' rather than the value it held before Up.
            migrationBuilder.AddColumn<string>(
                name: "SchemaVersion",
                table: "ProcessApps",
                type: "nvarchar(255)",
                maxLength: 255,
                nullable: false,
                defaultValueSql: "(N'n/a')");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Everything below describes the model after Up, not database operations, and changing
            // it alters what the next scaffolded migration treats as its starting point. The 128
            // limit matches SQL Server's identifier length, and EF Core uses it to shorten
            // generated key, index and constraint names that would exceed it.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets the model-wide identity default of seed 1 and increment 1 for any integer key
            // column that SQL Server generates.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // Holds one row per principal and role pair, and the composite key stops the same pair
            // being stored twice. The key starts with PrincipalId, which serves lookups by
            // principal. The separate RoleId index serves the reverse lookup, which the key cannot
            // serve because RoleId is only its second column.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // IsClustered(false) makes the primary key a nonclustered index, so the key
                    // columns do not decide the physical order of the rows.
                    b.HasKey("PrincipalId", "RoleId")
                        .IsClustered(false);

                    b.HasIndex("RoleId");

                    // Passing a null schema leaves the table in the connection's default schema.
                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same shape as RoleMembership, with tenants in place of roles: one row per principal
            // and tenant pair, and the TenantId index covers lookups from the tenant side that the
            // PrincipalId-first key cannot.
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

                    b.HasIndex("TenantId");

                    b.ToTable("TenantMemberships", (string)null);
                });

            // Audit rows are clustered on Timestamp then Id, so the table is stored in time order
            // and a read over a time range touches neighbouring rows. Id keeps two entries written
            // at the same instant distinct. Both are ValueGeneratedOnAdd: the database fills
            // Timestamp with getutcdate() when an insert leaves it out, and EF Core generates the
            // GUID for Id on the client.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // Details, Entity, Operation and User are all required and declared as
                    // 255-character columns, so callers must supply a value of at most 255
                    // characters for each.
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

                    // Tenant is a plain GUID with no relationship declared for Audit anywhere in
                    // this model, so an audit row is not tied to an existing tenant row.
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

            // Records, per identifier, the time of the last scan. ScanTimestamp is filled by
            // getutcdate() only when an insert sends no value and is not regenerated on update, so
            // code that moves it forward must set it explicitly.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                        b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                        b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("(getutcdate())")
                        .HasColumnType("datetime2")
                        .HasComment("Timestamp of last scan");

                        b.ToTable("BackgroundJobs");
                });

            // One row per app and assignee pair, with Actions stored as a single int on that row.
            // Each key column also has its own named index, so a lookup by app alone or by
            // assignee alone can use an index.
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

                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // Follows the same shape as ConfiguredProcessAppPermission at tenant level, but the
            // relationships further down tie AssigneeId to Roles rather than to Principals.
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

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // Xml is required and unbounded, while FriendlyName may be null. Id has no value
            // generation in this model, so the inserting code must supply it.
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

            // One KPI per app and name: the key (AppId, Key) stops an app from storing two values
            // under the same name. Value is sql_variant, so one column can hold numbers, text or
            // dates for different KPIs, and each row keeps its own base type.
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

                    b.HasKey("AppId", "Key")
                        .IsClustered(false);

                    b.ToTable("Kpis");
                });

            // The key spans all five columns, so a resource and assignee pair gets one row per
            // allowed action, and granting the same action twice to that pair fails as a duplicate
            // key. No relationships are declared for this entity, so ResourceId and AssigneeId are
            // not checked against other tables. ResourceType and AssigneeType say which kind of
            // row each id refers to.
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

                    b.HasKey("ResourceId", "ResourceType", "AssigneeId", "AssigneeType", "Action")
                        .IsClustered(false);

                    b.ToTable("Permissions");
                });

            // The membership and permission relationships below all use required foreign keys to
            // this table, so a principal row must exist before any of those rows can point at it.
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

            // SchemaVersion is absent here, matching the column Up drops. Description, Kpi1Name
            // and Kpi2Name are computed from Json with JSON_VALUE. For Json
            // {"summary":{"kpi1name":"Cost"}}, Kpi1Name reads Cost, while Description and Kpi2Name
            // read NULL because their paths are missing. ValueGeneratedOnAddOrUpdate makes EF Core
            // leave these three columns out of INSERT and UPDATE and read them back afterwards, so
            // they change only when Json is edited.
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

                    // Status is a tinyint, so any value mapped to it must fit in 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    // Version is a concurrency token: EF Core puts the value it loaded into the
                    // WHERE clause of each UPDATE and DELETE of an app. If another writer changed
                    // Version in the meantime, no row matches and SaveChanges throws
                    // DbUpdateConcurrencyException. Rows inserted without a Version get
                    // 'no-version-set' from the database default.
                    b.Property<string>("Version")
                        .IsConcurrencyToken()
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("(N'no-version-set')")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // Uniqueness over (Tenant, Name) means two apps in one tenant cannot share a
                    // name, while the same name may still appear in different tenants.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // Unlike the Configured variants, this key makes no IsClustered(false) call, so it
            // keeps the provider's default clustering. AppId and UserId each also get a named
            // index.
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

            // The clustered key is AppTypeKey, then the three version parts, then Id, so the
            // versions of one app type are stored together in numeric version order. Id is
            // generated by EF Core on add.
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

                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // DefaultDescription is limited to 1024 characters and DefaultName to 255, and
                    // both are required alongside the unbounded Model text.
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

                    b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id")
                        .IsClustered();

                    // Because this unique index leaves out Id, each app type can have only one row
                    // per version triple. A second row for the same AppTypeKey at 1.2.3 is
                    // rejected even if it has a new Id.
                    b.HasIndex(new[] { "AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion" }, "UQ_ProcessAppVersion")
                        .IsUnique();


                    b.ToTable("ProcessAppVersions");
                });

            // Each role belongs to a tenant through the required TenantId, and the TenantId index
            // serves both listing a tenant's roles and the foreign key declared further down.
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

            // Every text column is required and limited to 255 characters, so a tenant cannot be
            // stored without a name and both account settings.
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

            // Mirrors ProcessAppPermission at tenant level: one row per tenant and user pair with
            // an int Actions, default key clustering, and a named index on each key column.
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

            // Relationships are added in a second pass over the entities declared above. Both
            // membership foreign keys are required, so a membership row can exist only while its
            // principal and role rows do.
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

            // Same rule for tenant memberships: both the principal and the tenant must exist for
            // the row to be stored.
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

            // With ClientSetNull the database foreign key has no cascade, so deleting an app or
            // principal that still has configured permission rows is refused until those rows are
            // removed. Neither App nor Assignee has an inverse collection on the other side.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany()
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                        .WithMany()
                        .HasForeignKey("AssigneeId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Assignee");
                });

            // Assignee points at Role here, so a configured tenant permission is granted to a
            // role, whereas the app-level one is granted to a principal. The same delete rule
            // applies.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Role", "Assignee")
                        .WithMany()
                        .HasForeignKey("AssigneeId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany()
                        .HasForeignKey("TenantId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.Navigation("Assignee");

                    b.Navigation("Tenant");
                });

            // WithMany("Kpis") pairs this relationship with the Kpis collection declared on
            // ProcessApp at the end, so an app's Kpis and a Kpi's App describe the same foreign
            // key. ClientSetNull again means an app's KPI rows must go before the app can be
            // deleted.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Kpis")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired()
                        .HasConstraintName("FK_Kpis_AppId_ProcessApps_Id");

                    b.Navigation("App");
                });

            // App pairs with ProcessApp.Permissions, while User has no inverse. Both keys use
            // ClientSetNull, so an app or principal with permission rows must lose those rows
            // first.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Permissions")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("User");
                });

            // Every role needs an existing tenant, and WithMany("Roles") pairs this relationship
            // with the Roles collection on Tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            // Mirrors ProcessAppPermission for tenants: Tenant pairs with Tenant.Permissions, and
            // User has no inverse.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Permissions")
                        .HasForeignKey("TenantId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.Navigation("Tenant");

                    b.Navigation("User");
                });

            // Kpis and Permissions are the inverse collections named in the Kpi and
            // ProcessAppPermission relationships above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("Kpis");

                    b.Navigation("Permissions");
                });

            // Permissions and Roles are the inverse collections named in the TenantPermission and
            // Role relationships above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
