/*
 * Moves each ingestion's KPI values from separate rows in the Kpis table into a JSON column on its
 * Ingestions row. It also adds a DetailsJson column and a persisted IsSuccessful flag derived from
 * FailureReason, and swaps the single-column AppId index for a covering index keyed on AppId,
 * IsSuccessful and LastUpdated. Up runs its steps in dependency order: columns are added before
 * the UPDATE that fills Kpis, and the index comes last because it names all three new columns.
 * Down drops the new index before the columns it references, then restores the AppId index.
 * BuildTargetModel describes the full model as it stands after Up.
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
    /// The DbContext attribute binds this migration to MetadataDbContext. The Migration attribute
    /// gives the id string by which EF sorts migrations and records this one in its history table
    /// once applied. Changing that id makes a database that already ran this migration treat it as
    /// a new, unapplied one.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20221202123831_IngestionDetails")]
    public class IngestionDetails : Migration
    {
        /// <summary>
        /// The old index goes first and the two text columns are added next. Kpis is then filled
        /// from the Kpis table, and the computed flag is added after that. The new index comes last
        /// because it uses IsSuccessful as a key column and DetailsJson and Kpis as included
        /// columns, and all three must already exist.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The new index built at the end of Up has AppId as its leading key column, so seeks
            // on AppId alone can still use it once this single-column index is gone.
            migrationBuilder.DropIndex(
                name: "IX_Ingestions_AppId",
                table: "Ingestions");

            // The column is nullable with no default, so every existing ingestion row starts with
            // NULL here, and nothing in Up backfills it.
            migrationBuilder.AddColumn<string>(
                name: "DetailsJson",
                table: "Ingestions",
                type: "nvarchar(max)",
                nullable: true);

            // The column has to exist before the UPDATE below writes to it. That UPDATE builds one
            // JSON array per ingestion from its Kpis rows: rows (Key 'rows', Value 120) and (Key
            // 'cases', Value 7) become [{"Key":"rows","Value":120},{"Key":"cases","Value":7}]. An
            // ingestion with no Kpis rows keeps NULL, because FOR JSON over an empty set yields
            // NULL. Each sql_variant Value is cast to bigint, so a value that cannot convert makes
            // the UPDATE, and with it the migration, fail. The Kpis table and its rows are left in
            // place.
            migrationBuilder.AddColumn<string>(
                name: "Kpis",
                table: "Ingestions",
                type: "nvarchar(max)",
                nullable: true);

            // Migrate KPIs from table into Ingestions table json value
            migrationBuilder.Sql(@"
                UPDATE i
                SET [Kpis] =
	                (SELECT [Key], CAST([Value] AS bigint) AS [Value]
	                FROM [Kpis] k
	                WHERE k.[IngestionId] = i.[Id]
	                FOR JSON PATH)
                FROM [Ingestions] i
            ");

            // PERSISTED stores the flag in each row, and SQL Server recomputes it whenever
            // FailureReason changes. A NULL FailureReason gives 1, and any non-NULL reason gives
            // 0. IIF returns only the constants 1 or 0, so the value is never NULL, which agrees
            // with nullable: false. Rows that exist when this column is added get their flag right
            // away.
            migrationBuilder.AddColumn<bool>(
                name: "IsSuccessful",
                table: "Ingestions",
                type: "bit",
                computedColumnSql: "CAST(IIF([FailureReason] IS NULL, 1, 0) AS BIT) PERSISTED",
                nullable: false);

            // The key order AppId, IsSuccessful, LastUpdated lets a query for one app's successful
            // or failed ingestions seek to that pair and read rows already ordered by LastUpdated.
            // The SqlServer:Include annotation stores FailureReason, DetailsJson and Kpis as
            // non-key leaf columns, so such a query can return them without a lookup into the
            // table. The nvarchar(max) columns are allowed here only because they are included
            // rather than key columns.
            migrationBuilder.CreateIndex(
                    name: "IX_Ingestions_AppId_IsSuccessful_LastUpdated",
                    table: "Ingestions",
                    columns: new[] { "AppId", "IsSuccessful", "LastUpdated" }
                ).Annotation("SqlServer:Include", new[] { "FailureReason", "DetailsJson", "Kpis" });
        }

        /// <summary>
        /// Reverses the schema steps of Up. The composite index must be dropped first, because SQL
        /// Server refuses to drop a column that an index still uses as a key or included column.
        /// Dropping DetailsJson and Kpis discards whatever they hold. The rows in the Kpis table,
        /// which Up read but never deleted, are not touched.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_Ingestions_AppId_IsSuccessful_LastUpdated",
                table: "Ingestions");

            // Only the index had to be removed before this step. FailureReason, the column the
            // flag is computed from, stays in place.
            migrationBuilder.DropColumn(
                name: "IsSuccessful",
                table: "Ingestions");

            migrationBuilder.DropColumn(
                name: "DetailsJson",
                table: "Ingestions");

            migrationBuilder.DropColumn(
                name: "Kpis",
                table: "Ingestions");

            // Recreates the index that Up dropped. It is non-unique, so many ingestions can still
            // share one AppId.
            migrationBuilder.CreateIndex(
                name: "IX_Ingestions_AppId",
                table: "Ingestions",
                column: "AppId",
                unique: false);
        }

        /// <summary>
        /// Declares every entity by its name string with explicit store types, keys, indexes and
        /// delete behaviors. The Ingestion block is the part that mirrors this migration. It
        /// carries DetailsJson, Kpis, the computed IsSuccessful and the covering index, matching
        /// the state Up leaves behind. Changing this method alters no database.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // 128 is SQL Server's limit on identifier length, which bounds the index and
            // constraint names used in this model.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the value-generation strategy for integer keys that are
            // generated on add. DataProtectionKey.Id and ProcessAppEdit.Version below rely on
            // this.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property Id is stored in a column named IntId, so raw SQL against
                    // DataProtectionKeys must use IntId. The database assigns the value through
                    // IDENTITY on insert, so code does not set it.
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

                    b.ToTable("DataProtectionKeys", (string)null);
                });

            // This entity is named only by a string and has no CLR type here; it consists of its
            // two foreign-key columns. The composite key is nonclustered. The separate index on
            // RoleId exists because the key index helps only lookups that start with PrincipalId.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasComment("Principal GUID")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("RoleId")
                        .HasComment("Role GUID")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PrincipalId", "RoleId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Has the same shape as RoleMembership, pairing a principal with a tenant. The extra
            // TenantId index serves lookups by tenant, which the PrincipalId-first key cannot.
            modelBuilder.Entity("TenantMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasComment("Principal GUID")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("TenantId")
                        .HasComment("Tenant GUID")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PrincipalId", "TenantId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

                    b.HasIndex("TenantId");

                    b.ToTable("TenantMemberships", (string)null);
                });

            // Audit rows cluster on (Timestamp, Id), so they are stored in time order. When an
            // insert does not supply Timestamp, the server fills it from getutcdate(). Id
            // separates rows that share the same instant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("(getutcdate())")
                        .HasColumnType("datetime2");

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

                    // The key puts Timestamp first, so finding a single audit row by Id alone
                    // cannot use this key index.
                    b.HasKey("Timestamp", "Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    b.ToTable("Audit", (string)null);
                });

            // No HasKey call appears in this block. ScanTimestamp is filled by getutcdate() on the
            // server when an insert leaves it out.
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

                    b.ToTable("BackgroundJobs", (string)null);
                });

            // Because the key is (AppId, AssigneeId), each assignee holds at most one Actions
            // value per app, and a second insert for the same pair fails. The key is nonclustered,
            // and the two named single-column indexes cover lookups by app and by assignee
            // separately.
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

                    b.ToTable("ConfiguredProcessAppPermissions", (string)null);
                });

            // The key (AppId, FieldId) makes a field id unique only within one app, so two apps
            // may use the same FieldId.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.HasKey("AppId", "FieldId");

                    b.HasIndex("AppId");

                    b.ToTable("ConfiguredRestrictedFields", (string)null);
                });

            // AppId and FieldId together also form the foreign key to ConfiguredRestrictedField,
            // configured further down. An assignment can therefore only name a field that is
            // configured for that same app, and the three-part key allows each assignee once per
            // field.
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

                    b.ToTable("ConfiguredRestrictedFieldAssignments", (string)null);
                });

            // The assignee here is a Role, as the relationship further down shows, whereas
            // ConfiguredProcessAppPermission takes a Principal as its assignee. The key allows one
            // Actions value per role per tenant.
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

                    b.ToTable("ConfiguredTenantPermissions", (string)null);
                });

            // This is the target shape left by Up. DetailsJson and Kpis are nullable
            // nvarchar(max), and FailureReason is capped at 1023 characters and drives
            // IsSuccessful.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DetailsJson")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("FailureReason")
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // With ValueGeneratedOnAddOrUpdate, EF never sends IsSuccessful in inserts or
                    // updates and reads it back after saving. Setting the property in code does
                    // not change the stored value. Setting FailureReason to non-NULL is what makes
                    // the row read as failed.
                    b.Property<bool>("IsSuccessful")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("bit")
                        .HasComputedColumnSql("CAST(IIF([FailureReason] IS NULL, 1, 0) AS BIT) PERSISTED");

                    b.Property<string>("Kpis")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    // No name is given, so EF builds IX_Ingestions_AppId_IsSuccessful_LastUpdated
                    // from the table and column names by convention. That matches the name Up
                    // creates and Down drops.
                    b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), new[] { "FailureReason", "DetailsJson", "Kpis" });

                    b.ToTable("Ingestions", (string)null);
                });

            // Kpi stays mapped after this migration. Value is sql_variant mapped to object, so any
            // SQL scalar can be stored in it; only the copy made in Up is narrowed to bigint.
            // AppId is a plain column with no relationship configured.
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

                    // The key allows one value per KPI name per ingestion. For that reason a JSON
                    // array built in Up never repeats a Key within one ingestion.
                    b.HasKey("IngestionId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("IngestionId", "Key"), false);

                    b.ToTable("Kpis", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
                {
                    b.Property<Guid>("Id")
                        .HasComment("Principal GUID")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasComment("Type of principal, either group or user")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.ToTable("Principals", (string)null);
                });

            // Three of ProcessApp's columns are read-only values that SQL Server derives from
            // Json, and two unique or plain indexes scope apps by Tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    b.Property<string>("AppTypeVersion")
                        .ValueGeneratedOnAdd()
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)")
                        .HasDefaultValue("");

                    // JSON_VALUE extracts a scalar from Json on every read. For example, Json
                    // {"summary":{"description":"Orders"}} gives Description "Orders". In lax mode
                    // a missing path, or a path that holds an object or array, gives NULL. EF
                    // reads the value back after saving and never writes it.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

                    // The database supplies false when an insert omits the value.
                    b.Property<bool>("Detached")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasComment("Indication that the app Bound to tenant and App specific DBT");

                    b.Property<bool>("DevMode")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasComment("If DevMode set to true the Application used as development environment");

                    b.Property<string>("IngestionFailureReason")
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    b.Property<string>("Json")
                        .HasColumnType("nvarchar(max)");

                    // Kpi1Name and Kpi2Name follow the same JSON_VALUE rule as Description,
                    // reading $.summary.kpi1name and $.summary.kpi2name. Json
                    // {"summary":{"kpi1name":"Throughput"}} gives Kpi1Name "Throughput" and
                    // Kpi2Name NULL.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')");

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')");

                    // Both timestamps are nullable, so an app with no ingestions of a kind holds
                    // NULL. Nothing in this model links them to rows in Ingestions.
                    b.Property<DateTime?>("LastFailedIngestion")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("LastSuccessfulIngestion")
                        .HasColumnType("datetime2");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<Guid?>("PublishedProcessAppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("SasUri")
                        .HasColumnType("nvarchar(max)")
                        .HasComment("App Container SAS Url (encrypted)");

                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    // When an insert omits Version, the server default fills in the text
                    // no-version-set, so the required column is never left empty by the database.
                    b.Property<string>("Version")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'no-version-set')");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // The pair (Tenant, Name) must be unique: two apps in one tenant cannot share
                    // a name, while different tenants can reuse it. A duplicate insert fails with
                    // a unique-key violation.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasComment("Identifier of the corresponding app")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Version")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    // IDENTITY draws Version from one counter for the whole table, not one per
                    // app. If app A's edits get 1 and 2 and app B's edit then gets 3, A's next
                    // edit gets 4. Within one app the versions rise but can skip. The clustered
                    // key (AppId, Version) stores each app's edits together in version order.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"));

                    b.Property<string>("Data")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Contains the edit that is done in JSON");

                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("(getutcdate())")
                        .HasColumnType("datetime2");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("The type of edit that is done");

                    // UserId is nullable, which lets the SetNull delete rule further down keep the
                    // edit when its principal is removed.
                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppEdits", (string)null);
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

                    b.ToTable("ProcessAppPermissions", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasComment("Identifier of the corresponding app")
                        .HasColumnType("uniqueidentifier");

                    // Version is not generated here. (AppId, Version) is also the foreign key to
                    // ProcessAppEdit further down, so a publication must reuse the AppId and
                    // Version of an existing edit, and each edit has at most one publication. The
                    // entity is stored in the table ProcessAppPublishHistory.
                    b.Property<int>("Version")
                        .HasColumnType("int");

                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("(getutcdate())")
                        .HasColumnType("datetime2");

                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppPublishHistory", (string)null);
                });

            // The clustered key (AppTypeKey, Tenant, PublishTime) means each publish is a new row.
            // PublishTime falls back to GETUTCDATE() when not supplied.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Property<string>("AppTypeKey")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Process app unique code (AppType)");

                    b.Property<Guid>("Tenant")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'")
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTime>("PublishTime")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("GETUTCDATE()")
                        .HasColumnType("datetime2");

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

                    b.Property<string>("Version")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    // UQ_ProcessAppVersion stops two rows for the same app type and tenant from
                    // sharing a Version string, even though PublishTime differs.
                    // IX_ProcessAppActiveVersions puts VersionIsCurrent after type and tenant, so
                    // the current row for a pair can be found by seek.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
                {
                    b.Property<string>("AppTypeKey")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Process app unique code (AppType)");

                    b.Property<Guid>("Tenant")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'")
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTime>("PublishTime")
                        .HasColumnType("datetime2");

                    b.Property<string>("PropertyName")
                        .HasColumnType("nvarchar(450)")
                        .HasComment("The metadata property name");

                    b.Property<string>("PropertyValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("The metadata property value");

                    // The key extends the parent version's three-column key with PropertyName.
                    // Each published version therefore holds at most one value per property name.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                    b.ToTable("ProcessAppVersionMetadata", (string)null);
                });

            // RestrictedField is keyed on a Principal through UserId, while
            // ConfiguredRestrictedField is keyed only on app and field and links principals
            // through assignment rows. Both cascade from ProcessApp.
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

                    b.ToTable("RestrictedFields", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.Property<Guid>("Id")
                        .HasComment("Role GUID")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // The foreign key to Tenant is set in the relationship block further down,
                    // using the constraint name FK_Roles_TenantKey_Tenants_Id.
                    b.Property<Guid>("TenantId")
                        .HasComment("Foreign key Tenant ID")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    b.HasIndex("TenantId");

                    b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                        .IsUnique();

                    b.ToTable("Roles", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Property<Guid>("Id")
                        .HasComment("Tenant GUID")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Tenant Name");

                    b.Property<string>("SwWarehouse")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Snowflake Warehouse");

                    b.HasKey("Id");

                    b.ToTable("Tenants", (string)null);
                });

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

                    b.ToTable("TenantPermissions", (string)null);
                });

            // The key (PrincipalId, Key) stores one JSON value per key per principal, and a second
            // insert with the same pair fails. The value column is required, so storing NULL is
            // refused.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasComment("Identifier of the Principal owning the value")
                        .HasColumnType("uniqueidentifier");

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

                    b.ToTable("UserData", (string)null);
                });

            // This second pass adds the relationships after every entity already has its
            // properties. Calling Entity again with the same name configures that same entity
            // rather than a new one. Constraint names are given explicitly, and no delete behavior
            // is set in this block.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    // Deleting a ProcessApp or a Principal removes its configured app permissions
                    // in the database through these cascades.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("ConfiguredRestrictedFields")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");
                });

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

                    // Restrict here is needed because ProcessApp already cascades to this row
                    // directly and also through ConfiguredRestrictedField. A second cascade path
                    // would make SQL Server reject the constraint. Deleting an app still removes
                    // the assignments through the direct cascade. Deleting a configured field that
                    // still has assignments is refused.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                        .WithMany("Assignments")
                        .HasForeignKey("AppId", "FieldId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Assignee");

                    b.Navigation("RestrictedField");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    // Deleting a Role removes the tenant permissions assigned to it, and deleting
                    // a Tenant removes all of that tenant's configured permissions.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    // Cascade links ProcessApp, Ingestion and Kpi in one chain. Deleting an app
                    // removes its ingestions, and through the Kpi relationship below, every Kpi
                    // row of those ingestions.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Ingestions")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "Ingestion")
                        .WithMany()
                        .HasForeignKey("IngestionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Ingestion");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Edits")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // SetNull keeps the edit when its principal is deleted and clears UserId. This
                    // works only because UserId is a nullable Guid.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany("Edits")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.SetNull);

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
                        .WithMany("Publications")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.SetNull);

                    // This one-to-one link uses the publication's own key (AppId, Version) as its
                    // foreign key. Restrict avoids a second cascade path from ProcessApp, which
                    // already cascades to both edits and publications. Deleting an app still
                    // removes both, but deleting a single edit that has a publication is refused.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                        .WithOne("Publication")
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Edit");

                    b.Navigation("User");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
                {
                    // The three-column foreign key matches ProcessAppVersion's full key and is
                    // given an explicit constraint name. Deleting a version row removes all of its
                    // metadata properties.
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
                        .WithMany()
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    // The relationship is required and uses an explicit constraint name. No delete
                    // behavior is configured in this block.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id")
                        .IsRequired();

                    b.Navigation("Tenant");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
                {
                    // A tenant permission disappears when either its tenant or its principal is
                    // deleted.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
                {
                    // Deleting a principal removes all of its user data entries.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                        .WithMany("UserData")
                        .HasForeignKey("PrincipalId")
                        .HasConstraintName("FK_UserDataEntry_PrincipalId_Principal_Id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Principal");
                });

            // These blocks declare the collection and reference navigations on the principal side.
            // Each name must match a WithMany or WithOne string given above, such as
            // ProcessApp.Ingestions pairing with WithMany("Ingestions").
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Navigation("Assignments");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
                {
                    b.Navigation("Edits");

                    b.Navigation("Publications");

                    b.Navigation("UserData");
                });

            // Each collection listed here is the inverse of a dependent's foreign key to
            // ProcessApp declared above. For example, Edits pairs with ProcessAppEdit.App and
            // Publications pairs with ProcessAppPublication.App.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("ConfiguredRestrictedFieldAssignments");

                    b.Navigation("ConfiguredRestrictedFields");

                    b.Navigation("Edits");

                    b.Navigation("Ingestions");

                    b.Navigation("Permissions");

                    b.Navigation("Publications");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    // Publication is a single reference rather than a collection, because the link
                    // from ProcessAppPublication was declared with WithOne.
                    b.Navigation("Publication");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Navigation("MetadataProperties");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    // Permissions and Roles are the inverses of TenantPermission.Tenant and
                    // Role.Tenant. Loading them goes through the TenantId foreign keys on those
                    // tables.
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
