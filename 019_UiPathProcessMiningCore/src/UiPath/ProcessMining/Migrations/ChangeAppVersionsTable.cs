/*
 * Restructures the ProcessAppVersions table so that each app type's versions are keyed by publish
 * time rather than by numeric version parts. Up adds a string Version, a VersionIsCurrent flag and
 * a PublishTime column, and fills them for existing rows with raw SQL before the new key and
 * indexes are built. Down reverses this: it splits Version back into the three integer columns
 * with OPENJSON and restores the old composite key. BuildTargetModel describes the whole metadata
 * model as it stands once Up has run. Within each method the steps must keep their order, because
 * each key or index can only be built after the data it covers is unique.
 */
#nullable disable
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to MetadataDbContext. EF Core sorts migrations
    /// by the Migration attribute's id and records that id in its history table to decide whether
    /// Up still has to run.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20220523061051_ChangeAppVersionsTable")]
    public class ChangeAppVersionsTable : Migration
    {
        /// <summary>
        /// Builds the new layout in a fixed order: drop the old key and index, add and backfill the
        /// new columns, then create the new key and indexes over the filled data. Creating the key
        /// or the unique index before the SQL updates would fail as soon as one AppTypeKey has two
        /// or more rows.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old primary key and unique index cover the version columns. Dropping them first
            // frees those columns for the AlterColumn calls below and frees the name
            // UQ_ProcessAppVersion for the index recreated at the end of Up.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppVersions",
                table: "ProcessAppVersions");

            migrationBuilder.DropIndex(
                name: "UQ_ProcessAppVersion",
                table: "ProcessAppVersions");

            // The type and nullability stay the same; the only change is a default of -1. Inserts
            // that leave this column out get -1 instead of failing, since Version rather than the
            // numeric parts now identifies a row. The next two calls do the same for MinorVersion
            // and MajorVersion.
            migrationBuilder.AlterColumn<int>(
                name: "PatchVersion",
                table: "ProcessAppVersions",
                type: "int",
                nullable: false,
                defaultValue: -1,
                oldClrType: typeof(int),
                oldType: "int");

            migrationBuilder.AlterColumn<int>(
                name: "MinorVersion",
                table: "ProcessAppVersions",
                type: "int",
                nullable: false,
                defaultValue: -1,
                oldClrType: typeof(int),
                oldType: "int");

            migrationBuilder.AlterColumn<int>(
                name: "MajorVersion",
                table: "ProcessAppVersions",
                type: "int",
                nullable: false,
                defaultValue: -1,
                oldClrType: typeof(int),
                oldType: "int");

            // Adding a NOT NULL column with a default makes SQL Server fill it in on every
            // existing row, so all current rows get a time from GETUTCDATE(). Those values alone
            // do not separate the versions of one app type; the update further down spreads them
            // apart.
            migrationBuilder.AddColumn<DateTime>(
                name: "PublishTime",
                table: "ProcessAppVersions",
                type: "datetime2",
                nullable: false,
                defaultValueSql: "GETUTCDATE()");

            // The empty-string default only lets the NOT NULL column be added to a table that
            // already has rows. Every existing row is overwritten by the CONCAT update below,
            // before the unique index on (AppTypeKey, Version) exists.
            migrationBuilder.AddColumn<string>(
                name: "Version",
                table: "ProcessAppVersions",
                type: "nvarchar(450)",
                nullable: false,
                defaultValue: "");

            // Starts every existing row as not current; the ranking update below sets the flag to
            // 1 on exactly one row per AppTypeKey.
            migrationBuilder.AddColumn<bool>(
                name: "VersionIsCurrent",
                table: "ProcessAppVersions",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Builds the string form from the three integer parts. For example, MajorVersion 2,
            // MinorVersion 10 and PatchVersion 3 become '2.10.3'. Rows inserted with the -1
            // defaults would read '-1.-1.-1'.
            migrationBuilder.Sql(@"UPDATE ProcessAppVersions set Version=CONCAT(MajorVersion,'.',MinorVersion, '.', PatchVersion)");

            // Ranks the rows of each AppTypeKey from the highest version down, comparing major,
            // then minor, then patch as integers, and marks only rank 1 as current. For example,
            // 1.0.0, 1.2.0 and 2.0.1 of one app type get ranks 3, 2 and 1, so only 2.0.1 gets
            // VersionIsCurrent = 1. The join on Id writes each computed flag back to its own row.
            migrationBuilder.Sql(@"
              UPDATE [ProcessAppVersions] SET VersionIsCurrent = o.VersionIsCurrent
              FROM [ProcessAppVersions] p JOIN
                    (SELECT Id, CASE row_number() OVER(PARTITION BY AppTypeKey ORDER BY MajorVersion DESC, MinorVersion DESC, PatchVersion DESC) WHEN 1 THEN 1 ELSE 0 END as VersionIsCurrent FROM [ProcessAppVersions]) o
              ON p.Id = o.Id");

            // Offsets each row's PublishTime by its ascending version rank, in seconds, so that
            // rows sharing a base time become distinct and their time order matches version order.
            // For example, if 1.0.0, 1.2.0 and 2.0.1 all hold time T, they become T+1s, T+2s and
            // T+3s. This must run before AddPrimaryKey, or rows with equal times would break the
            // new (AppTypeKey, PublishTime) key.
            migrationBuilder.Sql(@"
            UPDATE [ProcessAppVersions] SET PublishTime = o.PublishTime
            FROM [ProcessAppVersions] p JOIN
                (SELECT Id, DateAdd(s, row_number() OVER(PARTITION BY AppTypeKey ORDER BY MajorVersion ASC, MinorVersion ASC, PatchVersion ASC),PublishTime) as PublishTime FROM [ProcessAppVersions]) o
            ON p.Id = o.Id");

            // The new clustered key stores each app type's versions in publish-time order. Because
            // of this key, two versions of the same app type may not share a PublishTime.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppVersions",
                table: "ProcessAppVersions",
                columns: new[] { "AppTypeKey", "PublishTime" })
                .Annotation("SqlServer:Clustered", true);
            
            // Supports finding the current version of an app type by AppTypeKey together with the
            // flag.
            migrationBuilder.CreateIndex(
                name: "IX_ProcessAppActiveVersions",
                table: "ProcessAppVersions",
                columns: new[] { "AppTypeKey", "VersionIsCurrent" });

            // Each version string may appear only once per app type. This depends on the CONCAT
            // update having replaced every empty-string default first.
            migrationBuilder.CreateIndex(
                name: "UQ_ProcessAppVersion",
                table: "ProcessAppVersions",
                columns: new[] { "AppTypeKey", "Version" },                
                unique: true);
        }

        /// <summary>
        /// Reverses Up. The indexes and keys come off first, the three integer parts are rebuilt
        /// from Version, and only then is Version dropped and the old composite key restored.
        /// Whatever order PublishTime and VersionIsCurrent recorded is lost here.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The primary key and both indexes are dropped before any columns, since they depend
            // on PublishTime, VersionIsCurrent and Version.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppVersions",
                table: "ProcessAppVersions");

            migrationBuilder.DropIndex(
                name: "IX_ProcessAppActiveVersions",
                table: "ProcessAppVersions");

            migrationBuilder.DropIndex(
                name: "UQ_ProcessAppVersion",
                table: "ProcessAppVersions");

            migrationBuilder.DropColumn(
                name: "PublishTime",
                table: "ProcessAppVersions");

            migrationBuilder.DropColumn(
                name: "VersionIsCurrent",
                table: "ProcessAppVersions");

            // Removes the -1 default and keeps the column int NOT NULL. The next two calls do the
            // same for MinorVersion and MajorVersion.
            migrationBuilder.AlterColumn<int>(
                name: "PatchVersion",
                table: "ProcessAppVersions",
                type: "int",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "int",
                oldDefaultValue: -1);

            migrationBuilder.AlterColumn<int>(
                name: "MinorVersion",
                table: "ProcessAppVersions",
                type: "int",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "int",
                oldDefaultValue: -1);

            migrationBuilder.AlterColumn<int>(
                name: "MajorVersion",
                table: "ProcessAppVersions",
                type: "int",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "int",
                oldDefaultValue: -1);

            // Parses Version into integers by rewriting it as a JSON array and reading the array
            // positions. For example, '2.10.3' becomes {"v":[2,10,3]}, giving Major 2, Minor 10
            // and Patch 3. A Version without three numeric parts yields no integer for a missing
            // part, and the NOT NULL columns reject a NULL. This step must run before Version is
            // dropped.
            migrationBuilder.Sql(@"UPDATE ProcessAppVersions
                  SET MajorVersion = Major, MinorVersion = Minor, PatchVersion = Patch
                FROM [ProcessAppVersions] p JOIN
                (SELECT Id, Major, Minor, Patch FROM ProcessAppVersions CROSS APPLY  OPENJSON(CONCAT('{""v"":[', REPLACE(Version, '.',','),']}')) WITH (Major INT '$.v[0]', Minor INT '$.v[1]', Patch INT '$.v[2]')) o
                ON p.Id = o.Id");


            // Version can be dropped only now, because the OPENJSON update above reads from it.
            migrationBuilder.DropColumn(
                name: "Version",
                table: "ProcessAppVersions");

            // Restores the old clustered key. It ends with Id, so rows with equal version numbers
            // still get distinct keys.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppVersions",
                table: "ProcessAppVersions",
                columns: new[] { "AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id" })
                .Annotation("SqlServer:Clustered", true);

            // Recreates the old unique index on the numeric parts. This succeeds only if no two
            // rows of one AppTypeKey parsed to the same three numbers.
            migrationBuilder.CreateIndex(
                name: "UQ_ProcessAppVersion",
                table: "ProcessAppVersions",
                columns: new[] { "AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion" },
                unique: true);
        }

        /// <summary>
        /// Describes every entity, column, key, index and relationship as they stand after Up. EF
        /// Core uses this as the migration's target model and does not read the live database to
        /// get it. It is split into two passes: the first declares properties, keys and indexes,
        /// and the second wires the foreign keys and navigations between the entities the first
        /// pass declared.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // By default, model-wide identity columns start at 1 and step by 1. The per-property
            // UseIdentityColumn calls below use the same seed and step.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // The property is named Id in the model but stored in a column named IntId, and it is
            // filled by an identity column.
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

            // This entity is declared by a name, not by a CLR type. Its only columns are the two
            // GUIDs that together form its key, and the second pass below attaches its foreign
            // keys to Principal and Role.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.HasKey("PrincipalId", "RoleId");

                    // The composite key is nonclustered. The separate index on RoleId serves
                    // lookups by role alone, which the key's leading PrincipalId column cannot
                    // serve.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    b.HasIndex("RoleId");

                    // A null schema places the table in the database's default schema.
                    b.ToTable("RoleMemberships", (string)null);
                });

            // Built the same way as RoleMembership, pairing a principal with a tenant under a
            // nonclustered composite key.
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

            // Audit rows are clustered by Timestamp first, so rows are stored in time order. Id
            // keeps two rows written at the same instant distinct.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // Marked as generated on add and backed by a getutcdate() default, so the
                    // database fills the time when an insert supplies none.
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

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"), true);

                    b.ToTable("Audit", (string)null);
                });

            // This block declares no key for this entity. ScanTimestamp falls back to the
            // database's UTC time on insert.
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

            // This table links a process app to a principal and stores an integer Actions value.
            // The key is nonclustered, and each half of the key has its own index for lookups from
            // either side.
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

            // Built the same way for tenants. The second pass points AssigneeId here at Role, not
            // at Principal.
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

            // Each app stores at most one value per key name, since (AppId, Key) is the primary
            // key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("name of the kpi");

                    // Because the column is sql_variant, values of different SQL types can share
                    // it and are mapped to the CLR as object.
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

            // A process app's summary fields are read out of its Json column instead of being
            // stored apart. Its name must be unique within a tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // AppTypeVersion is required and defaults to the empty string when an insert
                    // gives no value.
                    b.Property<string>("AppTypeVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)")
                        .HasDefaultValue("");

                    // Description, Kpi1Name and Kpi2Name are computed columns that JSON_VALUE
                    // extracts from Json. Marking them as generated on add or update makes EF Core
                    // read them back after each save rather than write them. If Json lacks the
                    // path, the value is NULL.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')");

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

                    // The column comment says the stored value is encrypted; nothing in this model
                    // encrypts it.
                    b.Property<string>("SasUri")
                        .HasColumnType("nvarchar(max)")
                        .HasComment("App Container SAS Url (encrypted)");

                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    // Version is a concurrency token, so EF Core adds its loaded value to the
                    // WHERE clause of updates and deletes. If another writer has changed it in the
                    // meantime, no row matches and the save fails. New rows get the
                    // 'no-version-set' default from the database.
                    b.Property<string>("Version")
                        .IsConcurrencyToken()
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasDefaultValueSql("(N'no-version-set')");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // Together with the Tenant-only index, this lets two tenants use the same app
                    // name while one tenant cannot repeat it.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // Records each edit to an app as JSON data plus the type of the edit, together with
            // the editing user and the time.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    b.Property<int>("Version")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    // Version is an identity column, so its values rise across the whole table,
                    // not separately for each app. The key (AppId, Version) is therefore unique
                    // through Version alone.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Version"), 1L, 1);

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

                    // Clustered on (AppId, Version), so one app's edits are stored together in the
                    // order they were inserted.
                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"), true);

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppEdits");
                });

            // The key is clustered by default, since this block does not set IsClustered.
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

            // A publication reuses the key of the edit it publishes. The second pass makes (AppId,
            // Version) a foreign key to ProcessAppEdit as well, so each edit has at most one
            // publication.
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

                    b.Property<Guid>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"), true);

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppPublishHistory");
                });

            // Matches the table that Up produces: the clustered (AppTypeKey, PublishTime) key, the
            // -1 defaults on the numeric parts, the Version and VersionIsCurrent columns, and both
            // indexes. A change here without a matching Up and Down would leave the model and the
            // database out of step.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Property<string>("AppTypeKey")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Process app unique code (AppType)");

                    // Generated on add with a GETUTCDATE() default. When an entity leaves this key
                    // part at the CLR default value, EF Core omits it from the insert and the
                    // database supplies the time.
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

                    // The -1 default here and on MinorVersion and PatchVersion matches the
                    // AlterColumn calls in Up.
                    b.Property<int>("MajorVersion")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(-1);

                    b.Property<int>("MinorVersion")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(-1);

                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("PatchVersion")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(-1);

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

                    // Required, with no default in the model; the empty-string default exists only
                    // in Up, for adding the column to filled tables. 450 characters of nvarchar
                    // take 900 bytes.
                    b.Property<string>("Version")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    // Clustered, as in Up, so one app type's versions are stored in publish-time
                    // order.
                    b.HasKey("AppTypeKey", "PublishTime");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "PublishTime"), true);

                    // Named and covering the same columns as the two indexes created at the end of
                    // Up.
                    b.HasIndex(new[] { "AppTypeKey", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    b.HasIndex(new[] { "AppTypeKey", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Each role belongs to one tenant through TenantId. The relationship is set up in the
            // second pass under the constraint name FK_Roles_TenantKey_Tenants_Id.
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

            // The two Sw columns are required strings of at most 255 characters, stored with each
            // tenant.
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

            // Built the same way as ProcessAppPermission, but keyed by tenant and user.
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

            // Second pass: each foreign key joins entities the first pass declared. Neither
            // membership relationship passes a navigation name, so neither side of these links has
            // a navigation property.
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

            // Deleting a process app or a principal cascades to the matching configured permission
            // rows.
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
                    // In this table AssigneeId points at Role, whereas in the configured app
                    // permissions it points at Principal. Deleting the role or the tenant removes
                    // the row.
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
                    // Deleting an app cascades to its Kpi rows. WithMany("Kpis") pairs this side
                    // with the app's Kpis collection.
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
                    // An edit is removed along with its app or along with the principal who made
                    // it.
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
                    // A publication cascades from both its app and its user, like the edits above.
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

                    // With NoAction, the database does not delete a publication along with its
                    // edit, so deleting an edit that is still published fails. When an app is
                    // deleted, its publications go through the App cascade above.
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
                    // Required, and no delete behaviour is set in this model; the constraint keeps
                    // its own name, FK_Roles_TenantKey_Tenants_Id.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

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

            // These blocks name the collection and reference navigations on the principal side,
            // matching the WithMany and WithOne names used above, so that each relationship can be
            // walked from both ends.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Navigation("Edits");

                    b.Navigation("Kpis");

                    b.Navigation("Permissions");

                    b.Navigation("Publications");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Navigation("Publication");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
        }
    }
}
