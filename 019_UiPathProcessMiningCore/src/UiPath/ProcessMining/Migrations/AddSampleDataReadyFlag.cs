/*
 * Adds a required SampleDataReady bit column to ProcessAppVersions, and Down removes it again. Up
 * gives the column a default of false, so rows that already exist get a value. Down drops the
 * column by name and table, and any flags stored in it are lost. BuildTargetModel describes the
 * whole model as it stands after Up, not just the new column. EF Core diffs this snapshot against
 * later model changes, so every entity, key, index and relationship it lists must match the real
 * schema. The snapshot is built in three passes: each entity's columns and keys, then foreign keys
 * and navigations, then the collection navigations on principal entities.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// The Migration identifier is the key EF records in its migrations history table. Migrations
    /// are applied in ascending order of that identifier, and one already recorded there is
    /// skipped, so renaming the string makes EF treat this migration as new.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220505071932_AddSampleDataReadyFlag")]
    public class AddSampleDataReadyFlag : Migration
    {
        /// <summary>
        /// The column is NOT NULL, so SQL Server needs a default to add it to a table that already
        /// has rows. With defaultValue false, every existing ProcessAppVersions row reads 0 right
        /// after Up runs, and inserts that leave the column out also get 0.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<bool>(
                name: "SampleDataReady",
                table: "ProcessAppVersions",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <summary>
        /// Down only reverses Up's schema change. Any true values stored in SampleDataReady are
        /// discarded, and applying Up again puts every row back to false.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "SampleDataReady",
                table: "ProcessAppVersions");
        }

        /// <summary>
        /// The model built here is never run against the database. EF uses it as the recorded model
        /// state at this migration, and each builder call below describes a column, key, index or
        /// relationship as it exists once Up has run.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // A maximum identifier length of 128 is SQL Server's limit on object names. EF
            // shortens generated key, index and constraint names so that they fit within it.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the default value-generation strategy for integer keys in this model.
            // Entities below still call UseIdentityColumn on the specific properties that rely on
            // it.
            modelBuilder.UseIdentityColumns();

            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property Id is stored in a column named IntId. Queries and
                    // migrations use IntId, while entity code keeps using Id.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // IDENTITY makes the database assign Id on insert. Any key value set in code
                    // before saving is not sent.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "DataProtectionKeys");
                });

            // This entity is declared by a bare name, not a namespace-qualified type, and holds
            // only two key columns. It links principals to roles through the two foreign keys
            // declared in the relationship pass further down.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.HasKey("PrincipalId", "RoleId");

                    // The composite GUID key is made nonclustered, so rows are not stored in key
                    // order. GUID values do not arrive in sorted order, and a clustered key on
                    // them would insert rows at scattered positions.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // The key starts with PrincipalId, so a lookup by RoleId alone cannot seek on
                    // it. This separate index serves role-side lookups and the RoleId foreign key.
                    b.HasIndex("RoleId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "RoleMemberships", (string?)null);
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

                    // Same layout as RoleMemberships, with TenantId in place of RoleId. This index
                    // covers lookups by tenant that cannot use the key, which starts with
                    // PrincipalId.
                    b.HasIndex("TenantId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantMemberships", (string?)null);
                });

            // The clustered key is (Timestamp, Id). Timestamp normally comes from the server
            // clock, so audit rows are stored roughly in insertion-time order, and Id breaks ties
            // between rows written at the same instant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // When Timestamp is left at default(DateTime), EF leaves it out of the INSERT
                    // and the server fills in getutcdate(). A value set explicitly, for example a
                    // replayed event time, is written as given.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // This Guid key part is marked as generated on add with no SQL default, so EF
                    // supplies the value on insert when it is left empty.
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

                    b.HasKey("Timestamp", "Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Audit", (string?)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // ScanTimestamp follows the same rule as Audit.Timestamp: left unset, the
                    // server stamps the current UTC time on insert.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Timestamp of last scan");

                    b.ToTable("BackgroundJobs");
                });

            // Actions is a plain int, and the database places no constraint on which values it
            // holds. Each (AppId, AssigneeId) pair can appear only once because of the composite
            // key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("AppId", "AssigneeId");

                    // As with the membership tables, the composite GUID primary key is
                    // nonclustered.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), false);

                    // The index names are fixed explicitly rather than left to convention. Later
                    // migrations that alter or drop these indexes refer to them by exactly these
                    // names.
                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredProcessAppPermissions");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // Each (tenant, assignee) pair holds one Actions value. A second grant for the
                    // same pair has to update the existing row, because inserting another row
                    // violates the key.
                    b.HasKey("TenantId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"), false);

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredTenantPermissions");
                });

            // The key is (AppId, Key), so each app holds at most one value per KPI name. Key is
            // capped at 255 characters, which lets it be part of the index key; an nvarchar(max)
            // column cannot be.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("name of the kpi");

                    // sql_variant lets one column hold values of different SQL types row by row,
                    // for example an int in one KPI and a string in another. The CLR side is
                    // object, so readers must check the runtime type of what comes back.
                    b.Property<object>("Value")
                        .HasColumnType("sql_variant")
                        .HasComment("value of the kpi");

                    b.HasKey("AppId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Key"), false);

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Kpis");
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

                    // The type key is required and capped at 1023 characters.
                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // Description is a computed column. EF never writes it and re-reads it after
                    // each save. For example, Json of {"summary":{"description":"Demo"}} gives
                    // Description "Demo". A missing path or a null Json gives NULL, because
                    // JSON_VALUE is in lax mode.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

                    b.Property<string>("IngestionFailureReason")
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // Json is the source for every computed column on this table. Changing the
                    // shape of its summary object changes what Description, Kpi1Name and Kpi2Name
                    // return.
                    b.Property<string>("Json")
                        .HasColumnType("nvarchar(max)");

                    // Same computed pattern as Description, reading summary.kpi1name from Json.
                    // The value cannot be set directly through the entity.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')");

                    // Reads summary.kpi2name from Json in the same way. A JSON value over 4000
                    // characters also yields NULL, because JSON_VALUE returns at most
                    // nvarchar(4000).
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

                    // Status is stored as tinyint, so only values 0 to 255 fit.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    // Version is a concurrency token. EF adds its original value to the WHERE
                    // clause of every UPDATE and DELETE. If another writer changed it in the
                    // meantime, zero rows match and SaveChanges throws
                    // DbUpdateConcurrencyException.
                    b.Property<string>("Version")
                        .IsConcurrencyToken()
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'no-version-set')");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // App names are unique per tenant only. Two apps named "Sales" in the same
                    // tenant violate UQ_UniqueAppName, while the same name in two different
                    // tenants is allowed.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessApps");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Version comes from an IDENTITY column shared by the whole table, not a
                    // counter per app. If app A is edited, then app B, then app A again, A's edits
                    // get versions 1 and 3 and B's edit gets 2. Versions rise within one app but
                    // can have gaps.
                    b.Property<int>("Version")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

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

                    // The clustered key (AppId, Version) stores each app's edits together in
                    // version order, so reading an app's edit history is a range scan.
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

            // Rows are stored in ProcessAppPublishHistory, not in a table named after the entity.
            // The key (AppId, Version) is also the foreign key to ProcessAppEdits declared further
            // down, so each publication corresponds to exactly one edit.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Version is not generated here; the caller must supply it. It has to equal
                    // the Version of an existing edit of the same app, or the foreign key to
                    // ProcessAppEdits rejects the insert.
                    b.Property<int>("Version")
                        .HasColumnType("int");

                    // When Description is left null on insert, EF omits it and the server stores
                    // an empty string, so the required column is never NULL.
                    b.Property<string>("Description")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValue("")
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

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPublishHistory");
                });

            // Each row is one release of an app type. A release is identified by its type key and
            // major, minor and patch numbers, and Id is added as the last key column.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    // The type key here is capped at 255 characters, while ProcessApps allows 1023
                    // for its AppTypeKey.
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

                    // This mirrors exactly the column Up adds: bit, not null, default false.
                    // Because the snapshot and the database agree, the next migration EF scaffolds
                    // will not try to add SampleDataReady again.
                    b.Property<bool>("SampleDataReady")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    // The file list is kept as one comma-separated string. Splitting and
                    // validating its entries is left to the code that reads the column.
                    b.Property<string>("SampleFileNames")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Comma-separated list of files that this app expects during ingestion");

                    // Id is part of the clustered key, but the unique index below still allows
                    // only one row per version. For example, a second row for type X at 1.2.0 with
                    // a new Id fails UQ_ProcessAppVersion.
                    b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id"));

                    b.HasIndex(new[] { "AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersions");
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

                    // This index serves lookups of a tenant's roles and the TenantId foreign key
                    // declared in the relationship pass.
                    b.HasIndex("TenantId");

                    b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                        .IsUnique();

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Roles");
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

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Tenants");
                });

            // No IsClustered call is made for this key, so it keeps SQL Server's default clustered
            // primary key. This differs from ConfiguredTenantPermissions, whose key is
            // nonclustered.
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

            // The relationship pass starts here. It runs after every entity has been declared, so
            // each foreign key can name its principal entity by string.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    // The null navigation name and the empty WithMany() mean neither side has a
                    // navigation property for this link. The join row is reached only through its
                    // key columns, and the constraint names are fixed explicitly.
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

            // Both relationships cascade. Deleting a ProcessApp, or the Principal named as
            // assignee, deletes its configured permission rows in the database.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    // Here the assignee is a Role, not a Principal as in
                    // ConfiguredProcessAppPermission. AssigneeId in this table must therefore hold
                    // a role Id, and deleting that role cascades to its rows.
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
                    // Kpis is the collection on ProcessApp. Deleting an app deletes its KPI rows
                    // through FK_Kpis_AppId_ProcessApps_Id.
                    RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Kpis")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired(), "FK_Kpis_AppId_ProcessApps_Id");

                    b.Navigation("App");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    // Edits cascade from both their app and their author. Deleting either one
                    // removes the matching ProcessAppEdits rows.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
                {
                    // App permissions cascade the same way, from both the app and the user's
                    // Principal row.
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
                    // Publications cascade from their app and their user, like edits.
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

                    // This links a publication one-to-one with the edit sharing its (AppId,
                    // Version). NoAction is needed because publications already cascade from
                    // ProcessApp through AppId, and edits cascade from it too. SQL Server rejects
                    // a foreign key that creates a second cascade path. Deleting an edit that
                    // still has a publication fails; deleting the app removes both through their
                    // direct cascades.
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
                    // Roles is the collection on Tenant. No delete behavior is set here, unlike
                    // the cascading relationships elsewhere in this pass.
                    RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired(), "FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
                {
                    // Deleting a tenant, or the user's Principal row, cascades to that tenant's
                    // permission rows.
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

            // These calls complete the collection side of the WithMany("...") pairs above. Each
            // name must match a name used there, or the model would hold two separate
            // relationships.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("Edits");

                    b.Navigation("Kpis");

                    b.Navigation("Permissions");

                    b.Navigation("Publications");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    // This is the reference side of the one-to-one link from
                    // ProcessAppPublication.Edit, and it is null for edits that were never
                    // published.
                    b.Navigation("Publication");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    // These complete the Tenant collections named in the TenantPermission and Role
                    // relationships above.
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
        }
    }
}
