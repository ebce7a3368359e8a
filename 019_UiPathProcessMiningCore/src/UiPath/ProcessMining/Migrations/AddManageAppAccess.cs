/*
 * Migrates stored tenant permission flags and records the entity model that holds once the
 * migration is applied. Up and Down each run one SQL UPDATE against ConfiguredTenantPermissions
 * and change no schema, so the Actions column keeps its int type and only row values move between
 * 2 and 6. BuildTargetModel works in three passes: it declares every entity with its columns,
 * keys, indexes and table, then the relationships between them, then the principal-side
 * navigations. Entity Framework Core compares this model with the next migration's model to work
 * out schema changes. The two attributes tie the migration to MetadataDbContext and give it the
 * identifier Entity Framework uses to order and record applied migrations.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Migrations
{
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220412125645_AddManageAppAccess")]
    public class AddManageAppAccess : Migration
    {
        /// <summary>
        /// Rewrites only rows whose Actions equal exactly 2. As bit flags, 6 is 2 and 4 combined (2
        /// | 4 = 6), so those rows keep the bit they had and gain the 4 bit. A row holding 3 (2 |
        /// 1) or 0 does not match the WHERE and is left as it is. Running Up a second time changes
        /// nothing, since no row still holds 2 after the first run.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // (Access: 2) becomes (Access: 6, Manage: 4)
            migrationBuilder.Sql(@"UPDATE ""ConfiguredTenantPermissions"" SET ""Actions"" = 6 WHERE ""Actions"" = 2");
        }

        /// <summary>
        /// Reverses Up by matching exactly 6 and writing 2, which clears the 4 bit. Any row holding
        /// 6 ends at 2, whether Up set it or it already held 6 before Up ran. Rows with other
        /// combinations, such as 7, are left alone.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // (Access: 2, Manage: 4) becomes (Access: 2)
            migrationBuilder.Sql(@"UPDATE ""ConfiguredTenantPermissions"" SET ""Actions"" = 2 WHERE ""Actions"" = 6");
        }

        /// <summary>
        /// Describes the whole model as it stands after Up; this migration creates or alters none
        /// of these tables. Entities are named by string, so the shapes recorded here do not depend
        /// on the current entity classes.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Names that Entity Framework derives for keys, indexes and constraints are kept
            // within 128 characters, the SQL Server identifier limit.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes identity columns the default strategy for integer values generated on add;
            // DataProtectionKey.Id and ProcessAppEdit.Version also state it per property.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
            {
                // The property is Id but the column is IntId, so raw SQL against
                // DataProtectionKeys must use IntId.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("IntId");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                b.Property<string>("FriendlyName")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Xml")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Id");

                b.ToTable("DataProtectionKeys");
            });

            // RoleMembership and TenantMembership are named by bare string, with no namespace.
            // Each holds only its two key columns and acts as a join row between a principal and a
            // role or a tenant.
            modelBuilder.Entity("RoleMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("RoleId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Role GUID");

                b.HasKey("PrincipalId", "RoleId");

                // The composite key is nonclustered, so SQL Server keeps it as a separate index
                // and it gives the table no physical ordering.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                // The key starts with PrincipalId, so it serves lookups by principal; this index
                // serves lookups by RoleId alone, such as listing the members of one role.
                b.HasIndex("RoleId");

                // A null schema leaves the table in the connection's default schema.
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

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

                // As with RoleId above, this index lets a query find every principal of one tenant
                // without relying on the key, which leads with PrincipalId.
                b.HasIndex("TenantId");

                b.ToTable("TenantMemberships", (string)null);
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
                // When an insert gives no value, Timestamp takes the server's UTC clock. Because
                // it leads the clustered key, audit rows are stored in time order.
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                // Id separates rows that share the same Timestamp, which can happen when two
                // actions are recorded at the same instant.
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
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Extra details/ information about the action");

                // DetailsJSON allows 3000 characters against 255 for Details; SQL Server rejects a
                // longer value on insert because the column is nvarchar(3000).
                b.Property<string>("DetailsJSON")
                    .IsRequired()
                    .HasMaxLength(3000)
                    .HasColumnType("nvarchar(3000)")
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

                b.HasKey("Timestamp", "Id");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                b.ToTable("Audit", (string)null);
            });

            // Pairs a job identifier with a scan time; ScanTimestamp takes the server's UTC clock
            // on insert when no value is given.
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

            // Gives one assignee an Actions value for one process app. The pair AppId and
            // AssigneeId is the key, so an assignee has at most one row per app and all its flags
            // share that single int.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("AppId", "AssigneeId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), false);

                // Each column gets its own index because the nonclustered key serves only queries
                // that lead with AppId; the AssigneeId index covers finding all apps for one
                // assignee.
                b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                b.ToTable("ConfiguredProcessAppPermissions");
            });

            // Up and Down rewrite this table's Actions values; the migration leaves its columns,
            // key and indexes as they were.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
            {
                b.Property<Guid>("TenantId")
                    .HasColumnType("uniqueidentifier");

                // AssigneeId refers to a Role, as the relationship further down shows, whereas in
                // ConfiguredProcessAppPermission it refers to a Principal.
                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                // Actions is a plain int holding flag bits, such as 2 or 6 as set by Up; the
                // column itself does not limit which bits may be stored.
                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("TenantId", "AssigneeId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"), false);

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                b.ToTable("ConfiguredTenantPermissions");
            });

            // Stores named values per app. Key is capped at 255 characters because it is part of
            // the primary key, and SQL Server cannot use an nvarchar(max) column as an index key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the corresponding app");

                b.Property<string>("Key")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("name of the kpi");

                // Value is sql_variant, so each row can hold a different base type, for example an
                // int for one entry and a string for another; it is read back as object.
                b.Property<object>("Value")
                    .HasColumnType("sql_variant")
                    .HasComment("value of the kpi");

                b.HasKey("AppId", "Key");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Key"), false);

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

            // Central app row. Kpi, ProcessAppEdit, ProcessAppPermission, ProcessAppPublication
            // and ConfiguredProcessAppPermission rows reference it and are removed with it by
            // cascade.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("AppTypeKey")
                    .IsRequired()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                // Description, Kpi1Name and Kpi2Name are computed by SQL Server from the Json
                // column, so Entity Framework never writes them and reads them back after each
                // insert or update. To change them, change Json. When the path is absent or Json
                // is null, JSON_VALUE yields NULL.
                b.Property<string>("Description")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

                b.Property<string>("IngestionFailureReason")
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                b.Property<string>("Json")
                    .HasColumnType("nvarchar(max)");

                // Reads $.summary.kpi1name in the same way; for example, Json
                // {"summary":{"kpi1name":"Cost"}} gives Cost.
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

                b.Property<string>("SasUri")
                    .HasColumnType("nvarchar(max)")
                    .HasComment("App Container SAS Url (encrypted)");

                // Status is tinyint, so stored values must fit in 0 to 255.
                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Type")
                    .HasColumnType("int");

                // Version is a concurrency token, so updates and deletes include the originally
                // read Version in their WHERE clause. If another writer changed it in between, no
                // row matches and the save fails with a concurrency exception. Rows inserted
                // without a value get the default text.
                b.Property<string>("Version")
                    .IsConcurrencyToken()
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasDefaultValueSql("(N'no-version-set')")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.HasKey("Id");

                b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                // UQ_UniqueAppName rejects two apps with the same Name in one tenant but allows
                // the same name in different tenants; IX_ProcessApps_Tenant serves lookups by
                // tenant alone.
                b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                    .IsUnique();

                b.ToTable("ProcessApps");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the corresponding app");

                b.Property<int>("Version")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int");

                // Version comes from a table-wide identity, not a per-app counter. One app's edits
                // therefore get increasing but not consecutive numbers: app A gets 1 and 3 when
                // app B's edit took 2.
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

                b.HasKey("AppId", "Version");

                // Clustering on AppId and then Version stores each app's edits together in version
                // order, which suits reading one app's edit history.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

                // Supports finding edits by the user who made them.
                b.HasIndex("UserId");

                b.ToTable("ProcessAppEdits");
            });

            // Unlike ConfiguredProcessAppPermission, this key has no IsClustered call, so SQL
            // Server makes the primary key clustered by default and orders rows by AppId and then
            // UserId.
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
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the corresponding app");

                // Version is not generated here. It takes the number of the ProcessAppEdit being
                // published, and the one-to-one relationship below requires that edit to exist.
                b.Property<int>("Version")
                    .HasColumnType("int");

                b.Property<string>("Description")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Description of the app publication");

                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                b.Property<Guid>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("AppId", "Version");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

                b.HasIndex("UserId");

                // Maps to ProcessAppPublishHistory rather than a table named after the entity; raw
                // SQL must use this name.
                b.ToTable("ProcessAppPublishHistory");
            });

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

                // The key adds Id after the four version parts, but UQ_ProcessAppVersion still
                // allows only one row for each AppTypeKey and version triple, such as a single row
                // for one AppTypeKey at 1.2.3.
                b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id"));

                b.HasIndex(new[] { "AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion" }, "UQ_ProcessAppVersion")
                    .IsUnique();

                b.ToTable("ProcessAppVersions");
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

                // Supports listing a tenant's roles and the foreign key to Tenants declared below.
                b.HasIndex("TenantId");

                b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                    .IsUnique();

                b.ToTable("Roles");
            });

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

                // SwAccount and SwWarehouse are required, so a tenant row cannot be saved without
                // both.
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

            // Has the same shape as ProcessAppPermission but is scoped to a tenant. It is keyed by
            // TenantId and UserId, with the default clustered key.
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

            // Relationships are declared here, after every entity above, so each HasOne names an
            // entity already in the model.
            modelBuilder.Entity("RoleMembership", b =>
            {
                // The join rows get explicit constraint names and no navigation properties (the
                // null names). Unlike most relationships below, no OnDelete is set here.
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
                // Deleting a process app or a principal removes its configured permission rows by
                // cascade.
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
                // Deleting a role or a tenant cascades to the configured tenant permissions tied
                // to it, so rows rewritten by Up are deleted along with their role or tenant.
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
                // Pairs with the Kpis collection on ProcessApp. The explicit constraint name keeps
                // the foreign key's name fixed in the database.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Kpis")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_Kpis_AppId_ProcessApps_Id");

                b.Navigation("App");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Edits")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // Edits cascade from both ProcessApp and Principal, so removing the principal who
                // made an edit deletes that edit too.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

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
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // Publications already cascade from ProcessApp directly, and edits cascade from
                // ProcessApp as well. A cascade here would give SQL Server two cascade paths from
                // one app delete, which it rejects, so this relationship uses NoAction.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                    .WithOne("Publication")
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("App");

                b.Navigation("Edit");

                b.Navigation("User");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
            {
                // Role to Tenant is required and sets no OnDelete, unlike the TenantPermission
                // relationship below, which cascades.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .IsRequired()
                    .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                b.Navigation("Tenant");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
            {
                // Removing a tenant or a principal deletes the matching TenantPermission rows by
                // cascade.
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

            // Declares the collection navigations on the principal side, matching the WithMany
            // names used above for Kpi, ProcessAppEdit, ProcessAppPermission and
            // ProcessAppPublication.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Navigation("Edits");

                b.Navigation("Kpis");

                b.Navigation("Permissions");

                b.Navigation("Publications");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                // Publication is the reference navigation paired with Edit in the one-to-one
                // above; it stays null for an edit that has no publication.
                b.Navigation("Publication");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                // Permissions pairs with TenantPermission.Tenant, and Roles pairs with
                // Role.Tenant.
                b.Navigation("Permissions");

                b.Navigation("Roles");
            });
#pragma warning restore 612, 618
        }
    }
}
