/*
 * Reshapes the ProcessApps table. Up copies Detached into DevMode, then drops Detached, Version,
 * PublishedProcessAppId and the three summary columns. It makes Json required, re-adds the summary
 * columns as values read from Json, and fills a new ProjectLocation path from the matching current
 * ProcessAppVersions row. Down restores the earlier columns and copies DevMode back into Detached,
 * but Version and PublishedProcessAppId return only as defaults or nulls because Up kept none of
 * their values. BuildTargetModel describes the whole metadata model as it stands once Up has run,
 * and EF reads it as this migration's target model. Within each method the steps run in order, and
 * several of them depend on a column that an earlier step created or left in place.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

#pragma warning disable CA1505 // Avoid unmaintainable code

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <summary>
    /// Binds the migration to MetadataDbContext, so the EF tooling applies it only for that
    /// context. The id string in the Migration attribute is what the migrations history table
    /// records, and it sets this migration's place in the ordered list EF applies.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20221215131150_SevereLinkToAppRegistry")]
    public class SevereLinkToAppRegistry : Migration
    {
        /// <summary>
        /// Every raw SQL step assumes SQL Server, since it uses JSON_VALUE, FIRST_VALUE OVER and
        /// CAST to UNIQUEIDENTIFIER. The order of steps is load-bearing. The DevMode copy must run
        /// before Detached is dropped. ProjectLocation must exist with its empty default before the
        /// closing UPDATE writes into it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Copies each row's Detached flag into DevMode while both columns still exist; after
            // the next step the flag survives only in DevMode. This migration never adds DevMode,
            // so the column has to be present already or the statement fails.
            migrationBuilder.Sql("UPDATE ProcessApps SET DevMode = Detached");
            // Detached's values are gone after this drop. Down recreates the column with false for
            // every row and then copies DevMode back into it.
            migrationBuilder.DropColumn(
            name: "Detached",
            table: "ProcessApps");

            // Every Version value is discarded here. Down can refill the column only with its SQL
            // default text, not the values held before.
            migrationBuilder.DropColumn(
            name: "Version",
            table: "ProcessApps");

            // PublishedProcessAppId is dropped with its data. Down re-adds it as nullable, so
            // every row comes back NULL.
            migrationBuilder.DropColumn(
            name: "PublishedProcessAppId",
            table: "ProcessApps");

            // Whatever these three summary columns held is discarded by the drops. After they are
            // re-added below, their values are computed from Json on each read and can't be
            // written directly.
            migrationBuilder.DropColumn(
            name: "Kpi1Name",
            table: "ProcessApps");

            migrationBuilder.DropColumn(
            name: "Kpi2Name",
            table: "ProcessApps");

            migrationBuilder.DropColumn(
            name: "Description",
            table: "ProcessApps");

            // Json becomes NOT NULL with an empty-string column default, matching IsRequired on
            // Json in the target model below. The summary columns added next all read from this
            // column.
            migrationBuilder.AlterColumn<string>(
                name: "Json",
                table: "ProcessApps",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // Kpi1Name is computed on read with JSON_VALUE. For Json
            // {"summary":{"kpi1name":"Throughput"}} it yields 'Throughput'. If summary or kpi1name
            // is absent, the default lax path mode returns NULL, which is why the column is
            // nullable. Path keys are matched case-sensitively, so a key spelled "Kpi1Name" in the
            // document would also give NULL.
            migrationBuilder.AddColumn<string>(
                name: "Kpi1Name",
                table: "ProcessApps",
                type: "nvarchar(1023)",
                maxLength: 1023,
                nullable: true,
                computedColumnSql: "JSON_VALUE(Json,'$.summary.kpi1name')");

            // Same pattern as Kpi1Name, reading the kpi2name key under summary.
            migrationBuilder.AddColumn<string>(
                name: "Kpi2Name",
                table: "ProcessApps",
                type: "nvarchar(1023)",
                maxLength: 1023,
                nullable: true,
                computedColumnSql: "JSON_VALUE(Json,'$.summary.kpi2name')");

            // Description reads $.summary.description with the same lax JSON_VALUE lookup, so an
            // app whose Json lacks that key gets NULL.
            migrationBuilder.AddColumn<string>(
                name: "Description",
                table: "ProcessApps",
                type: "nvarchar(1023)",
                maxLength: 1023,
                nullable: true,
                computedColumnSql: "JSON_VALUE(Json,'$.summary.description')");

            // Added as NOT NULL with an empty-string default, so every existing row holds '' at
            // once. The UPDATE below then rewrites every row, and apps with no matching version
            // row receive '' again.
            migrationBuilder.AddColumn<string>(
                name: "ProjectLocation",
                table: "ProcessApps",
                type: "nvarchar(1023)",
                maxLength: 1023,
                nullable: false,
                defaultValue: "",
                comment: "Location information for DBT project that needs to run for this app.");

            // The CTE left-joins each app to current ProcessAppVersions rows with its AppTypeKey
            // whose Tenant is the all-zero GUID or the app's own tenant. FIRST_VALUE (ordered by
            // Tenant descending) and MAX(Tenant) both pick the top-sorted tenant, so arVersion and
            // arTenant come from one row, and DISTINCT leaves one row per app. Example with
            // AppTypeKey 'p2p' and Version '1.2': a zero-GUID match gives
            // 'p2p/1.2/dbtProject.zip'. A tenant match prefixes the lowercased 36-character tenant
            // GUID and a slash. No match leaves arTenant NULL and writes ''.
            migrationBuilder.Sql(@"
with cte as (
select distinct pa.id
, FIRST_VALUE(appreg.[Version]) OVER (partition by pa.id order by appreg.Tenant desc)  as arVersion
, MAX(appreg.Tenant) OVER (partition by pa.id) as arTenant
from ProcessApps pa left join ProcessAppVersions appreg on pa.AppTypeKey = appreg.AppTypeKey and appreg.[VersionIsCurrent] = 1
and (appreg.Tenant = CAST(0x0 AS UNIQUEIDENTIFIER) or appreg.Tenant = pa.Tenant)
)
update ProcessApps set [ProjectLocation] =
case
  when arTenant is null then ''
  when arTenant = CAST(0x0 AS UNIQUEIDENTIFIER) then concat(AppTypeKey,'/',arVersion,'/dbtProject.zip')
  else concat(lower(convert(nvarchar(36),arTenant)),'/',AppTypeKey,'/',arVersion,'/dbtProject.zip')
end
from ProcessApps pa join cte on pa.Id = cte.id;"
            );
        }

        /// <summary>
        /// Restores the earlier ProcessApps shape roughly in reverse. Detached is re-added with
        /// false for every row and only then overwritten from DevMode, so the closing UPDATE has to
        /// stay last. DevMode is left in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The paths Up computed are discarded, since the earlier shape has no column for them.
            migrationBuilder.DropColumn(
                name: "ProjectLocation",
                table: "ProcessApps");

            // The computed summary columns depend on Json, so they are dropped before Json is
            // altered and re-added, computed as in Up, afterwards.
            migrationBuilder.DropColumn(
                name: "Kpi1Name",
                table: "ProcessApps");

            // Dropped for the same reason as Kpi1Name above, before Json changes nullability.
            migrationBuilder.DropColumn(
                name: "Kpi2Name",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "Description",
                table: "ProcessApps");

            // Added as nullable with no default, so the column can be created on a populated table
            // and every existing row gets NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "PublishedProcessAppId",
                table: "ProcessApps",
                type: "uniqueidentifier",
                nullable: true);

            // Json becomes nullable again. The old type arguments describe the NOT NULL column
            // being changed, and existing values are kept as they are.
            migrationBuilder.AlterColumn<string>(
                name: "Json",
                table: "ProcessApps",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // Re-added with exactly the definition Up uses, so the summary columns read the same
            // JSON paths in both directions.
            migrationBuilder.AddColumn<string>(
                name: "Kpi1Name",
                table: "ProcessApps",
                type: "nvarchar(1023)",
                maxLength: 1023,
                nullable: true,
                computedColumnSql: "JSON_VALUE(Json,'$.summary.kpi1name')");

            migrationBuilder.AddColumn<string>(
                name: "Kpi2Name",
                table: "ProcessApps",
                type: "nvarchar(1023)",
                maxLength: 1023,
                nullable: true,
                computedColumnSql: "JSON_VALUE(Json,'$.summary.kpi2name')");

            migrationBuilder.AddColumn<string>(
                name: "Description",
                table: "ProcessApps",
                type: "nvarchar(1023)",
                maxLength: 1023,
                nullable: true,
                computedColumnSql: "JSON_VALUE(Json,'$.summary.description')");

            // NOT NULL with default false, so existing rows hold 0 until the UPDATE at the end of
            // Down copies DevMode in.
            migrationBuilder.AddColumn<bool>(
                name: "Detached",
                table: "ProcessApps",
                type: "bit",
                nullable: false,
                defaultValue: false,
                comment: "Indication that the app Bound to tenant and App specific DBT");

            // Existing rows cannot get their old Version back, because Up dropped those values.
            // Every row receives the SQL default text, and later inserts that leave Version out
            // get it too.
            migrationBuilder.AddColumn<string>(
                name: "Version",
                table: "ProcessApps",
                type: "nvarchar(255)",
                maxLength: 255,
                nullable: false,
                defaultValueSql: "(N'no-version-set')");

            // Must run after Detached has been re-added above. It copies each row's DevMode into
            // Detached, restoring the flag Up moved out of Detached.
            migrationBuilder.Sql("UPDATE ProcessApps SET Detached = DevMode");
        }

        /// <summary>
        /// Describes every entity, key, index and relationship as they stand once Up has run. EF
        /// exposes this as the migration's target model. For ProcessApps it shows the shape Up
        /// leaves: DevMode and ProjectLocation present, and Detached, Version and
        /// PublishedProcessAppId absent.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // MaxIdentifierLength of 128 matches SQL Server's identifier limit. EF shortens the
            // names it derives for keys, indexes and constraints so they fit within it.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the default value-generation strategy. Integer keys marked
            // ValueGeneratedOnAdd are therefore numbered by the database rather than by EF.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // The entity's Id property is stored in a column named IntId. The column is an
            // IDENTITY, so EF leaves it out of inserts and reads the assigned number back.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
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

            // Configured by name only, as a pair of GUIDs. The nonclustered composite key allows
            // each principal and role pair at most once. Because PrincipalId leads that key,
            // RoleId gets its own index so lookups by role alone don't scan.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.HasKey("PrincipalId", "RoleId")
                        .IsClustered(false);

                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same layout as RoleMembership, pairing principals with tenants and indexing TenantId
            // separately from the key.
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

            // Rows are clustered on (Timestamp, Id), so they are stored in time order. Id only
            // separates rows that share a timestamp.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // An insert that omits Timestamp gets the database's UTC time from
                    // getutcdate().
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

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

                    b.HasKey("Timestamp", "Id")
                        .IsClustered();

                    b.ToTable("Audit", (string)null);
                });

            // ScanTimestamp falls back to the database's UTC time when an insert leaves it out.
            // BackgroundJobIdentifier is required and limited to 255 characters.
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

            // Composite nonclustered key: a principal has at most one Actions value per app. The
            // two named indexes cover lookups by app and by assignee separately.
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

            // A FieldId is configured at most once per app. The AppId index supports loading every
            // configured field for one app.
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

            // One row records that one assignee is given one configured field of one app. The
            // (AppId, FieldId) prefix of the key is also the foreign key to
            // ConfiguredRestrictedField declared further down.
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

            // The Model property is stored in a column named Json. The unique (AppId, Name) index
            // stops two rule sets in one app from sharing a name, while different apps may reuse
            // it.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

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

            // Each assignee is linked to a given set of rules at most once. AssigneeId has its own
            // index because it is the second key column.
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

            // Same key and index layout as ConfiguredProcessAppPermission, keyed by tenant instead
            // of app. AssigneeId here points at Roles; see its relationship further down.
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

                    // Persisted computed bit: FailureReason NULL gives 1, and any non-null text,
                    // even an empty string, gives 0. EF never writes it and reads it back after
                    // each insert or update.
                    b.Property<bool>("IsSuccessful")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("bit")
                        .HasComputedColumnSql("CAST(IIF([FailureReason] IS NULL, 1, 0) AS BIT) PERSISTED");

                    b.Property<string>("Kpis")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                    // With this key order, a seek on AppId and IsSuccessful returns rows already
                    // ordered by LastUpdated. The included columns let such a query read
                    // FailureReason, DetailsJson and Kpis from the index without visiting the
                    // table.
                    b.HasIndex("AppId", "IsSuccessful", "LastUpdated")
                        .IncludeProperties(["FailureReason", "DetailsJson", "Kpis"]);

                    b.ToTable("Ingestions");
                });

            // One row per KPI name per ingestion, under a nonclustered key. Value is sql_variant
            // mapped to object, so rows can carry values of different SQL types.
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

                    b.HasKey("IngestionId", "Key")
                        .IsClustered(false);

                    b.ToTable("Kpis");
                });

            // Principal is the target of most user and assignee foreign keys below. Deleting one
            // cascades through many of them.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // Generated on add with an empty-string default. If an insert leaves
                    // AppTypeVersion null, EF omits the column and the database stores ''.
                    b.Property<string>("AppTypeVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("nvarchar(1023)")
                        .HasMaxLength(1023)
                        .HasDefaultValue("");

                    // Mapped as a computed column over Json, matching the JSON_VALUE expression Up
                    // uses. EF reads it back after writes instead of sending it.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

                    // DevMode defaults to false in the database. It is the column Up copies the
                    // old Detached flag into.
                    b.Property<bool>("DevMode")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasComment("If DevMode set to true the Application used as development environment");

                    b.Property<Guid?>("FailedIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("IngestionFailureReason")
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    b.Property<string>("Json")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Kpi1Name and Kpi2Name are read-only computed values drawn from Json's
                    // summary object. Changing the KPI names means changing Json.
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

                    // Same default-on-add handling as AppTypeVersion. Up fills this column for
                    // existing rows, while new rows get '' unless a value is supplied.
                    b.Property<string>("ProjectLocation")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("nvarchar(1023)")
                        .HasMaxLength(1023)
                        .HasDefaultValue("")
                        .HasComment("Location information for DBT project that needs to run for this app.");

                    b.Property<string>("SasUri")
                        .HasColumnType("nvarchar(max)")
                        .HasComment("App Container SAS Url (encrypted)");

                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid?>("SuccessfulIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    // The unique index is filtered to non-null values. Many apps can have no
                    // failed ingestion, but two apps can't point at the same one. The
                    // SuccessfulIngestionId index below applies the same rule.
                    b.HasIndex("FailedIngestionId")
                        .IsUnique()
                        .HasFilter("[FailedIngestionId] IS NOT NULL");

                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // App names are unique within a tenant but may repeat across tenants.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // Version draws from one IDENTITY counter for the whole table, not a counter per app.
            // If app A is edited, then app B, then app A again, A holds versions 1 and 3 and B
            // holds 2. (AppId, Version) is the clustered key.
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

                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("The type of edit that is done");

                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "Version")
                        .IsClustered();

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

            // Version here is not generated; the caller supplies it. Through the one-to-one
            // relationship below it must match an existing edit of the same app. The table is
            // named ProcessAppPublishHistory.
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

                    b.HasKey("AppId", "Version")
                        .IsClustered();

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppPublishHistory");
                });

            // Clustered on (AppTypeKey, Tenant, PublishTime). Tenant falls back to the all-zero
            // GUID when not supplied, which is the same value the Up UPDATE tests against.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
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

                    b.HasKey("AppTypeKey", "Tenant", "PublishTime")
                        .IsClustered();

                    // The columns of this index match the filter of the join in Up: AppTypeKey,
                    // Tenant and VersionIsCurrent = 1.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    // A given version string appears at most once per AppTypeKey and tenant,
                    // whatever its PublishTime.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Each metadata row is keyed by its version's three key columns plus PropertyName, so
            // a version holds at most one value per property name.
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

                    b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName")
                        .IsClustered();

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                    b.ToTable("ProcessAppVersionMetadata");
                });

            // One row per app, field and user. Separate AppId and UserId indexes serve lookups by
            // either column alone.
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

            // The unique IX_Roles_Id index holds the same single column as the primary key.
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

            // At most one rule model per app and user. As in ConfiguredSetOfRules, Model is stored
            // in a column named Json.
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

            // Tenant GUIDs are supplied by the caller rather than generated. Name and SwWarehouse
            // are both required and limited to 255 characters.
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

                    b.Property<string>("SwWarehouse")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Snowflake Warehouse");

                    b.HasKey("Id");

                    b.ToTable("Tenants");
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

                    b.ToTable("TenantPermissions");
                });

            // Per-principal key/value storage: each Key appears once per principal, under a
            // nonclustered composite key.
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

                    b.HasKey("PrincipalId", "Key")
                        .IsClustered(false);

                    b.ToTable("UserData");
                });

            // This second pass over the same entities adds relationships, now that every entity's
            // keys are defined. The constraint names set here replace EF's derived ones.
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

            // Both foreign keys cascade. Deleting an app or a principal removes that party's
            // permission rows.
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

                    // Assignments already cascade directly from ProcessApp through AppId, and
                    // configured fields cascade from ProcessApp too. A cascade here would give SQL
                    // Server two cascade paths into this table, which it rejects. Deleting an app
                    // still removes its assignments through AppId.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                        .WithMany("Assignments")
                        .HasForeignKey("AppId", "FieldId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Assignee");

                    b.Navigation("RestrictedField");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                        .WithMany("ConfiguredSetOfRules")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ProcessApp");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                        .WithMany()
                        .HasForeignKey("AssigneeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Deleting a configured set of rules removes its assignments. Deleting the app
                    // removes the set, and that delete reaches the assignments in turn.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", "SetOfRules")
                        .WithMany("Assignments")
                        .HasForeignKey("SetOfRulesId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Assignee");

                    b.Navigation("SetOfRules");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    // Unlike the app-level permissions, this assignee is a Role. Deleting a role
                    // removes its tenant permission rows.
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
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Ingestions")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    // Deleting an ingestion removes its KPI rows. Since ingestions cascade from
                    // their app, deleting an app clears its KPIs as well.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "Ingestion")
                        .WithMany()
                        .HasForeignKey("IngestionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Ingestion");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    // Ingestions already cascade from ProcessApp, so a cascade from Ingestion back
                    // to ProcessApp would form a cycle. With NoAction, the database refuses to
                    // delete an ingestion while an app still names it as failed or successful.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "FailedIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "FailedIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "SuccessfulIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "SuccessfulIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.Navigation("FailedIngestion");

                    b.Navigation("SuccessfulIngestion");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Edits")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // UserId is optional. Deleting a principal keeps its edits and sets their
                    // UserId to NULL.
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

                    // One-to-one on (AppId, Version): a publication names exactly one edit, and
                    // because this is also its primary key, an edit has at most one publication.
                    // NoAction avoids a second cascade path from ProcessApp, which already
                    // cascades to both tables.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                        .WithOne("Publication")
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // As with edits, deleting the publishing principal keeps the history row and
                    // nulls UserId.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany("Publications")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("App");

                    b.Navigation("Edit");

                    b.Navigation("User");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
                {
                    // Deleting a version row removes all of its metadata properties through the
                    // three-column foreign key.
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

                    // Both parents cascade, so a restricted-field row disappears with either its
                    // app or its user.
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
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id")
                        .IsRequired();

                    b.Navigation("Tenant");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
                {
                    // Tenant permissions are removed when either the tenant or the principal is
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

            // These closing blocks register the collection navigations on the principal side.
            // Their names must match the WithMany arguments given in the relationships above.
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

            // The ProcessApp collections listed here correspond one to one with the WithMany names
            // used in the relationships above, such as Ingestions and Edits.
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
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Navigation("Publication");
                });

            // MetadataProperties pairs with the WithMany name on the ProcessAppVersionMetadata
            // relationship above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Navigation("MetadataProperties");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
        }
    }
}
