/*
 * Entity Framework Core migration that moves the DataProtectionKeys table off its GUID primary key
 * and onto a new int identity key. Up adds the identity column IntId, makes Xml and FriendlyName
 * nullable nvarchar(max), drops the old key, makes the GUID Id nullable and rebuilds the key on
 * IntId. Down undoes this. It drops the key and IntId, fills in any nulls left by Up, and tightens
 * the columns again before restoring the key on Id. BuildTargetModel describes the whole metadata
 * model as it stands once this migration has run, and EF Core uses it as this migration's target
 * model.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// DbContext ties this migration to MetadataDbContext. EF Core sorts migrations by the
    /// Migration id and records that id in the migrations history table, so the id has to stay
    /// unchanged once the migration has been applied anywhere.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220221152128_NewDataProtectionKeys")]
    public class NewDataProtectionKeys : Migration
    {
        /// <summary>
        /// Order matters here. IntId must exist and be filled before it can carry the key. The old
        /// key must be dropped before Id can become nullable, because SQL Server does not allow a
        /// nullable column in a primary key.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-null with no default. This still works on a populated table
            // because SQL Server fills existing rows from the identity with seed 1 and increment
            // 1. For example, three existing rows get 1, 2 and 3, in an order the server picks.
            migrationBuilder.AddColumn<int>(
                name: "IntId",
                table: "DataProtectionKeys",
                type: "int",
                nullable: false)
                .Annotation("SqlServer:Identity", "1, 1");

            // Xml becomes nullable here, so rows written after this step may hold null. Down has
            // to handle those rows before it can make the column required again.
            migrationBuilder.AlterColumn<string>(
                name: "Xml",
                table: "DataProtectionKeys",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // Widening from nvarchar(255) to nvarchar(max) keeps every existing value intact. The
            // column was already nullable and stays that way.
            migrationBuilder.AlterColumn<string>(
                name: "FriendlyName",
                table: "DataProtectionKeys",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(255)",
                oldMaxLength: 255,
                oldNullable: true);


            // The key on Id is removed first, so that the next step can make Id nullable and the
            // constraint name can be reused for IntId.
            migrationBuilder.DropPrimaryKey(
                name: "PK_DataProtectionKeys",
                table: "DataProtectionKeys");

            // Id leaves the key and may now be null. The target model below maps no property to
            // this GUID column, so rows inserted through that model leave it empty.
            migrationBuilder.AlterColumn<Guid>(
                name: "Id",
                table: "DataProtectionKeys",
                nullable: true);

            // The constraint keeps the name PK_DataProtectionKeys but now covers IntId. Down
            // depends on that shared name when it drops the key.
            migrationBuilder.AddPrimaryKey(
                name: "PK_DataProtectionKeys",
                table: "DataProtectionKeys",
                column: "IntId");
        }

        /// <summary>
        /// This reverses Up in an order the database accepts. A column cannot be dropped while a
        /// key uses it, and a column cannot become NOT NULL while it holds nulls. Each backfill
        /// therefore runs right before the alter it enables.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removes the key on IntId, so that IntId can be dropped next.
            migrationBuilder.DropPrimaryKey(
                name: "PK_DataProtectionKeys",
                table: "DataProtectionKeys");

            // Dropping IntId discards the int identities. After this, rows can only be told apart
            // by the GUID Id, which gets its values further down.
            migrationBuilder.DropColumn(
                name: "IntId",
                table: "DataProtectionKeys");

            // Rows stored with a null Xml after Up would make the following NOT NULL alter fail.
            // Setting them to an empty string lets the alter succeed.
            migrationBuilder.Sql(@"
                UPDATE [DataProtectionKeys] SET [Xml] = '' WHERE [Xml] IS NULL;
            ");
            // The defaultValue of an empty string gives Xml a database default, which fills
            // inserts that leave the column out once it is required.
            migrationBuilder.AlterColumn<string>(
                name: "Xml",
                table: "DataProtectionKeys",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // Narrows FriendlyName back to 255 characters. No step here shortens longer values. If
            // any stored value is longer than 255 characters, SQL Server rejects the alter and the
            // downgrade stops at this point.
            migrationBuilder.AlterColumn<string>(
                name: "FriendlyName",
                table: "DataProtectionKeys",
                type: "nvarchar(255)",
                maxLength: 255,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // newid() is evaluated once per row, so every row inserted after Up without a GUID
            // gets its own value. For example, two such rows receive two different GUIDs, which
            // keeps the primary key restored below unique.
            migrationBuilder.Sql(@"
                UPDATE [DataProtectionKeys] SET [Id] = (newid()) WHERE [Id] IS NULL;
            ");
            // This has to run after the backfill above. Otherwise any row still holding a null Id
            // would make the alter fail.
            migrationBuilder.AlterColumn<Guid>(
                name: "Id",
                table: "DataProtectionKeys",
                nullable: false,
                oldNullable: true);

            // Restores the key on Id. It comes last because it needs Id to be non-null and unique
            // in every row.
            migrationBuilder.AddPrimaryKey(
                name: "PK_DataProtectionKeys",
                table: "DataProtectionKeys",
                column: "Id");
        }

#pragma warning disable 612, 618
        /// <summary>
        /// Warnings 612 and 618 flag obsolete APIs, and they are turned off around this method. The
        /// model built here has to match the entity configuration after Up, or the next generated
        /// migration will include unwanted changes.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // 128 is SQL Server's identifier length limit. UseIdentityColumns makes integer keys
            // default to SQL Server identity generation.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .UseIdentityColumns();


            // This is the key entity of the ASP.NET Core Data Protection EF Core store. Its int
            // property Id is stored in the IntId column, so the GUID column also named Id has no
            // property in this model.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // Both calls configure the same Id property and the builder merges them. Id
                    // ends up as an int stored in IntId, with its value generated on insert by the
                    // identity column.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .UseIdentityColumn();

                    // FriendlyName and Xml are nvarchar(max) with no IsRequired. This matches the
                    // nullable columns Up produces.
                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    // The key property Id maps to IntId, so this is the PK_DataProtectionKeys
                    // constraint that Up creates.
                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // This entity has no CLR type here and is configured by name, which makes it a join
            // table between principals and roles.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // The second HasKey call on the same columns only adds the nonclustered
                    // setting. The key's leading column is PrincipalId, so the separate index on
                    // RoleId serves lookups by role alone.
                    b.HasKey("PrincipalId", "RoleId");

                    b.HasKey("PrincipalId", "RoleId")
                        .IsClustered(false);

                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships");
                });

            // Same shape as RoleMembership, linking principals to tenants. The index on TenantId
            // covers lookups that don't start from the principal.
            modelBuilder.Entity("TenantMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.HasKey("PrincipalId", "TenantId");

                    b.HasKey("PrincipalId", "TenantId")
                        .IsClustered(false);

                    b.HasIndex("TenantId");

                    b.ToTable("TenantMemberships");
                });

            // Timestamp is filled by the server with getutcdate() when an insert leaves it out.
            // The clustered key starts with Timestamp, so rows are stored in time order, and Id
            // keeps two entries with the same timestamp apart.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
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

                    b.HasKey("Timestamp", "Id");

                    b.HasKey("Timestamp", "Id")
                        .IsClustered();

                    b.ToTable("Audit");
                });

            // ScanTimestamp falls back to the server's current UTC time when an insert does not
            // supply one.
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

            // There is one row per app and assignee pair, with the allowed actions held in the
            // single int Actions. Each key column has its own index, so lookups by either side
            // alone are covered.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("AppId", "AssigneeId");

                    b.HasKey("AppId", "AssigneeId")
                        .IsClustered(false);

                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // This follows the same pattern as ConfiguredProcessAppPermission, but per tenant
            // instead of per app.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("TenantId", "AssigneeId");

                    b.HasKey("TenantId", "AssigneeId")
                        .IsClustered(false);

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // Value is sql_variant, so one column can hold KPI values of different SQL types. A
            // given key can appear once per app, because (AppId, Key) is the key.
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

                    b.HasKey("AppId", "Key")
                        .IsClustered(false);

                    b.ToTable("Kpis");
                });

            // Action is part of the five-column key, so each allowed action is its own row. For
            // example, granting two actions to the same assignee on the same resource gives two
            // rows that differ only in Action.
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

                    b.HasKey("ResourceId", "ResourceType", "AssigneeId", "AssigneeType", "Action")
                        .IsClustered(false);

                    b.ToTable("Permissions");
                });

            // Id has no value generation, so the code that creates a principal must supply the
            // GUID.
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

            // Description, Kpi1Name and Kpi2Name are computed columns that read paths under
            // $.summary in Json. EF Core never writes them and reads them back after each save. If
            // a path is missing, JSON_VALUE in its default lax mode returns null.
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

                    // The server stores N'n/a' when an insert does not supply a schema version.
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

                    // As a concurrency token, Version's original value goes into the WHERE clause
                    // of updates and deletes. If another writer has changed it in the meantime, no
                    // row matches and EF Core throws DbUpdateConcurrencyException. New rows
                    // without a value get N'no-version-set'.
                    b.Property<string>("Version")
                        .IsConcurrencyToken()
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'no-version-set')");

                    b.HasKey("Id");

                    // IX_ProcessApps_Tenant supports listing apps per tenant. UQ_UniqueAppName
                    // makes each name unique within a tenant, while two different tenants may use
                    // the same name.
                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // With no IsClustered call, the (AppId, UserId) key keeps SQL Server's default, which
            // is clustered. Each column also has its own index.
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

            // The clustered key adds Id to the version triple. UQ_ProcessAppVersion still allows
            // only one row for each AppTypeKey and version. For example, a second row for the same
            // app type at version 1.2.3 is rejected even if its Id is new.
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

                    // The column type is nvarchar(max). The 4096 length is recorded on the model
                    // property.
                    b.Property<string>("ReleaseNotes")
                        .IsRequired()
                        .HasMaxLength(4096)
                        .HasColumnType("nvarchar(max)")
                        .HasComment("What is new in this app version");

                    b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id");

                    b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id")
                        .IsClustered();

                    b.HasIndex(new[] { "AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Roles are indexed by TenantId for lookups per tenant. IX_Roles_Id adds a unique
            // index on the key column Id.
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

            // Name and both Sw columns are required and capped at 255 characters. Id has no value
            // generation, so the creator supplies it.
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

            // This is the per-user tenant counterpart of ProcessAppPermission: one row per tenant
            // and user, with Actions in a single int.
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

            // Both foreign keys are required, so a membership row must point to an existing
            // principal and an existing role. The constraint names are given explicitly, so they
            // don't follow EF Core's naming convention.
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

            // Required links to Principal and Tenant, again with explicitly named constraints.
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

            // Deleting a ProcessApp or a Principal also deletes that app's or principal's
            // configured permission rows.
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

            // The assignee here is a Role rather than a Principal. Deleting the role or the tenant
            // also deletes the matching rows.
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

            // Kpis are reached from ProcessApp through its Kpis collection. Deleting the app
            // removes its KPI rows.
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

            // This is the inverse of ProcessApp.Permissions. Deleting either the app or the
            // principal removes the row.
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

            // Every role belongs to one tenant, listed in Tenant.Roles. This relationship has no
            // OnDelete call, unlike the permission relationships.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            // This is the inverse of Tenant.Permissions. Deleting the tenant or the principal
            // removes the row.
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

            // These are the collection ends of the Kpi and ProcessAppPermission relationships
            // defined above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("Kpis");

                    b.Navigation("Permissions");
                });

            // These are the collection ends of the TenantPermission and Role relationships defined
            // above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
        }
#pragma warning restore 612, 618
    }
}
