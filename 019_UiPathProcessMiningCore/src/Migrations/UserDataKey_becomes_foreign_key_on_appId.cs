/*
 * Turns the UserData Key column from free text into a process app GUID that references
 * ProcessApps, and records the whole entity model as it stands afterwards. Up first deletes rows
 * whose Key is not a well-formed GUID, then rows whose GUID matches no process app, so the type
 * change and the new foreign key can succeed on the remaining data. It then drops the composite
 * primary key and the old principal foreign key, retypes Key, adds an index on Key and two foreign
 * keys, and recreates the primary key. Down reverses the schema steps but does not bring back rows
 * deleted by Up. BuildTargetModel describes every entity, key, index and relationship of
 * MetadataDbContext after Up has run.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <summary>
    /// DbContext ties this migration to MetadataDbContext, so migration tooling applies it only to
    /// that context's database. EF Core stores the Migration attribute's id in its history table
    /// and sorts migrations by that id to decide the order in which they run and which ones are
    /// still pending.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20240916093435_UserDataKey_becomes_foreign_key_on_appId")]
    public class UserDataKey_becomes_foreign_key_on_appId : Migration
    {
        /// <summary>
        /// The order of steps matters: data is cleaned before any constraint or type change, the
        /// primary key and old foreign key are dropped before Key is retyped, and the new keys are
        /// only added once Key holds uniqueidentifier values. A row that still held text which is
        /// not a GUID, or a GUID with no matching app, would make the column change or the new
        /// foreign key fail and leave the migration unapplied.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Removes every row whose Key cannot become a uniqueidentifier. A key must be exactly
            // 36 characters, contain at least four hyphens in order, and succeed under TRY_CAST.
            // For example, "abc" fails the length test, and a 36-character string with four
            // hyphens but letters outside 0-9 and a-f passes the first two tests yet gets NULL
            // from TRY_CAST, so both rows are deleted.
            migrationBuilder.Sql($@"DELETE FROM UserData WHERE LEN([Key]) <> 36 OR [Key] NOT LIKE '%-%-%-%-%' OR TRY_CAST([Key] AS uniqueidentifier) IS NULL");
            
            // Removes rows whose Key is a valid GUID that matches no ProcessApps.Id, so the
            // foreign key added further down finds a parent for every remaining row. The inner
            // plain CAST only succeeds because the previous statement has already deleted every
            // key that TRY_CAST could not convert; running this statement first could raise a
            // conversion error. Rows are matched back by their original string value, so only the
            // orphaned rows are removed.
            migrationBuilder.Sql($@"DELETE FROM UserData WHERE [Key] IN (
    SELECT [KeyString] FROM 
    (
      SELECT [Key] AS KeyString, CAST([Key] AS uniqueidentifier) AS KeyGuid FROM UserData 
    ) U
    WHERE [KeyGuid] NOT IN (
        SELECT Id FROM ProcessApps
    )
)");

            // Key is part of PK_UserData, and SQL Server will not change the type of a column that
            // a primary key constraint depends on, so the key is dropped here and recreated as the
            // last step of Up.
            migrationBuilder.DropPrimaryKey(
                name: "PK_UserData",
                table: "UserData");

            // The existing principal foreign key is removed and later recreated under a new name
            // with NoAction on delete instead of the Cascade behaviour that Down puts back.
            migrationBuilder.DropForeignKey(name: "FK_UserDataEntry_PrincipalId_Principal_Id", table: "UserData");

            // Converts the remaining nvarchar(255) values in place to uniqueidentifier and keeps
            // the column NOT NULL. The conversion can only succeed because both DELETE statements
            // above left nothing but GUID text that matches an existing app. The column comment is
            // updated at the same time to say that the key now represents the app id.
            migrationBuilder.AlterColumn<Guid>(
                name: "Key",
                table: "UserData",
                type: "uniqueidentifier",
                nullable: false,
                comment: "Key (representing the AppId) used to retrieve the value",
                oldClrType: typeof(string),
                oldType: "nvarchar(255)",
                oldMaxLength: 255,
                oldComment: "Key used to retrieve the value");

            
            // The primary key starts with PrincipalId, so it cannot serve lookups by Key alone.
            // This index covers queries by app id and the row searches SQL Server makes when an
            // app is deleted and its user data must be removed by cascade.
            migrationBuilder.CreateIndex(
                name: "IX_UserData_Key",
                table: "UserData",
                column: "Key");

            // Replaces the dropped principal link. With NoAction, deleting a Principal that still
            // owns UserData rows fails at the database, while before this migration those rows
            // were deleted with it.
            migrationBuilder.AddForeignKey(
                name: "FK_UserData_Principals_PrincipalId",
                table: "UserData",
                column: "PrincipalId",
                principalTable: "Principals",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
            
            // Each UserData row now belongs to a process app. Cascade means deleting a ProcessApps
            // row also deletes every UserData row whose Key equals that app's Id, for all
            // principals.
            migrationBuilder.AddForeignKey(
                name: "FK_UserData_ProcessApps_Key",
                table: "UserData",
                column: "Key",
                principalTable: "ProcessApps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
            
            // Recreates the composite key with the same name and column order as before, now over
            // the GUID-typed Key column. A principal can therefore hold at most one value per app.
            migrationBuilder.AddPrimaryKey(
                name: "PK_UserData",
                table: "UserData",
                columns: new[] { "PrincipalId", "Key" });
        }

        /// <summary>
        /// Undoes Up in reverse order: constraints and the index that depend on Key are removed
        /// first, the column goes back to text, and then the old foreign key and the primary key
        /// are restored. Rows deleted by Up stay deleted.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The new principal foreign key is dropped first so that it can be replaced by the old
            // constraint name and delete behaviour at the end of Down.
            migrationBuilder.DropForeignKey(name: "FK_UserData_Principals_PrincipalId", table: "UserData");

            // The primary key covers Key, so it has to be dropped before the column type can be
            // changed back.
            migrationBuilder.DropPrimaryKey(
                name: "PK_UserData",
                table: "UserData");

            // Both the app foreign key and the index on Key reference the column and would block
            // the type change below, so they are removed before it.
            migrationBuilder.DropForeignKey(name: "FK_UserData_ProcessApps_Key", table: "UserData");
            migrationBuilder.DropIndex(name: "IX_UserData_Key", table: "UserData");

            // Converts each GUID back to its 36-character text form, which fits in the restored
            // nvarchar(255) column, and restores the previous column comment.
            migrationBuilder.AlterColumn<string>(
                name: "Key",
                table: "UserData",
                type: "nvarchar(255)",
                maxLength: 255,
                nullable: false,
                comment: "Key used to retrieve the value",
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldComment: "Key (representing the AppId) used to retrieve the value");

            // Restores the original principal constraint name together with Cascade, so deleting a
            // principal once again removes its UserData rows.
            migrationBuilder.AddForeignKey(
                name: "FK_UserDataEntry_PrincipalId_Principal_Id",
                table: "UserData",
                column: "PrincipalId",
                principalTable: "Principals",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // The composite key comes back last, over the text-typed Key column, in the same
            // column order as in Up.
            migrationBuilder.AddPrimaryKey(
                name: "PK_UserData",
                table: "UserData",
                columns: new[] { "PrincipalId", "Key" });
        }

        /// <summary>
        /// Full description of the model after this migration. EF Core compares it with the current
        /// model when it works out the next migration, so it has to match the schema that Up
        /// produces.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // MaxIdentifierLength 128 matches SQL Server's limit on identifier length, which EF
            // uses when it builds constraint and index names.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.8")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the default value generation strategy for integer keys in
            // this model.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Table used by ASP.NET Core Data Protection to persist its key ring, with each key
            // stored as XML.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
            {
                // The CLR property Id is stored in a column named IntId, so raw SQL against
                // DataProtectionKeys has to use IntId.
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

            // Join entity with no CLR class, referenced only by name, linking principals to roles.
            modelBuilder.Entity("RoleMembership", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<Guid>("RoleId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Role GUID");

                // The composite key means a principal can be in a role at most once. It is
                // declared nonclustered, and because it starts with PrincipalId, the separate
                // RoleId index serves lookups from the role side.
                b.HasKey("PrincipalId", "RoleId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                b.HasIndex("RoleId");

                b.ToTable("RoleMemberships", (string)null);
            });

            // Join entity with no CLR class that links principals to tenants, laid out like
            // RoleMembership: a nonclustered composite key plus an index on the second column.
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

            // Audit trail of actions. Timestamp defaults to the server's UTC time when no value is
            // supplied on insert.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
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

                // Clustering on Timestamp first stores audit rows in time order, so time-range
                // scans read adjacent pages. Id keeps two entries with the same timestamp
                // distinct.
                b.HasKey("Timestamp", "Id");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"), true);

                b.ToTable("Audit", (string)null);
            });

            // Records the last scan time per background job identifier. No key is declared for
            // this entity here, and ScanTimestamp falls back to the server's UTC time when a row
            // is inserted without one.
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

                b.ToTable("BackgroundJobs", (string)null);
            });

            // Per-app permission assignments. The clustered composite key allows one Actions value
            // per app and assignee pair, and each key column also has its own named index for
            // lookups from either side.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("AppId", "AssigneeId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), true);

                b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                b.ToTable("ConfiguredProcessAppPermissions", (string)null);
            });

            // Marks a field of an app as restricted. The key (AppId, FieldId) is also the target
            // of the composite foreign key from ConfiguredRestrictedFieldAssignment.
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

            // Links a restricted field to an assignee. The three-part key allows each assignee to
            // be listed once per field, and the indexes on AppId and AssigneeId support lookups
            // that do not start with the full key.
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

            // Named set of rules that belongs to an app. The Model property is stored in a column
            // called Json.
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

                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnName("Json")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)");

                b.HasKey("Id");

                // A unique index on (AppId, Name) means that inserting a second set with the same
                // name in the same app fails, while the same name in a different app is allowed.
                b.HasIndex("AppId", "Name")
                    .IsUnique();

                b.ToTable("ConfiguredSetOfRules", (string)null);
            });

            // Assigns a set of rules to an assignee. The key allows each pair only once, and the
            // AssigneeId index covers lookups by assignee, since the key starts with SetOfRulesId.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
            {
                b.Property<Guid>("SetOfRulesId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("SetOfRulesId", "AssigneeId");

                b.HasIndex("AssigneeId");

                b.ToTable("ConfiguredSetOfRulesAssignments", (string)null);
            });

            // Tenant-level permission for an assignee. The clustered key holds one Actions value
            // per tenant and assignee pair, with a named index on each column.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
            {
                b.Property<Guid>("TenantId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AssigneeId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Actions")
                    .HasColumnType("int");

                b.HasKey("TenantId", "AssigneeId");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"), true);

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                b.ToTable("ConfiguredTenantPermissions", (string)null);
            });

            // External connection owned by a tenant. Status and Type are stored as plain integers.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("ExtractionServiceConnectionId")
                    .HasMaxLength(256)
                    .HasColumnType("nvarchar(256)");

                b.Property<Guid?>("IntegrationServiceConnectionId")
                    .HasColumnType("uniqueidentifier");

                // Marked as generated on both add and update, so EF does not send a value set in
                // code and reads the column back after saving. The getutcdate default covers
                // inserts.
                b.Property<DateTime>("LastUpdated")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                b.Property<int>("Status")
                    .HasColumnType("int");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Type")
                    .HasColumnType("int");

                b.HasKey("Id");

                // Filtered unique indexes ignore NULL, so any number of connections may have no
                // extraction service id or no integration service id, but two connections can
                // never share the same non-null value.
                b.HasIndex("ExtractionServiceConnectionId")
                    .IsUnique()
                    .HasFilter("[ExtractionServiceConnectionId] IS NOT NULL");

                b.HasIndex("IntegrationServiceConnectionId")
                    .IsUnique()
                    .HasFilter("[IntegrationServiceConnectionId] IS NOT NULL");

                b.HasIndex("Tenant");

                b.ToTable("Connections", (string)null);
            });

            // Tracks data migrations by id. Created and LastModified default to the server time,
            // and Status defaults to Pending when no value is supplied on insert.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DataMigration", b =>
            {
                b.Property<string>("MigrationId")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.Property<DateTime>("Created")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("getutcdate()");

                b.Property<DateTime>("LastModified")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("getutcdate()");

                b.Property<string>("Status")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasDefaultValue("Pending")
                    .HasComment("Migration status, one of: Pending, Running, Failed, Done, Skipped. Last 2 indicate inactive migration.");

                b.HasKey("MigrationId");

                b.ToTable("DataMigrations", (string)null);
            });

            // Cache entries keyed by a string id. The value is stored as binary, with an absolute
            // expiry, a sliding expiry in seconds, and ExpiresAtTime.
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

                // The index on ExpiresAtTime lets entries be found by expiry time without scanning
                // the whole table.
                b.HasIndex("ExpiresAtTime");

                b.ToTable("DistributedCache", (string)null);
            });

            // One extraction run for a stage. It holds the source connection and an optional
            // destination connection, the external job id and name, and the failure reason.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid?>("DestinationConnectionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("ExtractionServiceJobId")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.Property<string>("ExtractionServiceJobName")
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.Property<string>("FailureReason")
                    .HasColumnType("nvarchar(max)");

                b.Property<DateTime>("LastUpdated")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                b.Property<string>("Parameters")
                    .HasColumnType("nvarchar(max)");

                // RetryCount and Status both start at 0 when an insert leaves them out, so a new
                // extraction begins with no retries and the status whose value is 0.
                b.Property<int>("RetryCount")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasDefaultValue(0);

                b.Property<Guid>("SourceConnectionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("StageId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Status")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasDefaultValue(0);

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                b.HasIndex("DestinationConnectionId");

                b.HasIndex("SourceConnectionId");

                b.HasIndex("StageId");

                b.HasIndex("Tenant");

                b.ToTable("Extractions", (string)null);
            });

            // One ingestion run for a stage, with its JSON details, KPIs, row count and the
            // timestamps of the inputs it used.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("DatabaseSchemaName")
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)");

                b.Property<string>("DetailsJson")
                    .HasColumnType("nvarchar(max)");

                b.Property<int>("EditVersion")
                    .HasColumnType("int");

                b.Property<string>("FailureReason")
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                b.Property<string>("JobId")
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)");

                b.Property<string>("Kpis")
                    .HasColumnType("nvarchar(max)");

                b.Property<DateTime>("LastUpdated")
                    .HasColumnType("datetime2");

                b.Property<int>("LicenseConsumptionStatus")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasDefaultValue(0);

                b.Property<int?>("RowCount")
                    .HasColumnType("int");

                b.Property<Guid>("StageId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Status")
                    .HasColumnType("int");

                b.Property<bool>("UsePublishStatuses")
                    .HasColumnType("bit");

                b.Property<DateTime?>("UsedDbtTimestamp")
                    .HasColumnType("datetime2");

                b.Property<DateTime?>("UsedProcessTreeTimestamp")
                    .HasColumnType("datetime2");

                // The property UsedUserDatamodelJson is mapped to a column named
                // UsedDatamodelJson.
                b.Property<string>("UsedUserDatamodelJson")
                    .HasColumnName("UsedDatamodelJson")
                    .HasColumnType("nvarchar(max)");

                // Persisted computed column. JSON_QUERY returns the object or array found at
                // MaterializationDetails.IngestionVersion in DetailsJson, and NULL when that path
                // is missing or holds a scalar. For example, with DetailsJson
                // {"MaterializationDetails":{"IngestionVersion":{"a":1}}} the column holds
                // {"a":1}. The value is recomputed whenever DetailsJson changes, so EF only reads
                // it back.
                b.Property<string>("VersionSetJson")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                b.HasKey("Id");

                b.HasIndex("StageId");

                b.ToTable("Ingestions", (string)null);
            });

            // A user or group. Many tables point to this Id through their PrincipalId, UserId or
            // AssigneeId columns.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Principal GUID");

                b.Property<int>("Type")
                    .HasColumnType("int")
                    .HasComment("Type of principal, either group or user");

                b.HasKey("Id");

                b.ToTable("Principals", (string)null);
            });

            // Central app record. Most per-app tables reference its Id, and deleting an app
            // cascades to them.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid?>("ActiveBuildId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("AppSettings")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("AppTypeKey")
                    .IsRequired()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)");

                b.Property<string>("AppTypeVersion")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)")
                    .HasDefaultValue("");

                b.Property<int>("DataSourceType")
                    .HasColumnType("int")
                    .HasMaxLength(64);

                b.Property<long?>("DatasinkId")
                    .HasColumnType("bigint");

                b.Property<bool>("DbtChangedSinceLastPublish")
                    .HasColumnType("bit");

                // Description, Kpi1Name, Kpi2Name and SchemaVersion are persisted computed columns
                // read from the Json column. For example, Json
                // {"summary":{"description":"d","kpi1name":"k"},"schemaVersion":"3"} gives
                // Description "d", Kpi1Name "k", Kpi2Name NULL and SchemaVersion 3. They change
                // only when Json changes, so writing them from code has no effect.
                b.Property<string>("Description")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                b.Property<bool?>("DevEnvForceFullRebuild")
                    .HasColumnType("bit");

                b.Property<bool?>("DevEnvIsInitialized")
                    .HasColumnType("bit")
                    .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                b.Property<bool>("DevMode")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasComment("If DevMode set to true the Application used as development environment");

                b.Property<bool>("EltTransformPending")
                    .HasColumnType("bit");

                b.Property<string>("Json")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Kpi1Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                b.Property<string>("Kpi2Name")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("nvarchar(max)")
                    .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                b.Property<DateTime>("LastAppStatusChange")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                // LastBuildStatus starts at 0 when an insert leaves it out. LastBuildStatusChange
                // stays NULL until a build status is recorded, and LastAppStatusChange defaults to
                // the server's UTC time.
                b.Property<int>("LastBuildStatus")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasDefaultValue(0)
                    .HasComment("Last build status of the app");

                b.Property<DateTime?>("LastBuildStatusChange")
                    .HasColumnType("datetime2")
                    .HasComment("Last time the build status was changed, null if never built");

                b.Property<DateTime?>("LastPublishedDbtTimestamp")
                    .HasColumnType("datetime2");

                b.Property<DateTime?>("LastPublishedProcessTreeTimestamp")
                    .HasColumnType("datetime2");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)");

                b.Property<int?>("SchemaVersion")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("int")
                    .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid>("Tenant")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                // Named unique index on (Tenant, Name): two apps in the same tenant cannot share a
                // name. IX_ProcessApps_Tenant serves tenant-only lookups.
                b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                    .IsUnique();

                b.ToTable("ProcessApps", (string)null);
            });

            // Ordered log of edits per app. The clustered key (AppId, EditVersion) stores an app's
            // edits next to each other in version order, and SchemaVersion is computed from the
            // Data JSON the same way ProcessApp computes it from Json.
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

                b.Property<int?>("SchemaVersion")
                    .ValueGeneratedOnAddOrUpdate()
                    .HasColumnType("int")
                    .HasComputedColumnSql("CAST(JSON_VALUE(Data,'$.schemaVersion') as int)", true);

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

                b.HasKey("AppId", "EditVersion");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"), true);

                b.HasIndex("UserId");

                b.ToTable("ProcessAppEdits", (string)null);
            });

            // Per-user permission on an app, keyed by app and user with one Actions value per
            // pair, plus a named index on each column.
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

            // One publication of an app. Id defaults to a new GUID from the server when none is
            // supplied, and Timestamp defaults to UTC now.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
            {
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("newId()");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the corresponding app");

                b.Property<DateTime?>("DbtTimestamp")
                    .HasColumnType("datetime2");

                b.Property<DateTime?>("ProcessTreeTimestamp")
                    .HasColumnType("datetime2");

                b.Property<int>("PublishVersion")
                    .HasColumnType("int");

                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())");

                b.Property<bool>("UsePublishStatusesOnNextIngestion")
                    .HasColumnType("bit");

                b.Property<Guid?>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("Version")
                    .HasColumnType("int");

                b.HasKey("Id");

                b.HasIndex("UserId");

                // The (AppId, Version) index backs the composite foreign key to ProcessAppEdit
                // declared further down, so every publication points at an existing edit of the
                // same app.
                b.HasIndex("AppId", "Version");

                b.ToTable("ProcessAppPublishHistory", (string)null);
            });

            // Published versions of an app type. The clustered key (AppTypeKey, Tenant,
            // PublishTime) keeps the versions of one app type within one tenant together in
            // publish order.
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

                b.Property<bool>("SampleDataBlobsReady")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false);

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

                b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"), true);

                // IX_ProcessAppActiveVersions supports finding the current version of an app type.
                // UQ_ProcessAppVersion rejects a second row with the same Version string for the
                // same AppTypeKey and Tenant.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                    .IsUnique();

                b.ToTable("ProcessAppVersions", (string)null);
            });

            // Name and value pairs attached to one published version. The first three key columns
            // match the ProcessAppVersion key, and PropertyName allows each name once per version.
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

                b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                b.ToTable("ProcessAppVersionMetadata", (string)null);
            });

            // Restricted field per user and app. The three-part key stops the same field being
            // listed twice for one user.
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

            // Role scoped to a tenant. Besides the primary key on Id, a separate unique index
            // IX_Roles_Id covers the same column.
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

                b.ToTable("Roles", (string)null);
            });

            // Rule model for one user on one app. The key (AppId, UserId) allows at most one row
            // per pair, and the model is stored in the Json column.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("UserId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("Model")
                    .IsRequired()
                    .HasColumnName("Json")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("AppId", "UserId");

                b.HasIndex("UserId");

                b.ToTable("SetOfRules", (string)null);
            });

            // A processing stage of an app. It links to connections, its dataset and its latest
            // and latest successful ingestion and extraction.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier");

                // When no value is supplied, the default fills AppSecret from 40 random bytes
                // hashed with SHA2_512. CONVERT style 2 writes the hash as hexadecimal without a
                // 0x prefix, and the 64-character target keeps the first 64 of the 128 hex digits.
                b.Property<string>("AppSecret")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(64)
                    .HasColumnType("nvarchar(64)")
                    .HasDefaultValueSql("CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)");

                b.Property<string>("DataSourceArgument")
                    .HasMaxLength(1024)
                    .HasColumnType("nvarchar(1024)");

                b.Property<long?>("DatasetId")
                    .HasColumnType("bigint");

                b.Property<string>("DbtDatabaseColumns")
                    .HasColumnType("nvarchar(max)");

                b.Property<Guid?>("LastExtractionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid?>("LastIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("ProcessTreeLocation")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("ProjectLocation")
                    .IsRequired()
                    .ValueGeneratedOnAdd()
                    .HasMaxLength(1023)
                    .HasColumnType("nvarchar(1023)")
                    .HasDefaultValue("")
                    .HasComment("Location information for DBT project that needs to run for this app.");

                b.Property<string>("SasUri")
                    .HasColumnType("nvarchar(max)");

                b.Property<Guid?>("SourceConnectionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<int>("StageType")
                    .HasColumnType("int");

                b.Property<byte>("Status")
                    .HasColumnType("tinyint");

                b.Property<Guid?>("SuccessfulIngestionId")
                    .HasColumnType("uniqueidentifier");

                b.Property<Guid?>("TargetConnectionId")
                    .HasColumnType("uniqueidentifier");

                b.HasKey("Id");

                // The filtered unique indexes on LastExtractionId, LastIngestionId and
                // SuccessfulIngestionId enforce the one-to-one links declared below: NULL may
                // repeat, but no extraction or ingestion can be the latest for two stages.
                b.HasIndex("LastExtractionId")
                    .IsUnique()
                    .HasFilter("[LastExtractionId] IS NOT NULL");

                b.HasIndex("LastIngestionId")
                    .IsUnique()
                    .HasFilter("[LastIngestionId] IS NOT NULL");

                b.HasIndex("SourceConnectionId");

                b.HasIndex("SuccessfulIngestionId")
                    .IsUnique()
                    .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                b.HasIndex("TargetConnectionId");

                // Unique (AppId, StageType): an app can have at most one stage of each type.
                b.HasIndex("AppId", "StageType")
                    .IsUnique();

                b.ToTable("Stages", (string)null);
            });

            // Tenant record holding a name, status and license consumption fields. Roles,
            // permissions, connections and memberships reference its Id.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Tenant GUID");

                b.Property<string>("CallBackUrl")
                    .HasMaxLength(2000)
                    .HasColumnType("nvarchar(2000)")
                    .HasComment("Tenant CallBackUrl");

                b.Property<DateTime>("LastTenantStatusChanged")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("(getutcdate())")
                    .HasComment("Last time the status of the tenant changed");

                b.Property<DateTime>("LicenseConsumptionLastUpdate")
                    .HasColumnType("datetime2");

                b.Property<int>("LicenseConsumptionStatus")
                    .HasColumnType("int");

                b.Property<string>("Name")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Tenant Name");

                b.Property<Guid?>("OrganizationId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Organization GUID");

                b.Property<int>("Status")
                    .HasColumnType("int")
                    .HasComment("Tenant Status");

                b.Property<string>("SwWarehouse")
                    .IsRequired()
                    .HasMaxLength(255)
                    .HasColumnType("nvarchar(255)")
                    .HasComment("Snowflake Warehouse");

                b.HasKey("Id");

                b.ToTable("Tenants", (string)null);
            });

            // Per-user tenant permission, keyed by tenant and user with one Actions value per
            // pair.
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

            // Last build time per transformation file of an app. The clustered key (AppId,
            // FullPath) allows one row per path within each app.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TransformationFileRunInfoEntry", b =>
            {
                b.Property<Guid>("AppId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the corresponding app");

                b.Property<string>("FullPath")
                    .HasColumnType("nvarchar(450)");

                b.Property<DateTime>("LastBuildTimestamp")
                    .HasColumnType("datetime2");

                b.HasKey("AppId", "FullPath");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "FullPath"), true);

                b.ToTable("TransformationFileRunInfo", (string)null);
            });

            // Matches the table shape that Up produces: Key is a uniqueidentifier holding the app
            // id, the key (PrincipalId, Key) is nonclustered, and the Key index corresponds to
            // IX_UserData_Key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
            {
                b.Property<Guid>("PrincipalId")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Identifier of the Principal owning the value");

                b.Property<Guid>("Key")
                    .HasColumnType("uniqueidentifier")
                    .HasComment("Key (representing the AppId) used to retrieve the value");

                b.Property<string>("Value")
                    .IsRequired()
                    .HasColumnType("NVARCHAR(MAX)")
                    .HasComment("Any valid JSON");

                b.HasKey("PrincipalId", "Key");

                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                b.HasIndex("Key");

                b.ToTable("UserData", (string)null);
            });

            // Second pass over the entities declares the relationships, after every entity's
            // properties and keys have been defined above.
            modelBuilder.Entity("RoleMembership", b =>
            {
                // The explicit constraint names make the model use the existing database names for
                // these foreign keys instead of names built by convention.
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
                // Deleting an app or a principal removes the matching configured app permissions
                // through the database.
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
                // Deleting an app removes its configured restricted fields. ProcessApp reaches
                // them through its ConfiguredRestrictedFields collection.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("ConfiguredRestrictedFields")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("App");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
            {
                // Assignments are deleted by cascade when their app or their assignee is deleted.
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

                // Composite link to the restricted field on (AppId, FieldId) with NoAction.
                // Deleting a field while assignments still reference it fails, whereas deleting
                // the whole app removes both the field and its assignments through the AppId
                // cascades.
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
                // Deleting an app deletes its configured rule sets.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                    .WithMany("ConfiguredSetOfRules")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("ProcessApp");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
            {
                // Deleting a principal or a rule set removes the assignments that reference it.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
            {
                // Here the assignee is a Role, not a Principal. Deleting either the role or the
                // tenant deletes the permission.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
            {
                // A connection has a shadow-style link to its tenant with no navigation property,
                // and it is deleted when the tenant is deleted.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                    .WithMany()
                    .HasForeignKey("Tenant")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
            {
                // The destination connection is optional, while the source connection is required.
                // Both use NoAction, so a connection that an extraction still references cannot be
                // deleted.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "DestinationConnection")
                    .WithMany()
                    .HasForeignKey("DestinationConnectionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "SourceConnection")
                    .WithMany()
                    .HasForeignKey("SourceConnectionId")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                // Deleting a stage deletes its extractions. The tenant link, by contrast, uses
                // NoAction.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                    .WithMany()
                    .HasForeignKey("StageId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                    .WithMany()
                    .HasForeignKey("Tenant")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("DestinationConnection");

                b.Navigation("SourceConnection");

                b.Navigation("Stage");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
            {
                // Deleting a stage deletes its ingestions, which the stage exposes through its
                // Ingestions collection.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                    .WithMany("Ingestions")
                    .HasForeignKey("StageId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Stage");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                // Deleting an app deletes its edit history. Deleting the principal who made an
                // edit keeps the edit and sets UserId to NULL.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
            {
                // Deleting the app or the user deletes the app permission.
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
                // Publications are deleted with their app. If the publishing principal is deleted,
                // UserId becomes NULL and the publication remains.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Publications")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                    .WithMany("Publications")
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.SetNull);

                // (AppId, Version) must match the (AppId, EditVersion) key of an existing edit.
                // With NoAction, an edit that still has publications cannot be deleted on its own,
                // but deleting the app removes both by cascade.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                    .WithMany("Publications")
                    .HasForeignKey("AppId", "Version")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("App");

                b.Navigation("Edit");

                b.Navigation("User");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
            {
                // Three-column link to the owning version with an explicit constraint name.
                // Deleting a published version deletes its metadata properties.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                    .WithMany("MetadataProperties")
                    .HasForeignKey("AppTypeKey", "Tenant", "PublishTime")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired()
                    .HasConstraintName("FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion");

                b.Navigation("ProcessAppVersion");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
            {
                // Deleting the app or the user deletes the restricted field entries for them.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
            {
                // Required link from a role to its tenant under an explicit constraint name. The
                // tenant reaches its roles through its Roles collection.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .HasConstraintName("FK_Roles_TenantKey_Tenants_Id")
                    .IsRequired();

                b.Navigation("Tenant");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                // Deleting the app or the user deletes that user's rule model for the app.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                // Stages are deleted with their app. The links to the last extraction, last
                // ingestion and successful ingestion are one-to-one with the foreign key held on
                // Stage, and all use NoAction, so an extraction or ingestion that a stage points
                // at cannot be deleted until the stage stops referencing it.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Stages")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Extraction", "LastExtraction")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastExtractionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastIngestionId")
                    .OnDelete(DeleteBehavior.NoAction);

                // The source and target connection links have no navigation property and use
                // NoAction, so a connection that a stage still uses cannot be deleted.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", null)
                    .WithMany()
                    .HasForeignKey("SourceConnectionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "SuccessfulIngestion")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "SuccessfulIngestionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", null)
                    .WithMany()
                    .HasForeignKey("TargetConnectionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.Navigation("App");

                b.Navigation("LastExtraction");

                b.Navigation("LastIngestion");

                b.Navigation("SuccessfulIngestion");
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

            // Mirrors the constraints that Up creates. Key references the app with Cascade, which
            // matches FK_UserData_ProcessApps_Key. The principal link uses ClientNoAction, so EF
            // neither deletes nor clears tracked user data when a principal is removed, and the
            // database link is NoAction as in FK_UserData_Principals_PrincipalId.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("UserDataEntries")
                    .HasForeignKey("Key")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Principal")
                    .WithMany("UserData")
                    .HasForeignKey("PrincipalId")
                    .OnDelete(DeleteBehavior.ClientNoAction);

                b.Navigation("App");

                b.Navigation("Principal");
            });

            // The remaining blocks only declare the collection navigations on the principal side
            // of the relationships defined above.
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

            // ProcessApp exposes a collection for each dependent table that references it by
            // AppId, plus UserDataEntries, which the UserData Key link added by this migration
            // makes possible.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                b.Navigation("ConfiguredRestrictedFieldAssignments");

                b.Navigation("ConfiguredRestrictedFields");

                b.Navigation("ConfiguredSetOfRules");

                b.Navigation("Edits");

                b.Navigation("Permissions");

                b.Navigation("Publications");

                b.Navigation("RestrictedFields");

                b.Navigation("SetOfRules");

                b.Navigation("Stages");

                b.Navigation("UserDataEntries");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                b.Navigation("Publications");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
            {
                b.Navigation("MetadataProperties");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                b.Navigation("Ingestions");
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
