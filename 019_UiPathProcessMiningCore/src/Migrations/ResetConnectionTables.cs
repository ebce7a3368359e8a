/*
 * Clears the cached table metadata on every row of Connections and describes the EF Core model
 * that the database matches once that step has run. Up and Down each send one raw UPDATE through
 * the migration builder, which EF Core executes as written without checking it against the model.
 * In either direction the statement leaves Tables NULL and MetadataUpdatedAt at the epoch value.
 * BuildTargetModel rebuilds the whole entity model in passes: first columns, keys, indexes and
 * tables for each entity, then foreign keys, then inverse collection navigations. Nothing in this
 * class changes the schema.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to MetadataDbContext. The Migration attribute's
    /// id string orders it among that context's migrations: the migrator applies pending ids in
    /// ascending order and records each applied id in its history table. Changing the id therefore
    /// makes the migration look unapplied, and it would run again.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20250409215423_ResetConnectionTables")]
    public class ResetConnectionTables : Migration
    {
        /// <summary>
        /// Runs once when the migration is applied. The UPDATE has no WHERE clause, so it touches
        /// every Connections row, and on an empty table it changes nothing and still succeeds.
        /// MetadataUpdatedAt maps to a non-nullable DateTimeOffset column, so it cannot be cleared
        /// to NULL; it is set to the epoch instead, which compares earlier than any later update
        /// time. Tables is nullable text and is simply cleared.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The literal carries an explicit +00:00 offset, so SQL Server stores midnight UTC at
            // the epoch whatever the server's time zone. The statement sets no LastUpdated value,
            // and that column's getutcdate() default applies only on INSERT, so LastUpdated keeps
            // whatever it held before.
            migrationBuilder.Sql(@"
                UPDATE Connections
                SET MetadataUpdatedAt='1970-01-01 00:00:00 +00:00',
                    Tables = NULL;");
        }

        /// <summary>
        /// Runs when the database is reverted past this migration. It sends the same UPDATE as Up,
        /// so after a revert every Connections row also holds NULL Tables and the epoch
        /// MetadataUpdatedAt. Running it again on rows that are already reset changes no values.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"
                UPDATE Connections
                SET MetadataUpdatedAt='1970-01-01 00:00:00 +00:00',
                    Tables = NULL;");
        }

        /// <summary>
        /// Describes the model as it stands after this migration. Entities are named by string, so
        /// this method compiles without referring to entity classes. Calling Entity again with a
        /// name that was already used adds to the same entity. That is why several entities appear
        /// a second and third time further down, each time in a later pass over the model.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // MaxIdentifierLength 128 matches SQL Server's limit on identifier length. EF Core
            // shortens the constraint and index names it derives so that they fit within it.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.14")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the model-wide strategy for integer keys whose values are generated
            // on add. The DataProtectionKey Id below also opts in explicitly.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Entity from the ASP.NET Core Data Protection EF Core store, which keeps each key's
            // XML and an optional friendly name in the DataProtectionKeys table.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property Id is stored in a column named IntId, so raw SQL against
                    // DataProtectionKeys must use IntId. The database assigns the value through
                    // IDENTITY on insert; with the default seed and increment, the first three
                    // rows get 1, 2 and 3.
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

            // Pairs principals with roles. The entity is defined by name only, with no CLR type,
            // and its foreign keys to Principals and Roles are declared in the relationship pass
            // further down.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // The composite key allows each principal-role pair once, so inserting the
                    // same pair a second time fails with a key violation.
                    b.HasKey("PrincipalId", "RoleId");

                    // Calling HasKey again returns the same key, so this line only marks it
                    // nonclustered. With no other clustered index declared, SQL Server stores the
                    // rows as a heap.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // A lookup by PrincipalId can seek on the key, because PrincipalId is its
                    // leading column. A lookup by RoleId cannot, so this separate index serves
                    // queries that list the members of a role.
                    b.HasIndex("RoleId");

                    // A null schema places the table in the database user's default schema.
                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same shape as RoleMembership, pairing principals with tenants. It has a nonclustered
            // key on (PrincipalId, TenantId) and a second index on TenantId for listing the
            // members of a tenant.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.AppProtectedObject", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ObjectTableName")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("nvarchar(256)")
                        .HasMaxLength(256)
                        .HasDefaultValue("");

                    // ConfiguredSetOfRules uses this pair as its composite foreign key, so both
                    // columns must stay in the key for that relationship to keep resolving.
                    b.HasKey("AppId", "ObjectTableName");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "ObjectTableName"));

                    // The key on (AppId, ObjectTableName) alone would allow several table names
                    // per app. This unique index on AppId, however, permits only one row per app.
                    // For example, a second row for the same app with a different ObjectTableName
                    // passes the key but is rejected here.
                    b.HasIndex("AppId")
                        .IsUnique();

                    b.ToTable("AppProtectedObjects");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // When the entity carries the CLR default DateTime, EF Core leaves Timestamp
                    // out of the INSERT and the server fills it with getutcdate(), which is a UTC
                    // time.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // No default SQL is configured for this Guid, so its value on add is created
                    // by EF Core on the client before the INSERT is sent.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Action")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasComment("What action was performed");

                    b.Property<string>("Category")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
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

                    // Timestamp leads the clustered key, so audit rows are stored in time order
                    // and a range query on time reads contiguous rows. Id keeps two rows written
                    // at the same instant distinct.
                    b.HasKey("Timestamp", "Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    b.ToTable("Audit", (string)null);
                });

            // Holds one scan time per named job identifier. ScanTimestamp falls back to the
            // server's UTC time when EF Core sends no value.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // ValueGeneratedOnAdd together with the getutcdate() default means an entity
                    // saved without a ScanTimestamp gets the insert time. The default does not act
                    // on later UPDATEs.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasComment("Timestamp of last scan")
                        .HasDefaultValueSql("(getutcdate())");

                    b.ToTable("BackgroundJobs");
                });

            // Permissions that an app grants to assignees.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // The clustered key stores one Actions value per (AppId, AssigneeId). Granting
                    // more actions to the same assignee means updating Actions; adding a second
                    // row for that pair is rejected.
                    b.HasKey("AppId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"));

                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    // The named AssigneeId index lets a query for everything granted to one
                    // assignee seek instead of scanning the table ordered by AppId.
                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // One row per restricted field of an app. FieldId is capped at 255 characters, the
            // same cap used on ConfiguredRestrictedFieldAssignment, whose foreign key points at
            // this (AppId, FieldId) key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.HasKey("AppId", "FieldId");

                    b.HasIndex("AppId");

                    b.ToTable("ConfiguredRestrictedFields");
                });

            // Assigns a restricted field to a principal.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    // The three-part key lets one field go to many assignees and one assignee hold
                    // many fields, but each (AppId, FieldId, AssigneeId) triple only once.
                    b.HasKey("AppId", "FieldId", "AssigneeId");

                    b.HasIndex("AppId");

                    b.HasIndex("AssigneeId");

                    b.ToTable("ConfiguredRestrictedFieldAssignments");
                });

            // Named rule sets per app, each tied to a protected object table through AppId and
            // ObjectTableName.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("nvarchar(1024)")
                        .HasMaxLength(1024);

                    // The Model property is stored in a column named Json, so raw SQL has to use
                    // Json.
                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("Json");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    b.Property<string>("ObjectTableName")
                        .IsRequired()
                        .HasColumnType("nvarchar(256)")
                        .HasMaxLength(256);

                    b.HasKey("Id");

                    // Rejects two rule sets with the same Name in one app. For example, two sets
                    // named Default under app A conflict, while Default under app A and under app
                    // B do not.
                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    // Matches the composite foreign key to AppProtectedObject declared further
                    // down, so lookups and cascades through that key can seek on it.
                    b.HasIndex("AppId", "ObjectTableName");

                    b.ToTable("ConfiguredSetOfRules");
                });

            // Links rule sets to the principals they are assigned to.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
                {
                    b.Property<Guid>("SetOfRulesId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    // With SetOfRulesId leading the key, listing the assignees of one set seeks on
                    // it. The AssigneeId index below covers the reverse lookup of every set
                    // assigned to one principal.
                    b.HasKey("SetOfRulesId", "AssigneeId");

                    b.HasIndex("AssigneeId");

                    b.ToTable("ConfiguredSetOfRulesAssignments");
                });

            // Tenant-level permissions. Unlike the app-level table, the assignee here is a role,
            // as the relationship pass further down shows.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // The clustered key allows one Actions value per (TenantId, AssigneeId) pair.
                    b.HasKey("TenantId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"));

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // Transaction names configured for a stage, with optional date bounds.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTransaction", b =>
                {
                    b.Property<Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("TransactionName")
                        .HasColumnType("nvarchar(256)")
                        .HasMaxLength(256);

                    // Both date filters are nullable, so a row may set neither bound, only one of
                    // them, or both.
                    b.Property<DateTime?>("EndDateFilter")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("StartDateFilter")
                        .HasColumnType("datetime2");

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    // Each TransactionName appears once per stage. The same name under a different
                    // StageId is a separate row.
                    b.HasKey("StageId", "TransactionName");

                    // TenantId is not part of the key, so this named index is what serves queries
                    // filtering by tenant.
                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTransactions_Tenant");

                    b.ToTable("ConfiguredTransactions");
                });

            // Stored connections. Up and Down both rewrite two of these columns.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ExtractionServiceConnectionId")
                        .HasColumnType("nvarchar(256)")
                        .HasMaxLength(256);

                    b.Property<string>("IncrementalMetadata")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid?>("IntegrationServiceConnectionId")
                        .HasColumnType("uniqueidentifier");

                    // EF Core treats LastUpdated as set by the database on both insert and update,
                    // and reads it back after saving. The only database source declared here is
                    // the getutcdate() default, which acts on insert.
                    b.Property<DateTime>("LastUpdated")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // Declared as a non-nullable datetimeoffset. That is why the reset writes the
                    // epoch value rather than NULL here, while Tables below is nvarchar(max) that
                    // accepts NULL.
                    b.Property<DateTimeOffset>("MetadataUpdatedAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(256)")
                        .HasMaxLength(256);

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.Property<string>("Tables")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    b.Property<string>("Version")
                        .HasColumnType("nvarchar(256)")
                        .HasMaxLength(256);

                    b.HasKey("Id");

                    // Unique filtered index: many connections may leave
                    // ExtractionServiceConnectionId NULL, but a non-null value may appear on one
                    // row only. Without the filter, a unique index in SQL Server would admit a
                    // single NULL row.
                    b.HasIndex("ExtractionServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[ExtractionServiceConnectionId] IS NOT NULL");

                    // Same rule for IntegrationServiceConnectionId: any number of NULLs, and each
                    // non-null GUID at most once across all connections.
                    b.HasIndex("IntegrationServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[IntegrationServiceConnectionId] IS NOT NULL");

                    b.HasIndex("Tenant");

                    b.ToTable("Connections");
                });

            // Tracks data migrations by a string id of up to 255 characters.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DataMigration", b =>
                {
                    b.Property<string>("MigrationId")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // Created and LastModified both default to getutcdate() on insert. Neither
                    // default changes on later updates, so code that changes a row must set
                    // LastModified itself.
                    b.Property<DateTime>("Created")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    b.Property<DateTime>("LastModified")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    // When the entity leaves Status null, EF Core omits it from the INSERT and the
                    // column default Pending is stored.
                    b.Property<string>("Status")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasDefaultValue("Pending")
                        .HasComment("Migration status, one of: Pending, Running, Failed, Done, Skipped. Last 2 indicate inactive migration.");

                    b.HasKey("MigrationId");

                    b.ToTable("DataMigrations");
                });

            // Cache entries keyed by a string Id. Each holds a required binary Value,
            // ExpiresAtTime, an optional absolute expiry and an optional sliding window in
            // seconds.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("nvarchar(900)")
                        .HasMaxLength(900);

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

                    // Lets a query for entries whose ExpiresAtTime has passed use a range seek
                    // instead of a full scan.
                    b.HasIndex("ExpiresAtTime");

                    b.ToTable("DistributedCache");
                });

            // Extraction runs between a source connection and an optional destination connection
            // for a stage.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    // Filled with the server's UTC time on insert when EF Core sends no value for
                    // CreationTime.
                    b.Property<DateTime>("CreationTime")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<Guid?>("DestinationConnectionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ExtractionServiceJobId")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("ExtractionServiceJobName")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("FailureReason")
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("IsDeleted")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(true);

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    // RetryCount and Status both fall back to 0 when the entity holds the CLR
                    // default of 0, so both start at 0 on a new row.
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

                    // Six single-column indexes back filters by destination connection, deletion
                    // flag, source connection, stage, status and tenant.
                    b.HasIndex("DestinationConnectionId");

                    b.HasIndex("IsDeleted");

                    b.HasIndex("SourceConnectionId");

                    b.HasIndex("StageId");

                    b.HasIndex("Status");

                    b.HasIndex("Tenant");

                    b.ToTable("Extractions");
                });

            // Ingestion runs for a stage, with their details and results held largely as JSON
            // text.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DatabaseSchemaName")
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    b.Property<string>("DetailsJson")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("EditVersion")
                        .HasColumnType("int");

                    b.Property<string>("FailureReason")
                        .HasColumnType("nvarchar(1023)")
                        .HasMaxLength(1023);

                    b.Property<string>("JobId")
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    b.Property<string>("Kpis")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    b.Property<int>("LicenseConsumptionFailureReason")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(0);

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

                    // The property UsedUserDatamodelJson is stored in the column
                    // UsedDatamodelJson, so SQL against Ingestions must use the column name.
                    b.Property<string>("UsedUserDatamodelJson")
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("UsedDatamodelJson");

                    // Persisted computed column: SQL Server evaluates the expression whenever
                    // DetailsJson is written, stores the result, and EF Core only reads it back.
                    // JSON_QUERY returns only an object or array. For example, DetailsJson
                    // {"MaterializationDetails":{"IngestionVersion":{"a":1}}} yields {"a":1},
                    // while a missing path or a scalar at that path yields NULL in the default lax
                    // mode.
                    b.Property<string>("VersionSetJson")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                    b.HasKey("Id");

                    // Composite index so that queries for a stage's ingestions in a given Status
                    // seek on both columns; queries on StageId alone can use its leading column.
                    b.HasIndex("StageId", "Status");

                    b.ToTable("Ingestions");
                });

            // Users and groups referenced across the permission, membership, edit and publication
            // tables.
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

            // Process apps. Several descriptive columns here are computed from the Json column.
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
                        .HasColumnType("nvarchar(1023)")
                        .HasMaxLength(1023);

                    b.Property<string>("AppTypeVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("nvarchar(1023)")
                        .HasMaxLength(1023)
                        .HasDefaultValue("");

                    b.Property<int>("CreatedByService")
                        .HasColumnType("int");

                    // The value maps to an int column. The declared max length does not change
                    // that column type.
                    b.Property<int>("DataSourceType")
                        .HasColumnType("int")
                        .HasMaxLength(64);

                    b.Property<long?>("DatasinkId")
                        .HasColumnType("bigint");

                    b.Property<bool>("DbtChangedSinceLastPublish")
                        .HasColumnType("bit");

                    // Persisted: JSON_VALUE extracts a scalar from Json. For example,
                    // {"summary":{"description":"Orders"}} gives Orders, while a missing path or
                    // an object at that path gives NULL in lax mode.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                    b.Property<bool?>("DevEnvForceFullRebuild")
                        .HasColumnType("bit");

                    b.Property<bool?>("DevEnvIsInitialized")
                        .HasColumnType("bit")
                        .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                    b.Property<bool>("EltTransformPending")
                        .HasColumnType("bit");

                    b.Property<string>("Json")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Kpi1Name and Kpi2Name follow the same pattern as Description, reading
                    // summary.kpi1name and summary.kpi2name from Json on every write.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                    // Set to the insert time by getutcdate() when no value is sent. Later status
                    // changes must write it explicitly.
                    b.Property<DateTime>("LastAppStatusChange")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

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
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // Both {"schemaVersion":3} and {"schemaVersion":"3"} give 3, and a missing
                    // value gives NULL. Non-numeric text such as "v3" makes the CAST fail, and
                    // because the column is persisted, the INSERT or UPDATE that wrote that Json
                    // fails with it.
                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);

                    // byte maps to tinyint, so Status values are limited to the range 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // The unique index on (Tenant, Name) rejects two apps named Sales in one
                    // tenant but allows the same name in another tenant.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");

                    // Both ProcessApp and AgenticProcessApp rows live in ProcessApps. They are
                    // told apart by the existing CreatedByService column: 0 marks ProcessApp and 1
                    // marks AgenticProcessApp, as set on the derived entity further down.
                    b.HasDiscriminator<int>("CreatedByService").HasValue(0);

                    b.UseTphMappingStrategy();
                });

            // Stores each edit of an app as JSON, numbered per app by EditVersion.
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

                    // Persisted scalar taken from Data at data.defaultObject; it is NULL when that
                    // path is absent or holds an object.
                    b.Property<string>("DefaultObject")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Data,'$.data.defaultObject')", true);

                    // Same CAST rule as ProcessApp.SchemaVersion but read from Data. Non-numeric
                    // text makes the write of that edit fail.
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
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasComment("The type of edit that is done");

                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    // Clustered on (AppId, EditVersion), so an app's edits are stored together in
                    // version order and each version number is used once per app.
                    // ProcessAppPublication refers to this pair through its AppId and Version
                    // columns.
                    b.HasKey("AppId", "EditVersion");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"));

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppEdits");
                });

            // Per-user app permissions, with one Actions value for each (AppId, UserId) key.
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

            // Publish history of apps, with one row per publication.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    // newId() lets the server create the Id when EF Core sends none.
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

                    // Matches the (AppId, Version) foreign key to ProcessAppEdit, so finding the
                    // publications of a given edit seeks on it.
                    b.HasIndex("AppId", "Version");

                    b.ToTable("ProcessAppPublishHistory");
                });

            // Published versions of app types, scoped by tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasComment("Process app unique code (AppType)");

                    b.Property<string>("DataMapping")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("DefaultDescription")
                        .IsRequired()
                        .HasColumnType("nvarchar(1024)")
                        .HasMaxLength(1024)
                        .HasComment("Default app description");

                    b.Property<string>("DefaultName")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasComment("Default app name");

                    b.Property<string>("Metadata")
                        .HasColumnType("nvarchar(max)")
                        .HasMaxLength(4096)
                        .HasComment("Metadata as a JSON string");

                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("PublishTime")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("GETUTCDATE()");

                    b.Property<string>("ReleaseNotes")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasMaxLength(4096)
                        .HasComment("What is new in this app version");

                    b.Property<bool>("SampleDataBlobsReady")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<string>("SampleDataMapping")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SampleFileNames")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Comma-separated list of files that this app expects during ingestion");

                    b.Property<Guid>("Tenant")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

                    b.Property<string>("Version")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    // A table can have only one clustered index. Keeping the primary key
                    // nonclustered leaves that slot for the (AppTypeKey, Tenant) index below.
                    b.HasKey("Id")
                        .IsClustered(false);

                    // Serves lookups of the current version for an app type and tenant, filtering
                    // on VersionIsCurrent after the first two columns.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    b.HasIndex(new[] { "PublishTime" }, "IX_ProcessAppVersion_AppTypeKey_PublishTime");

                    b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersion_AppTypeKey_Tenant");

                    // Stores the rows of each app type and tenant together. The index is not
                    // unique, so SQL Server adds a hidden uniquifier to rows whose key values are
                    // equal.
                    SqlServerIndexBuilderExtensions.IsClustered(b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersion_AppTypeKey_Tenant"));

                    // Each Version string may exist once per app type and tenant. Publishing the
                    // same Version text again for that pair is rejected.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Name-value metadata per app version.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
                {
                    b.Property<Guid>("AppVersionId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

                    b.Property<string>("PropertyName")
                        .HasColumnType("nvarchar(450)")
                        .HasComment("The metadata property name");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasComment("Process app unique code (AppType)");

                    b.Property<string>("PropertyValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("The metadata property value");

                    b.Property<DateTime>("PublishTime")
                        .HasColumnType("datetime2");

                    b.Property<Guid>("Tenant")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

                    // One value per PropertyName for each app version, clustered so that all
                    // properties of one version are stored together.
                    b.HasKey("AppVersionId", "PropertyName");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppVersionId", "PropertyName"));

                    b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersionClusters");

                    b.ToTable("ProcessAppVersionMetadata");
                });

            // Fields of an app restricted for a principal, keyed by the (AppId, FieldId, UserId)
            // triple.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<Guid>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "FieldId", "UserId");

                    b.HasIndex("AppId");

                    b.HasIndex("UserId");

                    b.ToTable("RestrictedFields");
                });

            // Roles belong to a tenant through TenantId.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Foreign key Tenant ID");

                    b.HasKey("Id");

                    // Lets the roles of one tenant be listed without scanning by Id.
                    b.HasIndex("TenantId");

                    b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                        .IsUnique();

                    b.ToTable("Roles");
                });

            // Per-user rule set for an app. The key (AppId, UserId) allows at most one row per
            // user per app, and Model is stored in the Json column.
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

            // Stages of an app, linking connections, the latest extraction and ingestions, and
            // data source settings.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // When no value is sent, SQL Server fills AppSecret by hashing 40 bytes from
                    // CRYPT_GEN_RANDOM with SHA2_512. CONVERT with style 2 then turns the 64-byte
                    // hash into hexadecimal text without a 0x prefix.
                    b.Property<string>("AppSecret")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("nvarchar(64)")
                        .HasMaxLength(64)
                        .HasDefaultValueSql("CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)");

                    b.Property<string>("DataSourceArgument")
                        .HasColumnType("nvarchar(1024)")
                        .HasMaxLength(1024);

                    b.Property<long?>("DatasetId")
                        .HasColumnType("bigint");

                    b.Property<string>("DbtDatabaseColumns")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid?>("LastExtractionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("LastIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("LatestAppliedMapping")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid?>("ProcessTreeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ProjectLocation")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasColumnType("nvarchar(1023)")
                        .HasMaxLength(1023)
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

                    b.Property<long>("TransactionsETag")
                        .HasColumnType("bigint");

                    b.HasKey("Id");

                    // Each extraction can be the LastExtraction of at most one stage. Stages
                    // without one keep NULL, which the filter excludes from the uniqueness check.
                    b.HasIndex("LastExtractionId")
                        .IsUnique()
                        .HasFilter("[LastExtractionId] IS NOT NULL");

                    // The same filtered uniqueness applies to LastIngestionId and, further down,
                    // to SuccessfulIngestionId: one stage per referenced ingestion, and NULL
                    // allowed on any number of stages.
                    b.HasIndex("LastIngestionId")
                        .IsUnique()
                        .HasFilter("[LastIngestionId] IS NOT NULL");

                    b.HasIndex("SourceConnectionId");

                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    b.HasIndex("TargetConnectionId");

                    // An app holds at most one stage of each StageType. Inserting a second stage
                    // with the same AppId and StageType is rejected.
                    b.HasIndex("AppId", "StageType")
                        .IsUnique();

                    b.ToTable("Stages");
                });

            // Tenants, including their status and license consumption fields.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.Property<string>("CallBackUrl")
                        .HasColumnType("nvarchar(2000)")
                        .HasMaxLength(2000)
                        .HasComment("Tenant CallBackUrl");

                    // Defaults to the insert time. A status change has to set
                    // LastTenantStatusChanged explicitly, because the default does not fire on
                    // UPDATE.
                    b.Property<DateTime>("LastTenantStatusChanged")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasComment("Last time the status of the tenant changed")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<int>("LicenseConsumptionFailureReason")
                        .HasColumnType("int");

                    b.Property<DateTime>("LicenseConsumptionLastUpdate")
                        .HasColumnType("datetime2");

                    b.Property<int>("LicenseConsumptionStatus")
                        .HasColumnType("int");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasComment("Tenant Name");

                    b.Property<Guid?>("OrganizationId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Organization GUID");

                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasComment("Tenant Status");

                    b.Property<string>("SwWarehouse")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255)
                        .HasComment("Snowflake Warehouse");

                    b.HasKey("Id");

                    b.ToTable("Tenants");
                });

            // Per-user tenant permissions, with one Actions value for each (TenantId, UserId) key.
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

            // Holds one LastBuildTimestamp per file path per app, clustered on (AppId, FullPath).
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

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "FullPath"));

                    b.ToTable("TransformationFileRunInfo", (string)null);
                });

            // JSON values stored per principal and app.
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

                    // The key is nonclustered. With no clustered index declared, the rows are kept
                    // as a heap.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                    // Key is the second key column, so this index serves queries, and the cascade
                    // from ProcessApps, that filter by Key alone.
                    b.HasIndex("Key");

                    b.ToTable("UserData");
                });

            // Derived type sharing the ProcessApps table. It adds no columns here and is
            // distinguished only by CreatedByService set to 1.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.AgenticProcessApp", b =>
                {
                    b.HasBaseType("UiPath.ProcessMining.Core.Entities.ProcessApp");

                    b.HasDiscriminator().HasValue(1);
                });

            // Relationship pass: each block below adds foreign keys to an entity declared above.
            // HasConstraintName fixes the constraint name, so any later change to these
            // constraints must use the names given here.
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

            // Deleting an app or a principal removes its configured permissions through ON DELETE
            // CASCADE.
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

            // Assignments are deleted along with their app or their assignee.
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

                    // ProcessApps already cascades into this table directly and through
                    // ConfiguredRestrictedFields. Making this key Cascade as well would give two
                    // cascade paths from ProcessApps, which SQL Server refuses when the constraint
                    // is created. The field's assignments are instead removed through the app's
                    // cascade.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                        .WithMany("Assignments")
                        .HasForeignKey("AppId", "FieldId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Assignee");

                    b.Navigation("RestrictedField");
                });

            // Rule sets cascade from both their app and their protected object.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                        .WithMany("ConfiguredSetOfRules")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Composite foreign key to AppProtectedObject's (AppId, ObjectTableName) key.
                    // Because that table allows one row per AppId, every rule set of an app points
                    // to the same protected table name.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.AppProtectedObject", "AppProtectedObject")
                        .WithMany("ConfiguredSetOfRules")
                        .HasForeignKey("AppId", "ObjectTableName")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppProtectedObject");

                    b.Navigation("ProcessApp");
                });

            // Deleting a rule set, or the principal it is assigned to, deletes the assignment.
            // Deleting an AppProtectedObject therefore removes its rule sets and, through them,
            // their assignments.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    // The assignee here is a Role, not a Principal, so deleting a role deletes its
                    // tenant permissions.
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

            // Deleting a stage removes its configured transactions. Deleting a tenant that still
            // has rows here fails because the tenant key uses NO ACTION, so those rows must be
            // removed first, for example by deleting their stages.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTransaction", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", null)
                        .WithMany()
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("TenantId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();
                });

            // Deleting a tenant deletes its connections. Extractions and Stages refer to
            // connections with NO ACTION, so that delete fails while any of them still points to
            // one of those connections.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("Tenant")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // The destination connection is optional: its key is nullable and has no IsRequired,
            // unlike the source connection below.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "DestinationConnection")
                        .WithMany()
                        .HasForeignKey("DestinationConnectionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "SourceConnection")
                        .WithMany()
                        .HasForeignKey("SourceConnectionId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                        .WithMany("Extractions")
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The navigation AppTenant uses the Tenant column as its foreign key, with NO
                    // ACTION, while deleting the stage still cascades to its extractions.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "AppTenant")
                        .WithMany()
                        .HasForeignKey("Tenant")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("AppTenant");

                    b.Navigation("DestinationConnection");

                    b.Navigation("SourceConnection");

                    b.Navigation("Stage");
                });

            // Deleting a stage deletes its ingestions.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                        .WithMany("Ingestions")
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Stage");
                });

            // Deleting an app removes its edits.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Edits")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // SetNull: deleting a principal keeps the edits they made and sets UserId to
                    // NULL.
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

            // Publications cascade from their app. The user reference is set to NULL when the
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

                    // The publication's Version column refers to ProcessAppEdit.EditVersion. For
                    // example, a publication with AppId A and Version 5 points to edit (A, 5).
                    // Under NO ACTION, deleting that edit alone fails while the publication
                    // exists.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                        .WithMany("Publications")
                        .HasForeignKey("AppId", "Version")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Edit");

                    b.Navigation("User");
                });

            // Metadata rows go away with their app version, and the constraint carries the fixed
            // name given here.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                        .WithMany("MetadataProperties")
                        .HasForeignKey("AppVersionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_ProcessAppVersionMetadata_AppVersionId_ProcessAppVersion");

                    b.Navigation("ProcessAppVersion");
                });

            // Restricted fields are deleted with their app or their principal.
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

            // Required link from each role to its tenant, under an explicitly named constraint.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            // Per-user rule sets cascade from both their app and their principal.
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

            // Deleting an app deletes its stages.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Stages")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // WithOne combined with HasForeignKey on Stage puts the foreign key on Stage,
                    // which is why the filtered unique indexes above exist. Extraction already
                    // cascades from Stage, so this back reference uses NO ACTION. As a result,
                    // deleting an extraction still named as some stage's LastExtractionId fails
                    // until that column is cleared.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Extraction", "LastExtraction")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastExtractionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    // Source and target connections are referenced without navigations and with NO
                    // ACTION, so a connection still used by a stage cannot be deleted.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", null)
                        .WithMany()
                        .HasForeignKey("SourceConnectionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    // Same NO ACTION rule as LastIngestion: an ingestion named as a stage's
                    // SuccessfulIngestionId cannot be deleted until that column is cleared.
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

            // Tenant permissions are deleted with their tenant or their principal.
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

            // Key is the foreign key to ProcessApps.Id, so deleting an app deletes every user data
            // entry stored under it.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("UserDataEntries")
                        .HasForeignKey("Key")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");
                });

            // Final pass: it only names inverse collection navigations on the principal side, and
            // each name must match a WithMany argument above.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.AppProtectedObject", b =>
                {
                    b.Navigation("ConfiguredSetOfRules");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Navigation("Assignments");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.Navigation("Assignments");
                });

            // Both collections come from SetNull relationships, so deleting a principal keeps
            // these edits and publications and nulls their UserId.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
                {
                    b.Navigation("Edits");

                    b.Navigation("Publications");
                });

            // Ten collections reach the app's dependents, and each comes from a Cascade
            // relationship above, so deleting an app deletes the rows behind every one of them.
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

            // Pairs with ProcessAppPublication.Edit. It is a NO ACTION relationship, so it blocks
            // deleting an edit that still has publications.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Navigation("Publications");
                });

            // Pairs with the cascading metadata relationship, so removing a version removes its
            // metadata properties.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Navigation("MetadataProperties");
                });

            // Both collections are the cascading relationships from Extraction and Ingestion to
            // Stage.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Navigation("Extractions");

                    b.Navigation("Ingestions");
                });

            // Permissions cascade from the tenant, and Roles is the inverse of the named
            // Role-to-tenant constraint.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
