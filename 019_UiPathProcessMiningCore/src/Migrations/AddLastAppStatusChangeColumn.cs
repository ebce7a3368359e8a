/*
 * Adds a nullable LastAppStatusChange timestamp column to the ProcessApps table, and describes the
 * whole metadata schema as it stands once that column exists. Up and Down are inverse steps that
 * the EF Core migrations runner applies or reverts against SQL Server. BuildTargetModel only
 * rebuilds the entity model and touches no data. It builds that model in three passes over the
 * entities: first columns, keys and indexes, then foreign keys with their delete rules, then the
 * collection navigations on the principal side. A foreign key can name an entity only after the
 * first pass has declared it, which is why the passes come in this order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <summary>
    /// Binds this migration to MetadataDbContext, so only that context's migrator picks it up. The
    /// migration id is the value written to the migrations history table, and its string order
    /// places this step among the context's other migrations.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20230127125512_AddLastAppStatusChangeColumn")]
    public class AddLastAppStatusChangeColumn : Migration
    {
        /// <summary>
        /// Adds the column as nullable with a SQL default of getutcdate(). An INSERT that leaves
        /// the column out gets the server's current UTC time. Because NULL is allowed, a row can
        /// still hold NULL when one is written explicitly.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column type, nullability and default here must stay in step with the
            // LastAppStatusChange property in BuildTargetModel. If they differ, the next model
            // diff would see a change that this migration already made.
            migrationBuilder.AddColumn<DateTime>(
                name: "LastAppStatusChange",
                table: "ProcessApps",
                type: "datetime2",
                nullable: true,
                defaultValueSql: "(getutcdate())");
        }

        /// <summary>
        /// Reverts Up by dropping the column. Any timestamps stored in it are lost, and running Up
        /// again recreates an empty column rather than restoring them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "LastAppStatusChange",
                table: "ProcessApps");
        }

        /// <summary>
        /// Rebuilds, entity by entity, the model EF expects once Up has run. Each entity is named
        /// by string, so this method does not depend on the entity classes matching their current
        /// shape. Changing it does not alter the database.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // MaxIdentifierLength of 128 matches SQL Server's identifier limit. Any names EF
            // derives for keys, indexes or constraints are cut to fit within it.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the default strategy for integer keys that are generated on add, such
            // as DataProtectionKey.Id below.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Holds keys for ASP.NET Core Data Protection. The Id property is stored in a column
            // named IntId, so raw SQL against this table must use IntId, not Id.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // IDENTITY on IntId lets SQL Server number new key rows 1, 2, 3 and so on. EF
                    // leaves the column out of INSERTs and reads the value back.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // Join rows linking principals to roles. The entity is known only by name, with no CLR
            // type behind it, so the model has no navigation to it.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // Composite key: a principal can hold a given role at most once. A second
                    // insert of the same pair fails on the key.
                    b.HasKey("PrincipalId", "RoleId");

                    // The key is nonclustered. No clustered index is declared for this table, so
                    // SQL Server stores its rows as a heap.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // The key's leading column is PrincipalId, so it serves lookups by principal.
                    // Lookups by role, including the foreign key check when a role row is deleted,
                    // need this separate index.
                    b.HasIndex("RoleId");

                    // A null schema puts the table in the connection's default schema.
                    b.ToTable("RoleMemberships", (string)null);
                });

            // Join rows linking principals to tenants, built the same way as RoleMembership: keyed
            // by name only, with a nonclustered pair key and a second index on TenantId.
            modelBuilder.Entity("TenantMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    // A principal can belong to a given tenant only once. The pair is the whole
                    // identity of the row.
                    b.HasKey("PrincipalId", "TenantId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

                    // Covers lookups and foreign key checks by tenant, which the PrincipalId-first
                    // key cannot serve.
                    b.HasIndex("TenantId");

                    b.ToTable("TenantMemberships", (string)null);
                });

            // Append-only log of actions, keyed by time. Category, Action, Details and DetailsJSON
            // are all required, so every entry must carry text in each of them.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // ValueGeneratedOnAdd plus a SQL default means EF leaves Timestamp out of the
                    // INSERT while it still holds default(DateTime). The database then stores UTC
                    // now, and EF reads that value back into the entity.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("(getutcdate())")
                        .HasColumnType("datetime2");

                    // Guid key part with no SQL default. EF Core's SQL Server provider generates
                    // the value on the client when the entity is added.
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

                    // Timestamp leads the key, and Id breaks ties when two entries share the same
                    // datetime2 value.
                    b.HasKey("Timestamp", "Id");

                    // Clustering on (Timestamp, Id) stores rows in time order. New entries land at
                    // the end, and a time-range read touches neighbouring pages.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"), true);

                    b.ToTable("Audit", (string)null);
                });

            // Records, per job identifier, the time of its last scan. ScanTimestamp falls back to
            // UTC now when an insert leaves it unset.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    // The identifier is required and limited to 255 characters.
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // As with Audit.Timestamp, an unset value is filled in by the database on
                    // insert and read back by EF.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("(getutcdate())")
                        .HasColumnType("datetime2")
                        .HasComment("Timestamp of last scan");

                    b.ToTable("BackgroundJobs");
                });

            // Permission rows that pair an app with an assignee principal and store the allowed
            // Actions as an int. The foreign keys further down make both sides cascade on delete.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // One row per app and assignee, so each pair has a single Actions value.
                    // Changing a permission means updating that value, not adding a row.
                    b.HasKey("AppId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), false);

                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    // The nonclustered key already leads with AppId. This named index adds the
                    // AssigneeId-first path that queries and cascade deletes from Principals need.
                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // Marks a field of an app as restricted. The row is identified by (AppId, FieldId),
            // and ConfiguredRestrictedFieldAssignment rows point at it through the same pair.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // FieldId is capped at 255 characters because it is part of the primary key
                    // and of a foreign key from the assignments table.
                    b.Property<string>("FieldId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.HasKey("AppId", "FieldId");

                    b.HasIndex("AppId");

                    b.ToTable("ConfiguredRestrictedFields");
                });

            // Assigns a restricted field of an app to a principal. The row refers to the app, the
            // field and the principal at the same time.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    // Three-part key: the same field of the same app can be assigned to a given
                    // principal only once.
                    b.HasKey("AppId", "FieldId", "AssigneeId");

                    b.HasIndex("AppId");

                    b.HasIndex("AssigneeId");

                    b.ToTable("ConfiguredRestrictedFieldAssignments");
                });

            // A named set of rules for an app, with its body stored as JSON text.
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

                    // The Model property is stored in a column called Json, so SQL against this
                    // table must use Json.
                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("Json");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.HasKey("Id");

                    // The unique (AppId, Name) index makes names unique within one app. Two apps
                    // may each have a set called, say, Default, but one app cannot have two.
                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    b.ToTable("ConfiguredSetOfRules");
                });

            // Assigns a configured set of rules to a principal. The key allows each pairing only
            // once.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
                {
                    b.Property<Guid>("SetOfRulesId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("SetOfRulesId", "AssigneeId");

                    // The key leads with SetOfRulesId, so this index serves lookups by assignee
                    // and cascade deletes from Principals.
                    b.HasIndex("AssigneeId");

                    b.ToTable("ConfiguredSetOfRulesAssignments");
                });

            // Tenant-level permissions with Actions stored as an int. The relationships below show
            // that AssigneeId refers to a Role, not to a Principal.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // One Actions value per tenant and role pair. The key is nonclustered, and the
                    // two named indexes give a lookup path from each side.
                    b.HasKey("TenantId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"), false);

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // Cache entries keyed by a string Id, each holding a binary Value and its expiry data.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
                {
                    // The Id key is capped at 900 characters.
                    b.Property<string>("Id")
                        .HasMaxLength(900)
                        .HasColumnType("nvarchar(900)");

                    // AbsoluteExpiration and SlidingExpirationInSeconds are nullable, so an entry
                    // may carry either one, both or neither. ExpiresAtTime is always required.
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

                    // The index on ExpiresAtTime lets a query for entries past a given time seek
                    // instead of scanning the whole table.
                    b.HasIndex("ExpiresAtTime");

                    b.ToTable("DistributedCache");
                });

            // One ingestion run for an app. Its outcome, details and KPI text are kept next to a
            // LastUpdated time.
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

                    // Computed column: IsSuccessful is 1 when FailureReason is NULL and 0
                    // otherwise. For example, FailureReason 'timeout' gives 0. Because the value
                    // is ValueGeneratedOnAddOrUpdate, EF never writes it and re-reads it after
                    // every insert and update.
                    b.Property<bool>("IsSuccessful")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("bit")
                        .HasComputedColumnSql("CAST(IIF([FailureReason] IS NULL, 1, 0) AS BIT) PERSISTED");

                    b.Property<string>("Kpis")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    // The index is ordered by AppId, then outcome, then time, so finding an app's
                    // latest successful or failed run is a seek followed by a short ordered read.
                    b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                    // INCLUDE copies FailureReason, DetailsJson and Kpis into the index leaf. A
                    // query that reads only those columns after the seek needs no lookup into the
                    // base table.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), "FailureReason", "DetailsJson", "Kpis");

                    b.ToTable("Ingestions");
                });

            // KPI values per ingestion, keyed by KPI name. The AppId column has no foreign key
            // declared in this model.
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

                    // sql_variant lets one column hold values of different SQL base types. The CLR
                    // side sees them as object, so readers must check the actual type of each
                    // value.
                    b.Property<object>("Value")
                        .HasColumnType("sql_variant")
                        .HasComment("value of the kpi");

                    // Each ingestion can store a given KPI name only once. The key is
                    // nonclustered.
                    b.HasKey("IngestionId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("IngestionId", "Key"), false);

                    b.ToTable("Kpis");
                });

            // A principal is the identity that permissions, edits, publications and user data
            // refer to. Type is stored as an int.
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

            // Main app table. Several of its columns are computed from the Json document, and two
            // nullable pointers mark the app's last failed and last successful ingestion.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // AppTypeVersion is required but has a database default. An insert that leaves
                    // it out gets that default instead of failing.
                    b.Property<string>("AppTypeVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)")
                        .HasDefaultValue("");

                    // Description is computed by JSON_VALUE from the Json column at
                    // $.summary.description and stored, since the second argument marks it as
                    // stored. If the path is absent, JSON_VALUE returns NULL in its default lax
                    // mode. For example, {"summary":{"description":"Sales"}} yields 'Sales'.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                    b.Property<bool>("DevMode")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasComment("If DevMode set to true the Application used as development environment");

                    b.Property<Guid?>("FailedIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Json")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Kpi1Name and Kpi2Name follow the same pattern from $.summary.kpi1name and
                    // $.summary.kpi2name. They change only when Json changes, and EF reads them
                    // back after each write.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                    // Matches the column that Up adds: a nullable datetime2 that the database
                    // fills with UTC now when an insert leaves it out.
                    b.Property<DateTime?>("LastAppStatusChange")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("(getutcdate())")
                        .HasColumnType("datetime2");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // ProjectLocation is required, with the same database default as
                    // AppTypeVersion, so older insert paths that omit it still succeed.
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

                    // Status is a tinyint, so its values range from 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid?>("SuccessfulIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    // Unique index filtered to non-NULL values. Each ingestion can be the failed
                    // pointer of at most one app, while any number of apps may have no pointer at
                    // all. Without the filter, SQL Server's unique index would allow only a single
                    // NULL row.
                    b.HasIndex("FailedIngestionId")
                        .IsUnique()
                        .HasFilter("[FailedIngestionId] IS NOT NULL");

                    // Same rule for the successful pointer: each ingestion can be the successful
                    // pointer of at most one app, and any number of apps may have NULL.
                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

                    // App names must be unique within a tenant. Two tenants may reuse the same
                    // name, but one tenant cannot.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // Edit history per app, where each row holds one edit as JSON text together with its
            // type, time and author.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Version is an IDENTITY column, so it counts across the whole table and not
                    // per app. For example, edits saved for app A, then app B, then app A get
                    // versions 1, 2 and 3, and app A sees gaps in its versions.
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
                        .HasDefaultValueSql("(getutcdate())")
                        .HasColumnType("datetime2");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("The type of edit that is done");

                    // UserId is nullable because deleting the principal sets it to NULL rather
                    // than deleting the edit.
                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "Version");

                    // The clustered (AppId, Version) key keeps each app's edits together in
                    // version order, so reading one app's history is a range scan.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"), true);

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

            // A publication row shares its (AppId, Version) key with the edit it publishes. That
            // makes it a one-to-one extension of ProcessAppEdit, stored in the
            // ProcessAppPublishHistory table.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Version is not generated here. It must equal an existing edit's Version,
                    // which the required foreign key to ProcessAppEdit enforces.
                    b.Property<int>("Version")
                        .HasColumnType("int");

                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValueSql("(getutcdate())")
                        .HasColumnType("datetime2");

                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"), true);

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppPublishHistory");
                });

            // Published versions of an app type per tenant, each with its model, default texts,
            // release notes and sample file list.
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

                    // PublishTime is part of the key and falls back to UTC now when an insert
                    // leaves it out. Two publishes for the same app type and tenant at the same
                    // datetime2 instant would collide on the key.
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

                    // SampleFileNames keeps the file list as one comma-separated string, so
                    // callers split and join it themselves.
                    b.Property<string>("SampleFileNames")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Comma-separated list of files that this app expects during ingestion");

                    // nvarchar(450) is 900 bytes, which keeps Version within SQL Server's index
                    // key size so that it can appear in the unique index below.
                    b.Property<string>("Version")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    // The clustered key (AppTypeKey, Tenant, PublishTime) stores one app type's
                    // versions for a tenant together, in publish order.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"), true);

                    // IX_ProcessAppActiveVersions supports finding the version flagged by
                    // VersionIsCurrent for an app type and tenant. It does not stop several rows
                    // from carrying the flag.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    // A version string can appear only once per app type and tenant. Publishing a
                    // version that already exists fails on this index.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Name/value metadata attached to one published version, keyed by that version's three
            // key columns plus PropertyName.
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

                    // PublishTime has no default here because it must copy the parent version's
                    // PublishTime exactly for the foreign key to match.
                    b.Property<DateTime>("PublishTime")
                        .HasColumnType("datetime2");

                    b.Property<string>("PropertyName")
                        .HasColumnType("nvarchar(450)")
                        .HasComment("The metadata property name");

                    b.Property<string>("PropertyValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("The metadata property value");

                    // Each property name can appear once per version. Setting it again means
                    // updating PropertyValue, not adding a row.
                    b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"), true);

                    // Index on the three foreign key columns, used to find and cascade-delete all
                    // metadata rows of one version.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "PublishTime" }, "IX_ProcessAppVersionPKs");

                    b.ToTable("ProcessAppVersionMetadata");
                });

            // Per-user restricted fields of an app. Unlike the configured variant, it refers to a
            // user principal directly and has no separate field table.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<Guid>("UserId")
                        .HasColumnType("uniqueidentifier");

                    // Each field can be restricted once per app and user.
                    b.HasKey("AppId", "FieldId", "UserId");

                    b.HasIndex("AppId");

                    b.HasIndex("UserId");

                    b.ToTable("RestrictedFields");
                });

            // Roles belong to a tenant through the required TenantId.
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

                    // IX_Roles_Id is a unique index on the same Id that forms the primary key.
                    b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                        .IsUnique();

                    b.ToTable("Roles");
                });

            // One rule set per app and user, stored in the Json column.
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

                    // The (AppId, UserId) key allows a user at most one SetOfRules row per app.
                    b.HasKey("AppId", "UserId");

                    b.HasIndex("UserId");

                    b.ToTable("SetOfRules");
                });

            // Tenant row with a required Name and a required SwWarehouse, each capped at 255
            // characters.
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

            // Tenant permissions per user, with Actions as an int and one row per tenant and user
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

                    b.ToTable("TenantPermissions");
                });

            // Per-principal key/value store. Each (PrincipalId, Key) pair holds a single value,
            // under a nonclustered key.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the Principal owning the value");

                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Key used to retrieve the value");

                    // The value is stored as NVARCHAR(MAX), so there is no length limit on it.
                    b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("NVARCHAR(MAX)")
                        .HasComment("Any valid JSON");

                    b.HasKey("PrincipalId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                    b.ToTable("UserData");
                });

            // Second pass: foreign keys. A null navigation name means neither side has a CLR
            // property for the link. Fixed constraint names keep the generated SQL names stable.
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

            // Cascade on both foreign keys: deleting an app or a principal removes that side's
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

                    // NoAction here: the app already cascades to this table both directly and
                    // through ConfiguredRestrictedFields. SQL Server rejects a table reachable by
                    // two cascade paths. As a result, deleting a configured field while
                    // assignments for it remain is refused by the database.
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
                    // cascades to the set, and from there to these rows.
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
                    // AssigneeId points at Roles, so tenant permissions here are granted to roles.
                    // Deleting a role removes its rows.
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
                    // Deleting an app deletes its ingestions, which in turn cascade to their KPI
                    // rows.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Ingestions")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    // Kpi rows cascade from their ingestion. WithMany() without a name means
                    // Ingestion has no collection property for them.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "Ingestion")
                        .WithMany()
                        .HasForeignKey("IngestionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Ingestion");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    // The app-to-ingestion pointers use NoAction because ingestions already
                    // cascade from apps, and a cascade back would form a cycle. Deleting an
                    // ingestion still named as an app's failed pointer is refused until that
                    // pointer is changed or cleared.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "FailedIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessApp", "FailedIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    // The same NoAction rule applies to the successful pointer. The unique
                    // filtered index above makes each side one-to-one.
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

                    // SetNull keeps the edit history when its author principal is deleted, leaving
                    // UserId NULL.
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

                    // The required one-to-one link to the edit uses NoAction, since the app
                    // already cascades to publications both directly and through edits. Deleting
                    // an edit that has a publication is refused by the database.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                        .WithOne("Publication")
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Edit");

                    b.Navigation("User");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
                {
                    // Deleting a published version cascades to its metadata rows through the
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
                    // A role must belong to an existing tenant. The constraint name is fixed
                    // explicitly.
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

            // Third pass: registers the collection navigations on the principal side, matching the
            // inverse names given in the WithMany and WithOne calls above.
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

            // ProcessApp exposes a collection for each of its dependents shown above that names an
            // inverse: permissions, edits, publications, ingestions, rule sets and restricted
            // fields.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    // A single navigation from an edit to its optional publication, matching
                    // WithOne("Publication") above.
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
