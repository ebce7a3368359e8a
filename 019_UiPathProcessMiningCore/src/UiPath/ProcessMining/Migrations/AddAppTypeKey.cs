/*
 * Adds a required AppTypeKey text column to ProcessApps, fills it from the integer Type column,
 * and can remove it again. Up adds the column with an empty-string default so rows already in the
 * table satisfy NOT NULL. It then runs a raw SQL update that rewrites every row from Type. Down
 * only drops the column, and neither direction touches Type. BuildTargetModel gives Entity
 * Framework Core the full metadata schema as it stands after Up, which serves as the reference
 * model for this step.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to MetadataDbContext. The Migration attribute
    /// gives the identifier that Entity Framework Core sorts migrations by and records in its
    /// history table once Up has run.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220324085036_AddAppTypeKey")]
    public class AddAppTypeKey : Migration
    {
        /// <summary>
        /// Statement order matters here: the SQL update refers to AppTypeKey, so it can only run
        /// after AddColumn has created it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is NOT NULL, the empty-string default is what lets SQL Server add
            // it to a table that already has rows; each existing row starts with an empty string
            // until the update below rewrites it.
            migrationBuilder.AddColumn<string>(
                name: "AppTypeKey",
                table: "ProcessApps",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "");

            // Maps each stored Type to a key: 0 becomes 'p2p', 1 becomes 'custom', 2 becomes
            // 'o2c'. Any other value, for example 5, falls to the else branch and keeps the empty
            // string. The update has no WHERE clause, so every row of ProcessApps is rewritten.
            migrationBuilder.Sql("update ProcessApps set AppTypeKey=case when Type=0 then 'p2p' when Type=1 then 'custom' when Type=2 then 'o2c' else '' end");
        }

        /// <summary>
        /// Drops AppTypeKey together with its data. Keys written by Up's mapping can be rebuilt
        /// from Type by running Up again, but values set any other way are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "AppTypeKey",
                table: "ProcessApps");
        }

        /// <summary>
        /// Describes every entity, key, index and relationship the database has once Up has run.
        /// Entities are named by string, so this description does not depend on the current CLR
        /// classes. The first group of blocks declares properties, keys and indexes. The later
        /// blocks, starting again at RoleMembership, add foreign keys and navigations to entities
        /// that are already declared.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // A MaxIdentifierLength of 128 matches SQL Server's limit on identifier names, so key,
            // index and constraint names in this model must stay within 128 characters.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the model-wide strategy for generated integer keys; the Id of
            // DataProtectionKey and the Version of ProcessAppEdit opt into it below with
            // UseIdentityColumn.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Backing table for ASP.NET Core data protection keys. The CLR property Id maps to a
            // column named IntId, so raw SQL against DataProtectionKeys must use IntId.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // Makes the key an IDENTITY column, so the database assigns it on insert and
                    // the caller leaves it unset.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // A shared join table between Principals and Roles with no CLR class of its own. The
            // composite key lets each principal appear at most once per role.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.HasKey("PrincipalId", "RoleId");

                    // The key is declared nonclustered, so it gives the table no clustered index.
                    // Lookups by principal use the key's leading column, and the separate RoleId
                    // index serves lookups by role.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same layout as RoleMembership, pairing principals with tenants: one row per
            // principal and tenant, a nonclustered composite key, and an extra index for lookups
            // by TenantId.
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

            // The key is Timestamp then Id and is clustered, so audit rows are stored in time
            // order and a time-range query reads neighbouring rows; Id separates entries that
            // share a timestamp.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // ValueGeneratedOnAdd together with a SQL default lets the database fill
                    // Timestamp from getutcdate() on insert, so entry times come from the server
                    // clock in UTC.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // Details, Entity, Operation and User are all required and capped at 255
                    // characters; a longer value or a null is rejected when the row is written.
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

                    b.ToTable("Audit", (string)null);
                });

            // Records one scan time per BackgroundJobIdentifier; like Audit.Timestamp,
            // ScanTimestamp falls back to the server's UTC time when the insert leaves it to the
            // database.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // The default only applies on insert; a later scan has to update ScanTimestamp
                    // itself, because nothing in this model refreshes it.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Timestamp of last scan");

                    b.ToTable("BackgroundJobs");
                });

            // Grants an assignee an Actions value on one process app. The pair AppId and
            // AssigneeId is the nonclustered key, so each assignee holds at most one row per app,
            // and its Actions int carries all that assignee's rights on it.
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

                    // The key already covers AppId as its leading column, and these two named
                    // indexes add single-column lookups by app and by assignee.
                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // Tenant-level counterpart of the configured app permission: one Actions int per
            // tenant and assignee pair. The relationship block further down shows the assignee
            // here is a Role, not a Principal.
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

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // Value is sql_variant, so one column can hold numbers, text or dates, with the type
            // varying from row to row. Keying on AppId plus Key makes each KPI name unique within
            // an app, while different apps may reuse a name.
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

            // Principal rows carry only an id and an int Type; memberships, permissions and edits
            // all point back here by Id.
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

            // ProcessApp is the central entity: KPIs, edits and permissions hang off it by AppId,
            // and it belongs to a tenant through the Tenant GUID.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    // Matches the column Up creates: required and unbounded in length. The empty
                    // string Up leaves for unmapped types still satisfies IsRequired at the
                    // database.
                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Description, Kpi1Name and Kpi2Name are computed by SQL Server with
                    // JSON_VALUE from the Json column, so they are read-only to the application
                    // and follow Json on every change. A null Json or a missing path yields null.
                    // For example, Json with no summary.kpi2name gives a null Kpi2Name.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

                    // Capped at 1023 characters, so a longer failure reason is rejected by the
                    // database rather than cut short.
                    b.Property<string>("IngestionFailureReason")
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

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

                    // Stored as byte in C# and tinyint in SQL Server, so Status can only take
                    // values from 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    // Type is the integer that Up read to fill AppTypeKey; both columns stay in
                    // the table side by side.
                    b.Property<int>("Type")
                        .HasColumnType("int");

                    // Version is a concurrency token. Entity Framework Core adds the originally
                    // read value to the WHERE clause of updates and deletes; if another writer
                    // changed it in the meantime, no row matches and SaveChanges throws
                    // DbUpdateConcurrencyException. The check only catches conflicting writes that
                    // also changed Version. New rows that leave it unset get 'no-version-set' from
                    // the SQL default.
                    b.Property<string>("Version")
                        .IsConcurrencyToken()
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'no-version-set')");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // UQ_UniqueAppName makes app names unique within a tenant: two apps in the
                    // same tenant cannot share a Name, while the same name in two tenants is
                    // allowed.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // An append-only log of edits per app, keyed by AppId and Version. Version is an
            // IDENTITY, so numbering runs across the whole table, not per app. For example, if
            // apps A and B edit in turn, A gets 1 and 3 and B gets 2 and 4. An app's edits keep
            // their order but leave gaps.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<int>("Version")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"));

                    b.Property<string>("Data")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Contains the edit that is done in JSON");

                    // Timestamp comes from getutcdate() on insert, the same way as in Audit.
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

                    // Clustering on AppId then Version stores each app's edits together in order,
                    // so reading one app's history scans neighbouring rows.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppEdits");
                });

            // Direct per-user permission on an app, keyed by AppId and UserId. No clustering
            // choice is made here, so SQL Server's default clustered primary key applies, unlike
            // the configured permission tables.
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

            // The key has five parts, including Id. The unique index UQ_ProcessAppVersion on the
            // first four still forbids two rows with the same app type and version number, so Id
            // cannot let duplicates in. For example, 'custom' at 1.2.0 can exist only once.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Property<string>("AppTypeKey")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Process app unique code (AppType)");

                    // Major, minor and patch are separate ints so the clustered key orders
                    // versions numerically; 1.10.0 sorts after 1.9.0, which a single text column
                    // would not do.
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

                    // Model is required and unbounded; every stored version must carry one.
                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ReleaseNotes")
                        .IsRequired()
                        .HasMaxLength(4096)
                        .HasColumnType("nvarchar(max)")
                        .HasComment("What is new in this app version");

                    b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id"));

                    b.HasIndex(new[] { "AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Roles are scoped to a tenant through TenantId, which has its own index for listing a
            // tenant's roles. Role names are not made unique by any index here.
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

            // Tenant rows hold a name plus account and warehouse strings, all required and capped
            // at 255 characters; roles and permissions hang off Tenant.Id.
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

            // Direct per-user permission on a tenant, shaped like ProcessAppPermission: one
            // Actions int per tenant and user, with indexes on each side.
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

            // From here on, the blocks attach foreign keys to the entities declared above. Both
            // sides of a role membership are required, so a row needs an existing principal and an
            // existing role.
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

            // Both foreign keys are required, so a tenant membership row can only point at an
            // existing principal and an existing tenant.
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

            // With cascade delete on both sides, deleting a process app or a principal also
            // removes the configured permission rows that refer to it.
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
                    // The assignee is a Role here, while the app-level configured permission above
                    // assigns to a Principal. Deleting either the role or the tenant cascades to
                    // these rows.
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

            // KPIs belong to one app through the App navigation and are listed on ProcessApp.Kpis;
            // deleting the app deletes its KPIs.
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

            // Edits have two cascading parents: deleting an app removes its edit log, and deleting
            // a principal removes every edit recorded under that UserId.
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

            // As with edits, direct app permissions are deleted together with either their app or
            // their user, and ProcessApp.Permissions lists them.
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

            // Each role must belong to an existing tenant and is listed on Tenant.Roles.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            // Tenant permissions follow both their tenant and their user, and are deleted when
            // either one is deleted.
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

            // Registers the collection navigations on ProcessApp; the names must match the
            // WithMany arguments given above for edits, KPIs and permissions.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("Edits");

                    b.Navigation("Kpis");

                    b.Navigation("Permissions");
                });

            // Same for Tenant: Permissions and Roles pair with the WithMany names used in the
            // TenantPermission and Role blocks.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
        }
    }
}
