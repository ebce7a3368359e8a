/*
 * Adds a nullable Tables text column to the Connections table, and records the full metadata
 * schema that results from that change. Up adds the column and Down drops it again.
 * BuildTargetModel rebuilds the complete model as it stands after Up, so EF Core can use it as the
 * known schema state for this point in the migration chain. That model is declared in three
 * passes: first each entity's columns, keys, indexes and table name; then the foreign keys with
 * their delete rules; then the collection navigations on the principal side of those
 * relationships.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace UiPath.ProcessMining.Core.Migrations
{
    using System;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using UiPath.ProcessMining.Core.Entities;

    /// <inheritdoc />
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20241017175435_AddConnectionTablesField")]
    public class AddConnectionTablesField : Migration
    {

        /// <summary>
        /// Up runs when the database moves forward past this migration. It makes a single schema
        /// change and touches no other table, so everything BuildTargetModel declares below is
        /// description only and is not applied by Up.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Migration Arg required, can't be null.")]
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The arguments are, in order, the column name, the table name and the store type, and
            // they match the Tables property declared on Connection further down. Because the
            // column is nullable, rows already in Connections simply receive NULL and no default
            // value is needed. The nvarchar(max) type puts no length cap on the stored text.
            migrationBuilder.AddColumn<string>("Tables", "Connections", "nvarchar(max)", nullable: true);
        }

        /// <summary>
        /// Down reverses Up when the database is rolled back to the migration that comes before
        /// this one.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Migration Arg required, can't be null.")]
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every value stored in Tables. Rolling forward again
            // recreates the column with NULL in each existing row, so that data cannot be
            // recovered through Down followed by Up.
            migrationBuilder.DropColumn("Tables", "Connections");
        }

        /// <summary>
        /// Builds the whole schema as it stands once Up has run. EF Core uses this model, not the
        /// live database, as the schema state for this migration, so editing it changes what the
        /// migrations infrastructure believes exists at this point. Nothing in this method runs
        /// SQL.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Migration Arg required, can't be null.")]
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // ProductVersion records the EF Core version the model was built with.
            // MaxIdentifierLength 128 is the SQL Server limit on the length of names for tables,
            // columns, keys and constraints.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the default way to generate integer key values across the
            // model. With it, an int key that is marked as generated on add is filled in by the
            // database rather than by the application.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // The Data Protection key table is declared by the full type name of its class, which
            // belongs to the ASP.NET Core Data Protection library that stores key ring entries
            // through EF Core.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property is named Id, but the column is named IntId, so any raw SQL
                    // written against this table has to use IntId.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // Explicit IDENTITY for this key: inserts leave the column out, and SQL Server
                    // assigns the next number. For example, three new keys added to an empty table
                    // receive the values 1, 2 and 3.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // Neither FriendlyName nor Xml is marked IsRequired, so both columns accept
                    // NULL.
                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    // The null second argument names no schema, so the table is created in the
                    // database's default schema. Most tables below repeat this pattern.
                    b.ToTable("DataProtectionKeys", (string)null);
                });

            // A join table with no class of its own, identified only by a string name. It links
            // principals to roles and holds nothing beyond the two ids; the foreign keys for both
            // ids are declared in the second pass below.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // The composite key (PrincipalId, RoleId) allows a given principal to hold a
                    // given role only once. A second insert of the same pair fails.
                    b.HasKey("PrincipalId", "RoleId");

                    // IsClustered(false) creates the primary key as a nonclustered index, so the
                    // key does not decide the physical order of the rows.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // RoleId is the second key column, so a lookup by role alone cannot seek on
                    // the key. This index serves queries such as finding all principals in role R.
                    b.HasIndex("RoleId");

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same shape as RoleMembership but for tenants: a principal appears at most once per
            // tenant. The key is nonclustered, and TenantId gets its own index because it is the
            // second key column.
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

            // Audit rows record an action, its category, the affected entity, the tenant and the
            // acting user. Both text details columns are required.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // When an insert leaves Timestamp at its CLR default value, EF Core omits it
                    // and the database fills in the server's current UTC time. Callers that do not
                    // set the value therefore get server time, not local time.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // The key is a Guid marked as generated on add with no SQL default, so EF Core
                    // creates the value on the client before the insert, not in the database.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // Action and Category are each capped at 255 characters and are required, so
                    // SQL Server rejects a longer or null value when the row is saved.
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

                    // Details and DetailsJSON are both required, so every insert must supply the
                    // plain text form and the JSON form. An empty JSON body still has to be sent
                    // as some value.
                    b.Property<string>("DetailsJSON")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Extra details/ information about the action in JSON");

                    b.Property<Guid>("Entity")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Object/ who was affected. E.g. app guid.");

                    // EntityType is a plain int with no comment and no check constraint, so the
                    // column accepts any int value.
                    b.Property<int>("EntityType")
                        .HasColumnType("int");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.Property<Guid>("User")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Subject/ who performed the action.");

                    // Timestamp leads the key, so rows are stored in time order and Id only
                    // separates entries with the same timestamp. For example, two actions logged
                    // at the same instant differ only by their Id.
                    b.HasKey("Timestamp", "Id");

                    // The clustered key places new rows near the end of the table in time order,
                    // and a query over a time window reads a contiguous range of the key.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"), true);

                    b.ToTable("Audit", (string)null);
                });

            // BackgroundJob records one scan timestamp for a job identifier. The table name is
            // given without the null schema argument used by most other entities.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // The UTC default applies only on insert. A later scan has to write the new
                    // ScanTimestamp itself, because no default or trigger changes it on update
                    // here.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Timestamp of last scan");

                    b.ToTable("BackgroundJobs");
                });

            // Stores an Actions integer for each pair of process app and assignee. The assignee is
            // a Principal, and the relationships are set in the second pass below.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    // One row per assignee per app. Because the key is clustered and AppId leads
                    // it, all the permission rows of one app are stored together.
                    b.HasKey("AppId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"), true);

                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AppId");

                    // AssigneeId is the second key column, so this named index lets the
                    // permissions held by one assignee be found without scanning the table.
                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions", (string)null);
                });

            // Marks a field of an app as restricted. The key (AppId, FieldId) allows a field id to
            // be restricted only once per app, while the same FieldId may appear again under a
            // different app.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // FieldId is part of the key and is capped at 255 characters, so longer field
                    // ids cannot be stored.
                    b.Property<string>("FieldId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.HasKey("AppId", "FieldId");

                    b.HasIndex("AppId");

                    b.ToTable("ConfiguredRestrictedFields", (string)null);
                });

            // Grants a restricted field to an assignee. For example, (A, "amount", P) can exist
            // only once, and granting the same field to another principal Q adds a separate row
            // (A, "amount", Q).
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    // The first two key columns, AppId and FieldId, must also match a row in
                    // ConfiguredRestrictedFields through the composite foreign key declared below.
                    b.HasKey("AppId", "FieldId", "AssigneeId");

                    b.HasIndex("AppId");

                    b.HasIndex("AssigneeId");

                    b.ToTable("ConfiguredRestrictedFieldAssignments", (string)null);
                });

            // A named rule set belonging to an app. It has its own Guid key, so assignments can
            // point at it by SetOfRulesId alone.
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

                    // The Model property is stored in a column named Json, so raw SQL has to use
                    // Json, not Model.
                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnName("Json")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.HasKey("Id");

                    // Names are unique within an app only. App A can hold one rule set named
                    // "Finance", and app B may hold another rule set with that same name.
                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    b.ToTable("ConfiguredSetOfRules", (string)null);
                });

            // Assigns a rule set to a principal. The key (SetOfRulesId, AssigneeId) prevents the
            // same assignment from being stored twice, and the AssigneeId index serves lookups by
            // principal.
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

            // Tenant-level counterpart of ConfiguredProcessAppPermission, with the same clustered
            // key layout. Its assignee is a Role, not a Principal, as the relationship below
            // shows.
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

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex("TenantId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions", (string)null);
                });

            // Holds transaction names of up to 256 characters, each tied to a stage and a tenant.
            // Both ids are indexed, and the TenantId index has an explicit database name.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTransaction", b =>
                {
                    b.Property<Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("TransactionName")
                        .IsRequired()
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.HasIndex("StageId");

                    b.HasIndex("TenantId")
                        .HasDatabaseName("IX_ConfiguredTransactions_Tenant");

                    b.ToTable("ConfiguredTransactions", (string)null);
                });

            // External connections owned by a tenant. This entity carries the Tables property
            // added by this migration.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    // A connection may carry an extraction service id, an integration service id,
                    // both or neither, since both columns are nullable.
                    b.Property<string>("ExtractionServiceConnectionId")
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.Property<Guid?>("IntegrationServiceConnectionId")
                        .HasColumnType("uniqueidentifier");

                    // LastUpdated is marked as store-generated on both insert and update, so EF
                    // Core reads the value back after each save instead of writing it. The only
                    // database rule shown here is the UTC default applied on insert.
                    b.Property<DateTime>("LastUpdated")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // Status and Type are plain ints with no comment or check constraint, so the
                    // column accepts any int value.
                    b.Property<int>("Status")
                        .HasColumnType("int");

                    // This is the column created by Up. It must keep the same name, type and
                    // nullability as the Up call so that the model and the database agree.
                    b.Property<string>("Tables")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    // The filter excludes NULL values from the unique rule. Any number of
                    // connections may have no extraction service id, but two connections with the
                    // same id "x" are rejected. The index below applies the same rule to the
                    // integration service id.
                    b.HasIndex("ExtractionServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[ExtractionServiceConnectionId] IS NOT NULL");

                    b.HasIndex("IntegrationServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[IntegrationServiceConnectionId] IS NOT NULL");

                    // Indexes the owning tenant, which is also the column used by the cascading
                    // foreign key to Tenants below.
                    b.HasIndex("Tenant");

                    b.ToTable("Connections", (string)null);
                });

            // One row per data migration, keyed by a string id of up to 255 characters, with
            // creation and modification times defaulting to server UTC on insert.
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

                    // Status is a required string with a database default. When the application
                    // leaves it null, EF Core omits the column and the row is stored as "Pending".
                    // A non-null value is written as given.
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

            // Cache entries keyed by a string id of up to 900 characters. Value holds the cached
            // bytes and must not be null.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(900)
                        .HasColumnType("nvarchar(900)");

                    // AbsoluteExpiration and SlidingExpirationInSeconds are both optional, but
                    // ExpiresAtTime is required, so every row carries an expiry time even when
                    // neither optional setting is present.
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

                    // Indexing ExpiresAtTime lets rows be selected by their expiry time with a
                    // range seek instead of a full table scan.
                    b.HasIndex("ExpiresAtTime");

                    b.ToTable("DistributedCache", (string)null);
                });

            // One extraction run for a stage, reading from a required source connection and
            // optionally writing to a destination connection.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("DestinationConnectionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ExtractionServiceJobId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // The job id and job name of the extraction service are both optional and
                    // capped at 255 characters, while FailureReason has no length cap.
                    b.Property<string>("ExtractionServiceJobName")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("FailureReason")
                        .HasColumnType("nvarchar(max)");

                    // Same pattern as Connection.LastUpdated: store-generated on insert and
                    // update, with a UTC default on insert.
                    b.Property<DateTime>("LastUpdated")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    // RetryCount has a database default of 0. An int left at 0 is omitted by EF
                    // Core and then filled with 0 by the default, so leaving it unset and setting
                    // it to 0 explicitly both store 0.
                    b.Property<int>("RetryCount")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(0);

                    b.Property<Guid>("SourceConnectionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    // Status follows the same default rule as RetryCount, so a new extraction
                    // starts with status 0 unless a different value is set.
                    b.Property<int>("Status")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(0);

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    // Each of the four foreign key columns gets its own index, so lookups by
                    // connection, stage or tenant do not scan the table.
                    b.HasIndex("DestinationConnectionId");

                    b.HasIndex("SourceConnectionId");

                    b.HasIndex("StageId");

                    b.HasIndex("Tenant");

                    b.ToTable("Extractions", (string)null);
                });

            // One ingestion run for a stage, holding its JSON details, KPIs, licence consumption
            // state and the timestamps of the inputs it used.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    // DatabaseSchemaName and JobId are capped at 128 characters, and FailureReason
                    // at 1023. SQL Server rejects a longer value when it is saved.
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

                    // Unlike Extraction and Connection, LastUpdated here has no default and is not
                    // store-generated, so the application has to set it; whatever value it holds
                    // is stored as is.
                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    // Both licence consumption columns default to 0 when an insert leaves them at
                    // 0, following the same rule as Extraction.RetryCount.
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

                    // The property is UsedUserDatamodelJson, but the column is named
                    // UsedDatamodelJson, so raw SQL has to use the shorter name.
                    b.Property<string>("UsedUserDatamodelJson")
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("UsedDatamodelJson");

                    // A persisted computed column that SQL Server recalculates whenever
                    // DetailsJson is written; EF Core never writes it and reads it back after
                    // saving. JSON_QUERY returns only an object or an array. For example,
                    // {"MaterializationDetails":{"IngestionVersion":{"a":1}}} yields {"a":1},
                    // while a scalar value or a missing path yields NULL.
                    b.Property<string>("VersionSetJson")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", stored: true);

                    b.HasKey("Id");

                    // Indexes StageId, the foreign key through which ingestions belong to a stage
                    // and are deleted with it.
                    b.HasIndex("StageId");

                    b.ToTable("Ingestions", (string)null);
                });

            // A user or group identity. Many tables below refer to it as assignee or user, and the
            // relationships decide whether deleting a principal removes or nulls those rows.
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

            // The central app entity. Several of its columns are computed from the Json column,
            // and most per-app tables cascade from it.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    // ActiveBuildId and DatasinkId are nullable, and no foreign key is declared
                    // for them anywhere in this model.
                    b.Property<Guid?>("ActiveBuildId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppSettings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // AppTypeVersion is required but has a database default, so an insert that
                    // leaves it null still stores a value rather than failing.
                    b.Property<string>("AppTypeVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)")
                        .HasDefaultValue("");

                    b.Property<int>("DataSourceType")
                        .HasMaxLength(64)
                        .HasColumnType("int");

                    b.Property<long?>("DatasinkId")
                        .HasColumnType("bigint");

                    b.Property<bool>("DbtChangedSinceLastPublish")
                        .HasColumnType("bit");

                    // Persisted computed column that SQL Server recalculates when Json changes.
                    // JSON_VALUE returns only scalar values: {"summary":{"description":"Sales"}}
                    // gives "Sales", while a missing path or an object at that path gives NULL.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", stored: true);

                    b.Property<bool?>("DevEnvForceFullRebuild")
                        .HasColumnType("bit");

                    b.Property<bool?>("DevEnvIsInitialized")
                        .HasColumnType("bit")
                        .HasComment("If DevEnvIsInitialized set to true the Application development environment is initialized");

                    // DevMode defaults to false on insert. As with int defaults, leaving it unset
                    // and setting it to false explicitly store the same value.
                    b.Property<bool>("DevMode")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasComment("If DevMode set to true the Application used as development environment");

                    b.Property<bool>("EltTransformPending")
                        .HasColumnType("bit");

                    // Json is required because Description, Kpi1Name, Kpi2Name and SchemaVersion
                    // are all computed from it, and the JSON shape decides their values.
                    b.Property<string>("Json")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Kpi1Name and Kpi2Name read $.summary.kpi1name and $.summary.kpi2name from
                    // Json, with the same scalar-only rule as Description.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", stored: true);

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", stored: true);

                    // LastAppStatusChange is set to server UTC only on insert. A later status
                    // change has to write this column itself.
                    b.Property<DateTime>("LastAppStatusChange")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<int>("LastBuildStatus")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(0)
                        .HasComment("Last build status of the app");

                    // LastBuildStatusChange stays NULL until the application sets it. The column
                    // comment gives NULL the meaning of an app that has never been built.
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

                    // CAST turns the JSON text into an int. {"schemaVersion":3} stores 3, and a
                    // missing key stores NULL. A non-numeric value makes the CAST fail, so the
                    // whole write of the row fails.
                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", stored: true);

                    // Status is stored as tinyint, so its range is 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    b.HasIndex("Tenant")
                        .HasDatabaseName("IX_ProcessApps_Tenant");

                    // App names are unique per tenant only. Tenant T1 may hold one app named
                    // "Sales", and tenant T2 may hold another app with that same name.
                    b.HasIndex("Tenant", "Name")
                        .IsUnique()
                        .HasDatabaseName("UQ_UniqueAppName");

                    b.ToTable("ProcessApps", (string)null);
                });

            // One row per edit of an app, numbered by EditVersion. The clustered key (AppId,
            // EditVersion) stores the edits of one app together in version order.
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

                    // Same computed pattern as ProcessApp.SchemaVersion, but read from the Data
                    // column of the edit.
                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Data,'$.schemaVersion') as int)", stored: true);

                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("The type of edit that is done");

                    // UserId is nullable because the relationship below sets it to NULL when the
                    // principal is deleted, so the edit itself remains.
                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "EditVersion");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"), true);

                    b.HasIndex("UserId");

                    b.ToTable("ProcessAppEdits", (string)null);
                });

            // Per-user permissions on an app, keyed by (AppId, UserId). Both columns also have
            // named indexes.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("AppId", "UserId");

                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ProcessAppPermissions_AppId");

                    b.HasIndex("UserId")
                        .HasDatabaseName("IX_ProcessAppPermissions_UserId");

                    b.ToTable("ProcessAppPermissions", (string)null);
                });

            // A record that an app was published. Its rows go into the table
            // ProcessAppPublishHistory.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    // The key has a NEWID() database default. An unset Guid is omitted by EF Core,
                    // and SQL Server then assigns the value instead of the client.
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

                    // Version together with AppId must match the key of an existing
                    // ProcessAppEdit, through the composite foreign key declared below.
                    // PublishVersion is a separate int with no constraint here.
                    b.Property<int>("Version")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("UserId");

                    // The index on (AppId, Version) matches the columns of that composite foreign
                    // key to ProcessAppEdits.
                    b.HasIndex("AppId", "Version");

                    b.ToTable("ProcessAppPublishHistory", (string)null);
                });

            // Published versions of an app type for a tenant. The primary key is (AppTypeKey,
            // Tenant, PublishTime), not the Id column.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Property<string>("AppTypeKey")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Process app unique code (AppType)");

                    // Tenant is part of the key and has a fixed database default, so rows inserted
                    // without a tenant for the same AppTypeKey and PublishTime all share that one
                    // key value.
                    b.Property<Guid>("Tenant")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasDefaultValueSql("'00000000-0000-0000-0000-000000000000'");

                    // PublishTime defaults to server UTC on insert. Because it completes the key,
                    // two versions of the same app type and tenant must differ in PublishTime.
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

                    // Id is generated on add but is not part of any key or index in this model.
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

                    // SampleFileNames is required, so an app version with no sample files still
                    // has to store some string value.
                    b.Property<string>("SampleFileNames")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Comma-separated list of files that this app expects during ingestion");

                    // Version is capped at 450 characters, which keeps the unique index below
                    // within 900 bytes for this column, since nvarchar uses two bytes per
                    // character.
                    b.Property<string>("Version")
                        .IsRequired()
                        .HasColumnType("nvarchar(450)");

                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    // The clustered key stores the versions of one app type and tenant together,
                    // ordered by PublishTime.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"), true);

                    // VersionIsCurrent is indexed together with AppTypeKey and Tenant, so the
                    // current version of an app type can be found with a seek.
                    b.HasIndex("AppTypeKey", "Tenant", "VersionIsCurrent")
                        .HasDatabaseName("IX_ProcessAppActiveVersions");

                    // A version string may appear only once per app type and tenant. Publishing
                    // "1.2" twice for the same pair is rejected, even when PublishTime differs.
                    b.HasIndex("AppTypeKey", "Tenant", "Version")
                        .IsUnique()
                        .HasDatabaseName("UQ_ProcessAppVersion");

                    b.ToTable("ProcessAppVersions", (string)null);
                });

            // Name and value pairs attached to one ProcessAppVersion. The key extends that
            // version's key with PropertyName, so each property name appears at most once per
            // version.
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

                    // This index covers the first three key columns, which form the composite
                    // foreign key back to ProcessAppVersions.
                    b.HasIndex("AppTypeKey", "Tenant", "PublishTime")
                        .HasDatabaseName("IX_ProcessAppVersionPKs");

                    b.ToTable("ProcessAppVersionMetadata", (string)null);
                });

            // Per-user restriction of an app field, keyed by (AppId, FieldId, UserId), with
            // indexes for lookups by app and by user.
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

            // A named role within a tenant. TenantId is required and indexed, and it is the
            // foreign key to Tenants declared below.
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

                    b.HasIndex("Id")
                        .IsUnique()
                        .HasDatabaseName("IX_Roles_Id");

                    b.ToTable("Roles", (string)null);
                });

            // One rule model per user per app, keyed by (AppId, UserId). As in
            // ConfiguredSetOfRules, the Model property is stored in a column named Json.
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

            // A stage of an app. Its pointers to the latest extraction, the latest ingestion and
            // the last successful ingestion are all nullable.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // The default draws 40 random bytes, hashes them with SHA2_512 into 64 bytes,
                    // and CONVERT style 2 writes those bytes as 128 hex characters without a
                    // prefix. nvarchar(64) keeps only the first 64 of those characters.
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

                    // ProjectLocation is required but has a database default, so an insert that
                    // leaves it null still succeeds.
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

                    // TransactionsETag is a required bigint with no default, so a new stage stores
                    // whatever value the application holds for it.
                    b.Property<long>("TransactionsETag")
                        .HasColumnType("bigint");

                    b.HasKey("Id");

                    // Filtered unique index: any number of stages may have no last extraction, but
                    // no two stages can point to the same extraction. The LastIngestionId and
                    // SuccessfulIngestionId indexes apply the same rule.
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

                    // An app can have only one stage of each type. A second stage with the same
                    // AppId and StageType is rejected.
                    b.HasIndex("AppId", "StageType")
                        .IsUnique();

                    b.ToTable("Stages", (string)null);
                });

            // A tenant with its status, licence consumption state and the warehouse name it uses.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.Property<string>("CallBackUrl")
                        .HasMaxLength(2000)
                        .HasColumnType("nvarchar(2000)")
                        .HasComment("Tenant CallBackUrl");

                    // LastTenantStatusChanged gets server UTC only on insert. Status changes made
                    // later have to write this column themselves.
                    b.Property<DateTime>("LastTenantStatusChanged")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Last time the status of the tenant changed");

                    // The licence consumption columns have no defaults, so the application
                    // supplies all three on insert.
                    b.Property<int>("LicenseConsumptionFailureReason")
                        .HasColumnType("int");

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

            // Per-user tenant permissions keyed by (TenantId, UserId), with named indexes on both
            // columns.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("TenantId", "UserId");

                    b.HasIndex("TenantId")
                        .HasDatabaseName("IX_TenantPermissions_TenantId");

                    b.HasIndex("UserId")
                        .HasDatabaseName("IX_TenantPermissions_UserId");

                    b.ToTable("TenantPermissions", (string)null);
                });

            // Records the last build time for one file path within an app. The clustered key
            // (AppId, FullPath) keeps an app's entries together.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TransformationFileRunInfoEntry", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // FullPath is capped at 450 characters so the key stays within 900 bytes for
                    // this column. A longer path cannot be stored.
                    b.Property<string>("FullPath")
                        .HasColumnType("nvarchar(450)");

                    b.Property<DateTime>("LastBuildTimestamp")
                        .HasColumnType("datetime2");

                    b.HasKey("AppId", "FullPath");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "FullPath"), true);

                    b.ToTable("TransformationFileRunInfo", (string)null);
                });

            // Stores one JSON value per principal and key. The key column refers to a ProcessApp,
            // as the relationship below shows.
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

                    // The primary key is nonclustered, and Key has its own index because it is the
                    // second key column and is the foreign key to ProcessApps.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "Key"), false);

                    b.HasIndex("Key");

                    b.ToTable("UserData", (string)null);
                });

            // Second pass: foreign keys, declared once every entity above exists in the model. The
            // two membership tables get explicit constraint names for their links to Principals
            // and Roles.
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

            // Links TenantMembership to Principals and Tenants, using explicit constraint names
            // for both foreign keys.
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

            // Deleting an app or a principal deletes that party's configured app permission rows
            // in the database.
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

            // The WithMany name gives ProcessApp its ConfiguredRestrictedFields collection, and
            // deleting the app deletes those fields.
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

                    // Composite foreign key (AppId, FieldId) with NoAction. Deleting a restricted
                    // field while an assignment still refers to it fails. Deleting the whole app
                    // still removes both, since each table cascades from ProcessApp.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                        .WithMany("Assignments")
                        .HasForeignKey("AppId", "FieldId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Assignee");

                    b.Navigation("RestrictedField");
                });

            // Deleting an app deletes its rule sets, and through the next relationship each rule
            // set's assignments are deleted too.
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

                    // Rule set assignments cascade from their rule set and also from the assigned
                    // principal, so either deletion removes the assignment.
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
                    // Here the assignee is a Role, unlike ConfiguredProcessAppPermission whose
                    // assignee is a Principal. Deleting the role removes its tenant permissions.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTransaction", b =>
                {
                    // Deleting a stage removes its configured transactions.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", null)
                        .WithMany()
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // NoAction on the tenant link means a tenant that still has configured
                    // transactions cannot be deleted until they are removed.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("TenantId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    // Deleting a tenant cascades to its connections, but that delete fails if an
                    // extraction or a stage still points at one of them, because those links use
                    // NoAction.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("Tenant")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
                {
                    // The destination connection is optional, and NoAction makes deleting a
                    // connection fail while an extraction still uses it as destination. The source
                    // link below is the same but required.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "DestinationConnection")
                        .WithMany()
                        .HasForeignKey("DestinationConnectionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Connection", "SourceConnection")
                        .WithMany()
                        .HasForeignKey("SourceConnectionId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // Extractions cascade from their stage, while the tenant link uses NoAction,
                    // so a tenant with extractions cannot be deleted until they are removed.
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
                    // Ingestions belong to a stage and are deleted with it. The stage also points
                    // back at single ingestions, as set in the Stage block below.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                        .WithMany("Ingestions")
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Stage");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Edits")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // SetNull keeps the edit when its principal is deleted and clears UserId,
                    // which is why that column is nullable.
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

                    // Publications keep their row when the publishing principal is deleted, with
                    // UserId set to NULL, just as edits do.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany("Publications")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.SetNull);

                    // Composite foreign key to ProcessAppEdit's key. A publication with AppId A
                    // and Version 5 needs the edit (A, 5) to exist, and NoAction stops that edit
                    // from being deleted while the publication refers to it.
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
                    // Metadata rows cascade from their version through the three-column key, under
                    // an explicit constraint name.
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
                    // Roles belong to a tenant through TenantId, and the WithMany name gives
                    // Tenant its Roles collection.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
                {
                    // A user's rule model is removed when either its app or its principal is
                    // deleted.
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
                    // Stages cascade from their app, so deleting an app removes its stages and,
                    // through them, their ingestions, extractions and configured transactions.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Stages")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // One-to-one links with the foreign key on Stage. An ingestion needs its stage
                    // to exist first, so the order that satisfies both sides is: insert the stage
                    // with these pointers null, insert the ingestion or extraction, then update
                    // the stage. NoAction blocks deleting a row a stage still points to.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Extraction", "LastExtraction")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastExtractionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    // Source and target connections have no navigation property on Stage, and
                    // NoAction stops a connection from being deleted while a stage uses it.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
                {
                    // UserDataEntry.Key is the app id, and deleting the app deletes every user
                    // data value stored under it.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("UserDataEntries")
                        .HasForeignKey("Key")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");
                });

            // Third pass: collection navigations on the principal side, naming the properties that
            // the WithMany calls above filled in.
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
                });

            // These are the ten collections that ProcessApp exposes, each matching a WithMany name
            // used in the relationship pass above.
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
#pragma warning restore CA1814 // Prefer jagged arrays over multidimensional
