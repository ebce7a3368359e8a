/*
 * Adds soft-delete and creation-time tracking to the Extractions table. Up removes the server
 * default from LastUpdated and adds a CreationTime column and an indexed IsDeleted column. It then
 * runs two SQL updates: the first marks as live only the extractions that some Stage points to
 * through LastExtractionId, and the second copies LastUpdated into CreationTime. Down undoes these
 * steps in reverse order, dropping the index before its column and restoring the LastUpdated
 * default, and the data held in the two new columns is lost. BuildTargetModel describes the whole
 * metadata model as it stands once Up has run, and EF Core compares it with the entity classes
 * when the next migration is created.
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
    /// EF Core sorts migrations by the identifier in the Migration attribute and records it in its
    /// migrations history table once applied. Changing the identifier would make a database that
    /// already ran this migration see it as new. The DbContext attribute binds the migration to
    /// MetadataDbContext.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20250325162208_MultiExtraction")]
    public class MultiExtraction : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Keeps LastUpdated as a non-null datetime2 but drops its getutcdate() default;
            // oldDefaultValueSql names the default being removed. From here on, an insert that
            // omits LastUpdated no longer gets the server time. Existing values are not touched,
            // so the copy into CreationTime at the end of Up still reads each row's original
            // timestamp.
            migrationBuilder.AlterColumn<DateTime>(
                name: "LastUpdated",
                table: "Extractions",
                type: "datetime2",
                nullable: false,
                oldClrType: typeof(DateTime),
                oldType: "datetime2",
                oldDefaultValueSql: "(getutcdate())");

            // The column is NOT NULL and the table may already hold rows, so the getutcdate()
            // default fills every existing row with the moment the migration runs. The second SQL
            // statement below replaces that placeholder. Rows inserted later still get the
            // server's UTC time whenever no value is supplied.
            migrationBuilder.AddColumn<DateTime>(
                name: "CreationTime",
                table: "Extractions",
                type: "datetime2",
                nullable: false,
                defaultValueSql: "(getutcdate())");

            // Adding the column with default true marks every existing extraction as deleted at
            // first. The first SQL statement below then clears the flag only for rows still
            // referenced by a stage. At the database level, rows inserted later without a value
            // for this column are also stored as deleted.
            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "Extractions",
                type: "bit",
                nullable: false,
                defaultValue: true);
            
            // A non-unique index, so queries that separate live extractions from deleted ones can
            // seek on the flag instead of scanning. Down must drop this index before the column,
            // because SQL Server refuses to drop a column that an index still uses.
            migrationBuilder.CreateIndex(
                name: "IX_Extractions_IsDeleted",
                table: "Extractions",
                column: "IsDeleted");
            
            // Clears IsDeleted for each extraction that some stage names as its LastExtractionId,
            // using T-SQL's UPDATE ... FROM join form. Stages has a filtered unique index on
            // LastExtractionId, so an extraction can match at most one stage and each row is
            // updated once. Example: for extractions A, B and C, with two stages pointing at A and
            // C, A and C end with IsDeleted = 0 and B keeps 1. With suppressTransaction false, the
            // statement runs inside the migration's transaction together with the schema changes
            // above.
            migrationBuilder.Sql(
                sql:@"
                update Extractions
                set IsDeleted = 0
                from Extractions
                inner join Stages s on s.LastExtractionId = Extractions.Id"
                , suppressTransaction: false);
            
            // Overwrites the migration-time default in CreationTime with each row's own
            // LastUpdated, so existing extractions get their last known change time as their
            // creation time. This must run after the AddColumn above. It depends on LastUpdated
            // still holding its pre-migration values, which the AlterColumn at the start of Up
            // leaves unchanged.
            migrationBuilder.Sql(
                sql:@"
                update Extractions
                set CreationTime = LastUpdated"
                , suppressTransaction: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up. The index goes first because SQL Server will not drop IsDeleted while
            // IX_Extractions_IsDeleted still refers to it. The values in IsDeleted and
            // CreationTime are discarded, so running Down and then Up again rebuilds them from
            // Stages and LastUpdated instead of restoring them.
            migrationBuilder.DropIndex(
                name: "IX_Extractions_IsDeleted",
                table: "Extractions");
            
            // EF Core's SQL Server migration SQL removes the column's default constraint before
            // dropping CreationTime, so the getutcdate() default added in Up does not block the
            // drop.
            migrationBuilder.DropColumn(
                name: "CreationTime",
                table: "Extractions");
            
            // After this drop, nothing left in the Extractions table distinguishes live
            // extractions from deleted ones.
            migrationBuilder.DropColumn(
                name: "IsDeleted",
                table: "Extractions");

            // Puts the getutcdate() default back on LastUpdated, so inserts that omit the column
            // get the server's UTC time again under the earlier schema. Values already stored are
            // kept as they are.
            migrationBuilder.AlterColumn<DateTime>(
                name: "LastUpdated",
                table: "Extractions",
                type: "datetime2",
                nullable: false,
                defaultValueSql: "(getutcdate())",
                oldClrType: typeof(DateTime),
                oldType: "datetime2");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // MaxIdentifierLength 128 is SQL Server's limit on object names. EF Core shortens the
            // names it derives for keys, indexes and constraints to fit this length.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.14")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the model-wide default value-generation strategy for
            // integer keys. DataProtectionKey's int Id below takes its values from this strategy.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Key storage for ASP.NET Core Data Protection's Entity Framework Core store. Each row
            // holds one key's XML, with an optional friendly name.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The CLR property Id is stored in a column named IntId, so raw SQL against
                    // DataProtectionKeys has to use IntId.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId");

                    // Sets IDENTITY on this property explicitly. The database assigns Id on insert
                    // and EF Core reads the value back after saving.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // Links principals to roles. The composite key makes each principal–role pair unique,
            // so adding the same principal to the same role twice fails.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    b.HasKey("PrincipalId", "RoleId");

                    // Lookups by principal can use the leading column of the key, so only RoleId
                    // needs an index of its own.
                    b.HasIndex("RoleId");

                    // The second argument, false, makes the composite primary key nonclustered.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    b.ToTable("RoleMemberships", (string)null);
                });

            // Same layout as RoleMembership, but linking principals to tenants. The composite key
            // rejects duplicate principal–tenant pairs, and the TenantId index serves lookups by
            // tenant.
            modelBuilder.Entity("TenantMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Tenant GUID");

                    b.HasKey("PrincipalId", "TenantId");

                    b.HasIndex("TenantId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "TenantId"), false);

                    b.ToTable("TenantMemberships", (string)null);
                });

            // The key spans AppId and ObjectTableName, but the unique index on AppId alone allows
            // only one row per app, so a second object table for the same app is rejected.
            // ConfiguredSetOfRules uses this pair as its foreign key in the relationship section
            // below.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.AppProtectedObject", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // Part of the key and capped at 256 characters. Because it is marked
                    // ValueGeneratedOnAdd with a store default, EF Core leaves the value to the
                    // database when the property is null.
                    b.Property<string>("ObjectTableName")
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)")
                        .HasDefaultValue("");

                    b.HasKey("AppId", "ObjectTableName");

                    b.HasIndex("AppId")
                        .IsUnique();

                    // The composite key is explicitly the clustered index, so rows are stored in
                    // AppId, ObjectTableName order.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "ObjectTableName"));

                    b.ToTable("AppProtectedObjects");
                });

            // Audit entries are keyed and clustered by Timestamp, then Id. Rows are stored in time
            // order, so range queries over a time window read neighbouring pages. Id separates
            // entries written with the same timestamp.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // When the property is left at its default, the database fills Timestamp with
                    // getutcdate(), so it records server time in UTC.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // Id is marked ValueGeneratedOnAdd but has no store default. For a Guid key
                    // property like this, EF Core creates the value on the client before the
                    // insert.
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

                    // Details and DetailsJSON are both required, so an audit row cannot be saved
                    // with either of them null.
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

                    b.HasKey("Timestamp", "Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    b.ToTable("Audit", (string)null);
                });

            // Holds one scan timestamp per background job identifier. The identifier is required
            // and limited to 255 characters. ScanTimestamp falls back to the server's UTC time
            // when EF Core leaves it at its default.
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

            // One row per app and assignee, each holding an int Actions value. The clustered
            // composite key stores an app's rows together. The relationships below make AssigneeId
            // a Principal and AppId a ProcessApp. The two named single-column indexes serve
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

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "AssigneeId"));

                    b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // Lists restricted field IDs per app. The composite key lets each field appear once
            // per app, and ConfiguredRestrictedFieldAssignment rows point back at this (AppId,
            // FieldId) pair.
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

            // The three-part key allows one row per app, field and assignee, so the same field
            // cannot be assigned twice to the same principal within an app.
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

            // Named rule sets per app, keyed by Id. The unique (AppId, Name) index forbids two
            // sets with the same name in one app. The (AppId, ObjectTableName) pair is indexed and
            // is also the foreign key into AppProtectedObject.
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

                    // The Model property is stored in a column named Json and cannot be null, so
                    // SQL that reads this table must use the column name Json.
                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("Json");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.Property<string>("ObjectTableName")
                        .IsRequired()
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.HasKey("Id");

                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    b.HasIndex("AppId", "ObjectTableName");

                    b.ToTable("ConfiguredSetOfRules");
                });

            // Links rule sets to principals, one row per pair. The leading SetOfRulesId of the key
            // serves lookups by rule set, and AssigneeId has its own index for lookups by
            // principal.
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

            // Tenant-level counterpart of ConfiguredProcessAppPermission. In the relationship
            // section below, AssigneeId is a foreign key to Role rather than to Principal.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AssigneeId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Actions")
                        .HasColumnType("int");

                    b.HasKey("TenantId", "AssigneeId");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("TenantId", "AssigneeId"));

                    b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // One row per stage and transaction name, each with optional start and end date
            // filters. TenantId is indexed under IX_ConfiguredTransactions_Tenant so queries for
            // one tenant can seek on it.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTransaction", b =>
                {
                    b.Property<Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("TransactionName")
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.Property<DateTime?>("EndDateFilter")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("StartDateFilter")
                        .HasColumnType("datetime2");

                    b.Property<Guid>("TenantId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("StageId", "TransactionName");

                    b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTransactions_Tenant");

                    b.ToTable("ConfiguredTransactions");
                });

            // Connections belong to a tenant through the Tenant column, which is indexed. Either
            // of the two external connection IDs may be null, but any non-null value must be
            // unique.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ExtractionServiceConnectionId")
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.Property<string>("IncrementalMetadata")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid?>("IntegrationServiceConnectionId")
                        .HasColumnType("uniqueidentifier");

                    // LastUpdated is flagged as generated on both insert and update, so EF Core
                    // treats it as a value the database owns. Only the insert default,
                    // getutcdate(), is declared here.
                    b.Property<DateTime>("LastUpdated")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    // Unlike the datetime2 columns elsewhere in the model, datetimeoffset keeps
                    // the UTC offset the value was written with.
                    b.Property<DateTimeOffset>("MetadataUpdatedAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Name")
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.Property<string>("Tables")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Type")
                        .HasColumnType("int");

                    b.Property<string>("Version")
                        .HasMaxLength(256)
                        .HasColumnType("nvarchar(256)");

                    b.HasKey("Id");

                    // The filter [ExtractionServiceConnectionId] IS NOT NULL keeps null rows out
                    // of the unique index. Many connections can therefore lack this ID, while any
                    // value that is set can belong to only one connection. The next index applies
                    // the same rule to IntegrationServiceConnectionId.
                    b.HasIndex("ExtractionServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[ExtractionServiceConnectionId] IS NOT NULL");

                    b.HasIndex("IntegrationServiceConnectionId")
                        .IsUnique()
                        .HasFilter("[IntegrationServiceConnectionId] IS NOT NULL");

                    b.HasIndex("Tenant");

                    b.ToTable("Connections");
                });

            // Tracks data migrations by MigrationId. Created, LastModified and Status get database
            // defaults on insert (getutcdate() and Pending), so a row inserted with only
            // MigrationId set starts out pending.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DataMigration", b =>
                {
                    b.Property<string>("MigrationId")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<DateTime>("Created")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    // LastModified gets a default only on insert. Nothing in this model refreshes
                    // it on update, so code that changes a row has to set LastModified itself.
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

                    b.ToTable("DataMigrations");
                });

            // Cache entries are keyed by a string Id of up to 900 characters and hold a required
            // binary Value. Each entry has a required ExpiresAtTime, plus an optional
            // AbsoluteExpiration and an optional SlidingExpirationInSeconds.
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

                    // The index on ExpiresAtTime lets queries that select entries by expiry time
                    // seek on it instead of reading every entry.
                    b.HasIndex("ExpiresAtTime");

                    b.ToTable("DistributedCache");
                });

            // Extraction as it stands after Up: CreationTime and IsDeleted carry the defaults
            // added by this migration, and LastUpdated has none. RetryCount and Status start at 0
            // when EF Core leaves them unset.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTime>("CreationTime")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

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

                    // Matches the column added in Up: it defaults to true and is indexed below. A
                    // row that takes the database default therefore counts as deleted until the
                    // flag is cleared.
                    b.Property<bool>("IsDeleted")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(true);

                    // LastUpdated has no default and no generation flag in the target model, so EF
                    // Core always includes the entity's value in inserts. An unset property is
                    // written as DateTime.MinValue, which datetime2 can store.
                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("RetryCount")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(0);

                    // SourceConnectionId is a non-nullable Guid and DestinationConnectionId is
                    // nullable. This matches the relationships below, where only the source
                    // connection is required.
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

                    // Single-column indexes back the three foreign keys (DestinationConnectionId,
                    // SourceConnectionId, StageId). The other three cover filtering on IsDeleted,
                    // Status and Tenant.
                    b.HasIndex("DestinationConnectionId");

                    b.HasIndex("IsDeleted");

                    b.HasIndex("SourceConnectionId");

                    b.HasIndex("StageId");

                    b.HasIndex("Status");

                    b.HasIndex("Tenant");

                    b.ToTable("Extractions");
                });

            // Ingestion runs belong to a stage. The (StageId, Status) index serves queries that
            // look up a stage's ingestions by status.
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

                    // Both license consumption fields start at 0 through store defaults when EF
                    // Core leaves them unset.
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

                    // The UsedUserDatamodelJson property is stored in a column named
                    // UsedDatamodelJson, so raw SQL must use the column name.
                    b.Property<string>("UsedUserDatamodelJson")
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("UsedDatamodelJson");

                    // The true argument makes this a persisted computed column: SQL Server
                    // evaluates JSON_QUERY on DetailsJson at each write and stores the result, so
                    // EF Core never writes the value. JSON_QUERY returns only an object or an
                    // array. In lax mode, a missing MaterializationDetails.IngestionVersion or a
                    // scalar value there gives NULL, while DetailsJson that is not valid JSON
                    // raises an error and the write fails.
                    b.Property<string>("VersionSetJson")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComputedColumnSql("JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                    b.HasKey("Id");

                    b.HasIndex("StageId", "Status");

                    b.ToTable("Ingestions");
                });

            // Principal rows are the target of most of the assignee and user foreign keys in the
            // relationship section below.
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

            // The required Json document feeds four persisted computed columns: Description,
            // Kpi1Name, Kpi2Name and SchemaVersion. SQL Server recomputes them whenever Json
            // changes, and EF Core only reads them.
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
                        .HasMaxLength(64)
                        .HasColumnType("int");

                    b.Property<long?>("DatasinkId")
                        .HasColumnType("bigint");

                    b.Property<bool>("DbtChangedSinceLastPublish")
                        .HasColumnType("bit");

                    // JSON_VALUE extracts the scalar at $.summary.description. In lax mode, a
                    // missing path or a value that is an object or array gives NULL. The same
                    // rules apply to the two KPI name columns that follow.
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

                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

                    // New apps get LastAppStatusChange set to the server's UTC time and
                    // LastBuildStatus set to 0 through store defaults. LastBuildStatusChange has
                    // no default and stays null until a value is written.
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
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Because the column is persisted, the CAST to int runs at each write. A
                    // schemaVersion of '3' stores 3 and a missing one stores NULL. A value that is
                    // not a whole number makes the cast, and with it the whole insert or update,
                    // fail.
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

                    // UQ_UniqueAppName makes (Tenant, Name) unique, so two apps in one tenant
                    // cannot share a name, but other tenants may reuse it. IX_ProcessApps_Tenant
                    // indexes the same leading column on its own.
                    b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                        .IsUnique();

                    b.ToTable("ProcessApps");
                });

            // Edit history per app, keyed and clustered by (AppId, EditVersion). One app's edits
            // are stored together in version order, and a repeated version number for the same app
            // is rejected. DefaultObject and SchemaVersion are persisted columns computed from the
            // Data JSON, in the same way as ProcessApp's computed columns.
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

                    b.Property<string>("DefaultObject")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Data,'$.data.defaultObject')", true);

                    b.Property<int?>("SchemaVersion")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("int")
                        .HasComputedColumnSql("CAST(JSON_VALUE(Data,'$.schemaVersion') as int)", true);

                    // Timestamp falls back to the server's UTC time when EF Core leaves it at its
                    // default.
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

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"));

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

            // Rows are stored in the table ProcessAppPublishHistory. Id defaults to newId() in the
            // database when EF Core leaves it unset. The (AppId, Version) index backs the foreign
            // key to ProcessAppEdit declared below, so Version must match an existing EditVersion
            // of the same app.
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

                    b.HasIndex("AppId", "Version");

                    b.ToTable("ProcessAppPublishHistory");
                });

            // The primary key on Id is made nonclustered so that
            // IX_ProcessAppVersion_AppTypeKey_Tenant can be the clustered index, storing rows
            // grouped by app type and tenant. UQ_ProcessAppVersion allows each version string once
            // per app type and tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Process app unique code (AppType)");

                    b.Property<string>("DataMapping")
                        .HasColumnType("nvarchar(max)");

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

                    b.Property<string>("Metadata")
                        .HasMaxLength(4096)
                        .HasColumnType("nvarchar(max)")
                        .HasComment("Metadata as a JSON string");

                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // PublishTime falls back to GETUTCDATE() on insert when EF Core leaves it
                    // unset.
                    b.Property<DateTime>("PublishTime")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("GETUTCDATE()");

                    b.Property<string>("ReleaseNotes")
                        .IsRequired()
                        .HasMaxLength(4096)
                        .HasColumnType("nvarchar(max)")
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

                    b.HasKey("Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Id"), false);

                    // IX_ProcessAppActiveVersions puts VersionIsCurrent after AppTypeKey and
                    // Tenant, so finding the current version for one app type and tenant can seek
                    // on all three columns.
                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");

                    // This index has PublishTime as its only column, so it serves time-ordered
                    // queries across all app types and tenants.
                    b.HasIndex(new[] { "PublishTime" }, "IX_ProcessAppVersion_AppTypeKey_PublishTime");

                    b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersion_AppTypeKey_Tenant");

                    // This second HasIndex call returns the same index and marks it clustered. A
                    // table can have only one clustered index, which is why the Id key above is
                    // set to nonclustered.
                    SqlServerIndexBuilderExtensions.IsClustered(b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersion_AppTypeKey_Tenant"));

                    b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                        .IsUnique();

                    b.ToTable("ProcessAppVersions");
                });

            // Name–value pairs per app version, clustered by (AppVersionId, PropertyName). Each
            // property appears once per version, and all properties of one version are stored
            // together. The cascade in the relationship section removes them together with their
            // ProcessAppVersion.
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
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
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

                    b.HasKey("AppVersionId", "PropertyName");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppVersionId", "PropertyName"));

                    b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersionClusters");

                    b.ToTable("ProcessAppVersionMetadata");
                });

            // Restricted field entries per user, keyed by app, field and user. Its only foreign
            // keys, declared below, go to ProcessApp and Principal.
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

            // Each role belongs to a tenant through the required TenantId, which has an index for
            // lookups of a tenant's roles.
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

            // The (AppId, UserId) key allows a single Json model per app and user. Storing a
            // second one for the same pair must update the existing row instead of inserting a new
            // one.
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

            // The unique (AppId, StageType) index allows one stage of each type per app.
            // LastExtractionId, LastIngestionId and SuccessfulIngestionId are optional one-to-one
            // pointers. Each sits under a filtered unique index, so many stages may hold null but
            // a given extraction or ingestion can be named by at most one stage.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // The default SQL creates a new stage's secret on the server.
                    // CRYPT_GEN_RANDOM(40) gives 40 random bytes, HASHBYTES with SHA2_512 hashes
                    // them into 64 bytes, and CONVERT style 2 writes that as 128 hex characters
                    // without a 0x prefix. The nvarchar(64) target keeps the first 64 of them. EF
                    // Core relies on this default only when the property is null.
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

                    b.Property<string>("LatestAppliedMapping")
                        .HasColumnType("nvarchar(max)");

                    b.Property<Guid?>("ProcessTreeId")
                        .HasColumnType("uniqueidentifier");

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

                    b.Property<long>("TransactionsETag")
                        .HasColumnType("bigint");

                    b.HasKey("Id");

                    // The Up SQL relies on this index. Because it is unique on non-null values,
                    // joining Extractions to Stages on LastExtractionId matches each extraction at
                    // most once.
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

                    b.HasIndex("AppId", "StageType")
                        .IsUnique();

                    b.ToTable("Stages");
                });

            // Each tenant has a required name, a status and license consumption fields.
            // LastTenantStatusChanged defaults to the server's UTC time on insert.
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

                    b.ToTable("Tenants");
                });

            // Per-user int Actions value for each tenant, keyed by (TenantId, UserId), with named
            // indexes on both columns for lookups from either side.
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

            // Holds one last build timestamp per app and file path, clustered by (AppId,
            // FullPath). FullPath is typed nvarchar(450) because it is part of the key.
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

            // Per-principal JSON values keyed by (PrincipalId, Key), with the key nonclustered.
            // Through the relationship below, Key must name an existing ProcessApp, and it has its
            // own index for lookups by app.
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

                    b.ToTable("UserData");
                });

            // Relationship section: with every entity declared above, these blocks add the foreign
            // keys and navigations. The two membership types link to Principal and to Role or
            // Tenant under fixed constraint names. The null second argument means the membership
            // side has no navigation property.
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

            // Same pattern as RoleMembership: both foreign keys are required, and their constraint
            // names are fixed, not derived by EF Core.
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

            // Deleting an app or a principal cascades to its configured app permissions, so no
            // permission row outlives either side.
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

            // Deleting an app removes its configured restricted fields.
            // ProcessApp.ConfiguredRestrictedFields is the inverse collection.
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
                    // Deleting either the app or the assignee principal cascades to these
                    // assignment rows.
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

                    // This relationship reuses AppId and adds FieldId to reach the
                    // ConfiguredRestrictedField row. With NoAction, the database refuses to delete
                    // a field row directly while assignments still reference it. Removing the
                    // whole app still clears both tables through the AppId cascades.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                        .WithMany("Assignments")
                        .HasForeignKey("AppId", "FieldId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("App");

                    b.Navigation("Assignee");

                    b.Navigation("RestrictedField");
                });

            // Rule sets are removed both when their app is deleted and when their
            // AppProtectedObject row is deleted. Inserting a rule set requires the (AppId,
            // ObjectTableName) pair to exist in AppProtectedObjects.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                        .WithMany("ConfiguredSetOfRules")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("UiPath.ProcessMining.Core.Entities.AppProtectedObject", "AppProtectedObject")
                        .WithMany("ConfiguredSetOfRules")
                        .HasForeignKey("AppId", "ObjectTableName")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("AppProtectedObject");

                    b.Navigation("ProcessApp");
                });

            // Deleting a rule set or a principal removes the assignments that refer to it.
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

            // Here AssigneeId points at Role, whereas the app-level configured permissions point
            // at Principal. Removing either the role or the tenant removes the permission row.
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

            // Deleting a stage cascades to its configured transactions. The Tenant foreign key
            // uses NoAction, so the database refuses to delete a tenant while configured
            // transactions still reference it.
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

            // Deleting a tenant removes its connections. The Extraction and Stage foreign keys to
            // Connection use NoAction, so that delete fails while any extraction or stage still
            // references one of those connections.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                        .WithMany()
                        .HasForeignKey("Tenant")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Only deleting a stage cascades to its extractions; both connection links and the
            // tenant link use NoAction. DestinationConnection has no IsRequired, so a null
            // DestinationConnectionId is accepted, while SourceConnection must exist.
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
                    // Deleting a stage removes all its ingestions. Stage.Ingestions is the inverse
                    // collection.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                        .WithMany("Ingestions")
                        .HasForeignKey("StageId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Stage");
                });

            // Deleting a principal keeps their edits and sets UserId to null (SetNull), whereas
            // deleting the app removes all its edits.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
                {
                    // Both sides cascade, so a permission row goes away with either its app or its
                    // principal.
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

            // The Edit link joins (AppId, Version) to ProcessAppEdit's (AppId, EditVersion) key,
            // so a publication can only refer to an edit of the same app. With NoAction, an edit
            // cannot be deleted directly while a publication points at it. Deleting the app still
            // removes both through their AppId cascades, and deleting the user only clears UserId.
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
                    // Metadata rows are deleted with their app version. The constraint name is
                    // fixed, so SQL that refers to it must use this exact name.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                        .WithMany("MetadataProperties")
                        .HasForeignKey("AppVersionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("FK_ProcessAppVersionMetadata_AppVersionId_ProcessAppVersion");

                    b.Navigation("ProcessAppVersion");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
                {
                    // A restricted field entry is removed when either its app or its user
                    // principal is deleted.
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
                    // Each role requires an existing tenant. The constraint name is given
                    // explicitly instead of being derived by EF Core from the property names.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Roles")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .HasConstraintName("FK_Roles_TenantKey_Tenants_Id");

                    b.Navigation("Tenant");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
                {
                    // A set of rules is removed with its app or with its user principal.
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
                    // Deleting an app cascades to its stages and from there to their extractions
                    // and ingestions.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Stages")
                        .HasForeignKey("AppId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // HasForeignKey names Stage as the dependent type because, in a one-to-one
                    // relationship, EF Core cannot tell from the navigations alone which side
                    // holds the key. With NoAction, an extraction that a stage still names here
                    // cannot be deleted until that stage's pointer is cleared or changed. The two
                    // ingestion pointers follow the same rule.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Extraction", "LastExtraction")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastExtractionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                        .WithOne()
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastIngestionId")
                        .OnDelete(DeleteBehavior.NoAction);

                    // The source and target connection links have no navigation property (null
                    // second argument), and NoAction blocks deleting a connection that a stage
                    // still uses.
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
                    // A tenant permission row is removed with its tenant or with its user
                    // principal.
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
                    // Key is the foreign key to ProcessApp, so deleting an app removes every
                    // principal's user data stored under that app's ID.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("UserDataEntries")
                        .HasForeignKey("Key")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("App");
                });

            // The remaining blocks only declare collection navigations on the principal side, each
            // matching a WithMany name used above. They add no columns or constraints.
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

            // Principal.Edits and Principal.Publications are the inverses of the nullable UserId
            // keys that become null when the principal is deleted.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
                {
                    b.Navigation("Edits");

                    b.Navigation("Publications");
                });

            // ProcessApp exposes ten collections, each matching a WithMany name above, for example
            // Stages from the Stage block and UserDataEntries from the UserDataEntry block.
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

            // Stage.Extractions and Stage.Ingestions are the inverses of the StageId foreign keys.
            // LastExtraction and the two ingestion pointers are separate one-to-one relationships
            // with no inverse collection.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
                {
                    b.Navigation("Extractions");

                    b.Navigation("Ingestions");
                });

            // Tenant.Permissions and Tenant.Roles are the inverses of the TenantPermission and
            // Role foreign keys to Tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
