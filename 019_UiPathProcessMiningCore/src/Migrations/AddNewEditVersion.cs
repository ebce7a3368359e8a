/*
 * An Entity Framework Core migration that changes the key of ProcessAppEdits from (AppId, Version)
 * to (AppId, EditVersion) and moves the ProcessAppPublishHistory foreign key to follow it.
 * EditVersion is a new int column, filled from Version for existing rows. Up drops the foreign key
 * and then the primary key, adds and fills the column, and re-creates both constraints in reverse
 * order. Down undoes each step, first rewriting publish history versions so they match the old key
 * again. BuildTargetModel describes the whole metadata model as it stands once Up has run.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <summary>
    /// DbContext binds this migration to MetadataDbContext. The Migration attribute gives the ID
    /// that EF Core sorts and records in its history table, so this class runs once per database,
    /// in ID order among the other migrations.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20230310102848_AddNewEditVersion")]
    public class AddNewEditVersion : Migration
    {
        /// <summary>
        /// The steps run in order inside one migration. The foreign key goes first because SQL
        /// Server refuses to drop a primary key that a foreign key still references. The primary
        /// key goes next so its column set can change.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint is re-created later under exactly this name. That lets Down drop it
            // by the same name whichever direction last ran.
            migrationBuilder.DropForeignKey(
                name: "FK_ProcessAppPublishHistory_ProcessAppEdits_AppId_Version",
                table: "ProcessAppPublishHistory");

            // Until a new primary key is added further down, ProcessAppEdits has no key, so only
            // the schema steps below should run in this window.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppEdits",
                table: "ProcessAppEdits");

            // EditVersion is NOT NULL, so SQL Server needs a default to fill rows that already
            // exist. Every existing row first gets 0 and is overwritten by the UPDATE below.
            // Without that update, two edits of the same app would both have (AppId, 0), and the
            // new primary key would fail.
            migrationBuilder.AddColumn<int>(
                name: "EditVersion",
                table: "ProcessAppEdits",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // This copies each row's Version into EditVersion. (AppId, Version) was the primary
            // key, so the copied (AppId, EditVersion) pairs are unique and the new key can be
            // built. Publish history rows still hold the old Version values, and after this copy
            // those values equal EditVersion. For example, an edit (A, Version 7) becomes (A,
            // EditVersion 7), and a publication (A, 7) still finds it when the foreign key
            // returns.
            migrationBuilder.Sql(@"
                UPDATE [dbo].[ProcessAppEdits]
                SET [EditVersion] = [Version]");

            // The new clustered key stores an app's edits ordered by EditVersion. Version stays on
            // the table as an ordinary column, no longer part of the key.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppEdits",
                table: "ProcessAppEdits",
                columns: new[] { "AppId", "EditVersion" })
                .Annotation("SqlServer:Clustered", true);

            // The dependent columns keep their names, AppId and Version, but they now point at the
            // edits' AppId and EditVersion. A publication's Version therefore means an edit's
            // EditVersion from here on. With NoAction, the database rejects deleting or re-keying
            // an edit while a publication still refers to it.
            migrationBuilder.AddForeignKey(
                name: "FK_ProcessAppPublishHistory_ProcessAppEdits_AppId_Version",
                table: "ProcessAppPublishHistory",
                columns: new[] { "AppId", "Version" },
                principalTable: "ProcessAppEdits",
                principalColumns: new[] { "AppId", "EditVersion" },
                onDelete: ReferentialAction.NoAction,
                onUpdate: ReferentialAction.NoAction);
        }

        /// <summary>
        /// Down restores the old key. It must turn publication versions back into the edits'
        /// Version values before EditVersion disappears, because after that the join between the
        /// tables is lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This constraint is dropped first for the same reason as in Up: the primary key below
            // cannot be dropped while the constraint references it.
            migrationBuilder.DropForeignKey(
                name: "FK_ProcessAppPublishHistory_ProcessAppEdits_AppId_Version",
                table: "ProcessAppPublishHistory");

            // The primary key on (AppId, EditVersion) is removed so that EditVersion can be
            // dropped and (AppId, Version) can become the key again.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppEdits",
                table: "ProcessAppEdits");

            // Each publication matched to an edit through (AppId, EditVersion) gets that edit's
            // Version. For example, a publication (A, 5) whose edit has EditVersion 5 and Version
            // 12 becomes (A, 12), so the foreign key re-added on (AppId, Version) finds it. The
            // inner join leaves publications without a matching edit unchanged. This UPDATE must
            // run while EditVersion still exists.
            migrationBuilder.Sql(@"
                UPDATE [ProcessAppPublishHistory]
                SET [ProcessAppPublishHistory].[Version] = [ProcessAppEdits].[Version]
                FROM [ProcessAppPublishHistory]
                    inner join [ProcessAppEdits] on [ProcessAppPublishHistory].[AppId] = [ProcessAppEdits].[AppId]
                        and [ProcessAppPublishHistory].[Version] = [ProcessAppEdits].[EditVersion]");

            // EditVersion is dropped only after the UPDATE has read it. Any value that differed
            // from Version is lost here.
            migrationBuilder.DropColumn(
                name: "EditVersion",
                table: "ProcessAppEdits");

            // Re-creating the clustered key on (AppId, Version) needs Version to be unique within
            // each AppId. The target model below marks Version as an identity column.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppEdits",
                table: "ProcessAppEdits",
                columns: new[] { "AppId", "Version" })
                .Annotation("SqlServer:Clustered", true);

            // This puts back the foreign key from before Up, with publication (AppId, Version)
            // pointing at edit (AppId, Version), under the same constraint name.
            migrationBuilder.AddForeignKey(
                name: "FK_ProcessAppPublishHistory_ProcessAppEdits_AppId_Version",
                table: "ProcessAppPublishHistory",
                columns: new[] { "AppId", "Version" },
                principalTable: "ProcessAppEdits",
                principalColumns: new[] { "AppId", "Version" },
                onDelete: ReferentialAction.NoAction,
                onUpdate: ReferentialAction.NoAction);
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records the EF Core version the model was built with. It also records 128 as the
            // longest identifier allowed, which is SQL Server's limit on object names.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.3")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Integer keys that the model marks as generated on add become SQL Server IDENTITY
            // columns, starting at 1 and going up by 1.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // This is the key storage entity of ASP.NET Core Data Protection. Its Id property is
            // stored in a column named IntId and is an identity column. FriendlyName and Xml have
            // no IsRequired, so both may be null.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("IntId");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

                b.Property<string>("FriendlyName")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Xml")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Id");

                b.ToTable("DataProtectionKeys");
            });

            // RoleMembership is named only by a string, with no entity class: a join table between
            // principals and roles. The composite key leads with PrincipalId, so the separate
            // RoleId index serves lookups by role alone. Its two foreign keys are configured in
            // the relationship section further down.
            modelBuilder.Entity("RoleMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("RoleId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Role GUID");

                b.HasKey("PrincipalId", "RoleId");

                // The membership key is nonclustered, so the table does not store rows in key
                // order.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                b.HasIndex("RoleId");

                b.ToTable("RoleMemberships", (string)null);
            });

            // TenantMembership links principals to tenants in the same way that RoleMembership
            // links them to roles. The TenantId index covers lookups by tenant, which the key, led
            // by PrincipalId, cannot serve.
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

            // Audit rows are keyed by (Timestamp, Id). Because the key is clustered, rows are
            // stored in time order, and the Guid breaks ties between entries written at the same
            // instant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
                // Timestamp is filled by SQL Server's getutcdate() when the insert supplies none,
                // so stored times are UTC.
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                // A Guid key marked generated on add is normally given a value by EF Core on the
                // client before the insert, not by the database.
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

                // Details and DetailsJSON are both required nvarchar(max), so every audit row must
                // carry both forms of its details.
                b.Property<string>("Details")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("Extra details/ information about the action");

                b.Property<string>("DetailsJSON")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("Extra details/ information about the action in JSON");

                b.Property<Guid>("Entity")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Object/ who was affected. E.g. app guid.");

                b.Property<int>("EntityType")
                    .HasColumnType("int");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Tenant GUID");

                b.Property<Guid>("User")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Subject/ who performed the action.");

                // Id alone is not the key. The same Id may appear at two different timestamps
                // without a key violation.
                b.HasKey("Timestamp", "Id");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"), true);

                b.ToTable("Audit", (string)null);
            });

            // Only columns are configured for this entity. ScanTimestamp falls back to the UTC
            // time of the insert when no value is given.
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

            // App-level permission rows for assignees. Actions is stored as a plain int. The
            // nonclustered key (AppId, AssigneeId) allows one row per assignee per app, and the
            // two named indexes serve lookups by app or by assignee alone.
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

                b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                b.ToTable("ConfiguredProcessAppPermissions");
            });

            // A restricted field is identified by its app and a field string of up to 255
            // characters. The relationship section makes this pair the target of the composite
            // foreign key from assignments.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("FieldId")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.HasKey("AppId", "FieldId");

                b.HasIndex("AppId");

                b.ToTable("ConfiguredRestrictedFields");
            });

            // An assignment's key repeats the field's key, (AppId, FieldId), and adds AssigneeId.
            // A field can therefore be assigned to many assignees, but to each one only once.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("FieldId")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("AppId", "FieldId", "AssigneeId");

                b.HasIndex("AppId");

                b.HasIndex("AssigneeId");

                b.ToTable("ConfiguredRestrictedFieldAssignments");
            });

            // Rule sets have their own Guid key. The unique (AppId, Name) index still stops two
            // rule sets of one app from sharing a name, while different apps may reuse one.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("Description")
                    .IsRequired()
                    .HasMaxLength(1024)
                    .HasColumnType("nvarchar(1024)");

                // The Model property is stored in a column named Json, so raw SQL must use Json,
                // not Model.
                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("Json");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)");

                b.HasKey("Id");

                b.HasIndex("AppId", "Name")
                    .IsUnique();

                b.ToTable("ConfiguredSetOfRules");
            });

            // The composite key lets each rule set be assigned to each assignee at most once. The
            // AssigneeId index serves lookups that do not start from a rule set.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
            {
                b.Property<Guid>("SetOfRulesId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("SetOfRulesId", "AssigneeId");

                b.HasIndex("AssigneeId");

                b.ToTable("ConfiguredSetOfRulesAssignments");
            });

            // Unlike the app permissions above, the assignee here is a Role; the relationship
            // section points AssigneeId at Roles.Id.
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

            // Rows of a distributed cache, keyed by a string id of up to 900 characters. The
            // ExpiresAtTime index lets expired entries be found without scanning the table.
            // AbsoluteExpiration and SlidingExpirationInSeconds are nullable, so either may be
            // absent.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
            {
                b.Property<string>("Id")
                    .HasMaxLength(900)
                    .HasColumnType("nvarchar(900)");

                b.Property<DateTimeOffset?>("AbsoluteExpiration")
                    .HasColumnType("datetimeoffset");

                b.Property<DateTimeOffset>("ExpiresAtTime")
                    .HasColumnType("datetimeoffset");

                b.Property<long?>("SlidingExpirationInSeconds")
                    .HasColumnType("bigint");

                b.Property<byte[]>("Value")
                    .IsRequired()
                    .HasColumnType("varbinary(max)");

                b.HasKey("Id");

                b.HasIndex("ExpiresAtTime");

                b.ToTable("DistributedCache");
            });

            // One row per ingestion run of an app. Its status int drives the computed IsSuccessful
            // flag, and three columns of ProcessApps can point at a row.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("DatabaseSchemaName")
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)");

                b.Property<string>("DetailsJson")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("FailureReason")
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                // IsSuccessful is a stored computed column: 1 when Status is 2, otherwise 0. For
                // example, Status 2 gives true and Status 3 gives false. EF reads it back after
                // inserts and updates and never writes it.
                b.Property<bool>("IsSuccessful")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasComputedColumnSql("CAST(IIF([Status] = 2, 1, 0) AS BIT)", stored: true)
                    .HasColumnType("bit");

                b.Property<string>("Kpis")
                    .HasColumnType("nvarchar(max)");

                b.Property<DateTime>("LastUpdated")
                    .HasColumnType("datetime2");

                b.Property<int>("Status")
                    .HasColumnType("int");

                b.HasKey("Id");

                // The index is ordered by app, success flag, then time. Its included columns let a
                // query such as "latest successful ingestion of app A" read FailureReason,
                // DetailsJson and Kpis straight from the index.
                b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), new[] { "FailureReason", "DetailsJson", "Kpis" });

                b.ToTable("Ingestions");
            });

            // One value per KPI name per ingestion. Value is sql_variant, mapped to object, so one
            // column can hold values of different SQL types. AppId is stored but is not part of
            // the key and has no foreign key in this model.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
            {
                b.Property<Guid>("IngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("Key")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("name of the kpi");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<object>("Value")
                    .HasColumnType("sql_variant")
                    .HasComment("value of the kpi");

                b.HasKey("IngestionId", "Key");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("IngestionId", "Key"), false);

                b.ToTable("Kpis");
            });

            // Principals are the shared target for user and group references. Memberships,
            // permissions, edits, publications and user data all point at Principals.Id.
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

            // A process app. Several columns are computed from its Json document, and three
            // optional links point at ingestions.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("AppTypeKey")
                    .IsRequired()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                // When an insert gives no value, the database default applies. The property is
                // required, so EF still refuses to save null for it.
                b.Property<string>("AppTypeVersion")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)")
                    .HasDefaultValue("");

                // Description, Kpi1Name and Kpi2Name are stored computed columns read from Json by
                // JSON_VALUE. For example, Json {"summary":{"description":"Orders"}} gives
                // Description "Orders". When the path is missing, JSON_VALUE returns NULL. To
                // change these values, change Json; they cannot be set directly.
                b.Property<string>("Description")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", stored: true)
                    .HasColumnType("nvarchar(max)");

                // The database default false applies when an insert leaves DevMode out.
                b.Property<bool>("DevMode")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasComment("If DevMode set to true the Application used as development environment");

                // FailedIngestionId, LastIngestionId and SuccessfulIngestionId are nullable Guids.
                // An app may have no ingestion of each kind.
                b.Property<Guid?>("FailedIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("Json")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Kpi1Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", stored: true)
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Kpi2Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", stored: true)
                    .HasColumnType("nvarchar(max)");

                // LastAppStatusChange is nullable, but an insert without a value gets the UTC time
                // of the insert.
                b.Property<DateTime?>("LastAppStatusChange")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                b.Property<Guid?>("LastIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.Property<string>("ProjectLocation")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)")
                    .HasDefaultValue("")
                    .HasComment("Location information for DBT project that needs to run for this app.");

                b.Property<string>("SasUri")
                    .HasColumnType("nvarchar(max)")
                    .HasComment("App Container SAS Url (encrypted)");

                // Status is stored as tinyint, so its values range from 0 to 255.
                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid?>("SuccessfulIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                // Each of these three filtered unique indexes skips NULLs. Any number of apps may
                // have no failed, last or successful ingestion, but no two apps can point at the
                // same ingestion. These indexes back the one-to-one relationships configured
                // later.
                b.HasIndex("FailedIngestionId")
                    .IsUnique()
                    .HasFilter("[FailedIngestionId] IS NOT NULL");

                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                // Together with the tenant index, UQ_UniqueAppName makes app names unique within a
                // tenant. The same name may still appear in different tenants.
                b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                    .IsUnique();

                b.ToTable("ProcessApps");
            });

            // This is the edit entity in the shape Up produces. EditVersion has no value
            // generation, so the inserting code must supply it. Version is still a
            // database-assigned identity column. EditVersion, not Version, identifies an edit
            // within its app.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the corresponding app");

                b.Property<int>("EditVersion")
                    .HasColumnType("int");

                b.Property<string>("Data")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("Contains the edit that is done in JSON");

                // Timestamp defaults to the UTC time of the insert when no value is given.
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                b.Property<string>("Type")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("The type of edit that is done");

                // UserId is nullable, which the SetNull delete rule further down needs.
                b.Property<Guid?>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Version")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int");

                // Version keeps its IDENTITY, starting at 1 and going up by 1, so SQL Server
                // assigns it on insert even though it is no longer part of the key.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"), 1L, 1);

                // The key matches the constraint added in Up: clustered on (AppId, EditVersion).
                b.HasKey("AppId", "EditVersion");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"), true);

                b.HasIndex("UserId");

                b.ToTable("ProcessAppEdits");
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

                b.ToTable("ProcessAppPermissions");
            });

            // Publications map to the ProcessAppPublishHistory table. Their key (AppId, Version)
            // is also the foreign key to an edit's (AppId, EditVersion). Because that foreign key
            // is the whole primary key, each edit has at most one publication.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the corresponding app");

                b.Property<int>("Version")
                    .HasColumnType("int");

                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                b.Property<Guid?>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("AppId", "Version");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"), true);

                b.HasIndex("UserId");

                b.ToTable("ProcessAppPublishHistory");
            });

            // Published versions of an app type per tenant, keyed by (AppTypeKey, Tenant,
            // PublishTime). The unique UQ_ProcessAppVersion index allows each Version string only
            // once per app type and tenant. IX_ProcessAppActiveVersions serves lookups of the
            // current version.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
            {
                b.Property<string>("AppTypeKey")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Process app unique code (AppType)");

                // When an insert omits Tenant, the database default GUID below fills it.
                b.Property<Guid>("Tenant")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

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

                // Metadata and ReleaseNotes carry a model length of 4096, while their column type
                // is nvarchar(max).
                b.Property<string>("Metadata")
                    .HasMaxLength(4096)
                    .HasColumnType("nvarchar(max)")
                    .HasComment("Metadata as a JSON string");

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

                // Version is limited to 450 characters because it is part of a unique index. At
                // two bytes per character, 450 characters take 900 bytes.
                b.Property<string>("Version")
                    .IsRequired()
                    .HasColumnType("nvarchar(450)");

                b.Property<bool>("VersionIsCurrent")
                    .HasColumnType("bit");

                b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"), true);

                b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                    .IsUnique();

                b.ToTable("ProcessAppVersions");
            });

            // Name–value metadata of a published version. The key is the parent version's key plus
            // PropertyName, so each property appears at most once per version.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
            {
                b.Property<string>("AppTypeKey")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Process app unique code (AppType)");

                b.Property<Guid>("Tenant")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

                b.Property<DateTime>("PublishTime")
                    .HasColumnType("datetime2");

                b.Property<string>("PropertyName")
                    .HasColumnType("nvarchar(450)")
                    .HasComment("The metadata property name");

                b.Property<string>("PropertyValue")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasComment("The metadata property value");

                b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"), true);

                // IX_ProcessAppVersionPKs covers the three parent key columns. These are the
                // columns of the foreign key to ProcessAppVersions that cascades on delete.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                b.ToTable("ProcessAppVersionMetadata");
            });

            // Per-user restricted fields, keyed by app, field and user. Separate indexes on AppId
            // and UserId serve lookups from either side.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("FieldId")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.Property<Guid>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("AppId", "FieldId", "UserId");

                b.HasIndex("AppId");

                b.HasIndex("UserId");

                b.ToTable("RestrictedFields");
            });

            // Roles belong to a tenant through TenantId, which is indexed for listing a tenant's
            // roles.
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

            // The key (AppId, UserId) allows at most one rule set per user per app. As in
            // ConfiguredSetOfRules, the Model property is stored in the Json column.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("Json");

                b.HasKey("AppId", "UserId");

                b.HasIndex("UserId");

                b.ToTable("SetOfRules");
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

                // The warehouse name is required, so every tenant row must have one, at most 255
                // characters long.
                b.Property<string>("SwWarehouse")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Snowflake Warehouse");

                b.HasKey("Id");

                b.ToTable("Tenants");
            });

            // Tenant permissions keyed by tenant and user. Actions is a plain int, and each key
            // column has its own named index.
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

            // Per-principal values stored in the UserData table, one value per key. The Value
            // column type is written in upper case here but means the same nvarchar(max).
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the Principal owning the value");

                b.Property<string>("Key")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Key used to retrieve the value");

                b.Property<string>("Value")
                    .IsRequired()
                    .HasColumnType("NVARCHAR(MAX)")
                    .HasComment("Any valid JSON");

                b.HasKey("PrincipalId", "Key");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                b.ToTable("UserData");
            });

            // From here on, entities that were already declared are reopened by name to add
            // relationships. The two memberships use explicit constraint names, so the database
            // objects keep those names.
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

            // Deleting an app or a principal removes all of its configured app permissions.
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

            // The restricted field hangs off the app's ConfiguredRestrictedFields collection.
            // Deleting the app removes the field.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("ConfiguredRestrictedFields")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("App");
            });

            // An assignment refers to its app, its assignee and its field. The app and assignee
            // keys cascade.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("ConfiguredRestrictedFieldAssignments")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                    .WithMany()
                    .HasForeignKey("AssigneeId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // This composite key reuses AppId, which also holds the cascading key to the app.
                // With NoAction, the database refuses to delete a restricted field while
                // assignments still point at it. SQL Server also rejects a second cascading path
                // from the app to this table.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                    .WithMany("Assignments")
                    .HasForeignKey("AppId", "FieldId")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("App");

                b.Navigation("Assignee");

                b.Navigation("RestrictedField");
            });

            // Deleting an app removes its configured rule sets. Each rule set is reachable from
            // the app through the ConfiguredSetOfRules collection.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                    .WithMany("ConfiguredSetOfRules")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("ProcessApp");
            });

            // An assignment disappears when its rule set or its assignee principal is deleted.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                    .WithMany()
                    .HasForeignKey("AssigneeId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", "SetOfRules")
                    .WithMany("Assignments")
                    .HasForeignKey("SetOfRulesId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Assignee");

                b.Navigation("SetOfRules");
            });

            // The assignee here is a Role, not a Principal. Deleting the role or the tenant
            // removes the permission row.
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

            // Deleting an app removes its ingestions.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Ingestions")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("App");
            });

            // Deleting an ingestion removes its KPI rows. Together with the rule above, deleting
            // an app cascades from app to ingestions to KPIs.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "Ingestion")
                    .WithMany()
                    .HasForeignKey("IngestionId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Ingestion");
            });

            // Three optional one-to-one links from an app to an ingestion, with no inverse
            // navigation on Ingestion. With NoAction, an ingestion that an app still names in one
            // of these columns cannot be deleted until that column is cleared or changed.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "FailedIngestion")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "FailedIngestionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "LastIngestionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "SuccessfulIngestion")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "SuccessfulIngestionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.Navigation("FailedIngestion");

                b.Navigation("LastIngestion");

                b.Navigation("SuccessfulIngestion");
            });

            // Edits cascade away with their app. Deleting the editing principal only nulls UserId,
            // so the edit history stays.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Edits")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                    .WithMany("Edits")
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.SetNull);

                b.Navigation("App");

                b.Navigation("User");
            });

            // Deleting the app or the principal removes all of the matching per-user permission
            // rows.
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

            // A publication is removed when its app is removed. Its user link is nulled when the
            // principal is deleted.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Publications")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                    .WithMany("Publications")
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.SetNull);

                // No principal key is given, so (AppId, Version) points at the edit's primary key,
                // (AppId, EditVersion), matching the constraint re-created in Up. With NoAction,
                // an edit that has a publication cannot be deleted on its own.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                    .WithOne("Publication")
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("App");

                b.Navigation("Edit");

                b.Navigation("User");
            });

            // Metadata rows point at their version through the full three-column key. Deleting the
            // version removes all of its properties.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                    .WithMany("MetadataProperties")
                    .HasForeignKey("AppTypeKey", "Tenant", "PublishTime")
                    .HasConstraintName("FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("ProcessAppVersion");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                    .WithMany("RestrictedFields")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("ProcessApp");

                b.Navigation("User");
            });

            // The constraint name is set explicitly, so the database object keeps that name.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .HasConstraintName("FK_Roles_TenantKey_Tenants_Id")
                    .IsRequired();

                b.Navigation("Tenant");
            });

            // Per-user rule sets cascade away when either the app or the user principal is
            // deleted.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                    .WithMany("SetOfRules")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("ProcessApp");

                b.Navigation("User");
            });

            // Tenant permissions go with their tenant or their user principal.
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

            // Deleting a principal removes all of its UserData entries, under the constraint name
            // given here.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                    .WithMany("UserData")
                    .HasForeignKey("PrincipalId")
                    .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Principal");
            });

            // The remaining blocks name the collection and reference navigations on the principal
            // side. They pair each one with the dependent navigation already configured above, for
            // example ProcessApp.Edits with ProcessAppEdit.App.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
            {
                b.Navigation("Assignments");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
            {
                b.Navigation("Assignments");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
            {
                b.Navigation("Edits");

                b.Navigation("Publications");

                b.Navigation("UserData");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Navigation("ConfiguredRestrictedFieldAssignments");

                b.Navigation("ConfiguredRestrictedFields");

                b.Navigation("ConfiguredSetOfRules");

                b.Navigation("Edits");

                b.Navigation("Ingestions");

                b.Navigation("Permissions");

                b.Navigation("Publications");

                b.Navigation("RestrictedFields");

                b.Navigation("SetOfRules");
            });

            // Publication is the single-reference inverse of ProcessAppPublication.Edit, so an
            // edit reaches at most one publication.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                b.Navigation("Publication");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
            {
                b.Navigation("MetadataProperties");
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
