using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20250408124834_AddScheduledPipelineEntity")]
    public partial class AddScheduledPipelineEntity : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// This model must match the entity configuration as of this migration. Entity Framework
        /// compares it against the next model when it generates a later migration, so a hand edit
        /// here changes what that migration contains.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // 128 is the SQL Server identifier length limit. Generated key, index and constraint
            // names longer than this are truncated.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.14")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Integer keys default to IDENTITY starting at 1 and stepping by 1, unless an entity
            // overrides this.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // This table holds the ASP.NET Core data protection key ring in the database, so the
            // keys are shared wherever the service runs.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
            {
                // The CLR property is Id, but the column is named IntId. Raw SQL against this
                // table must use IntId.
                RelationalPropertyBuilderExtensions.HasColumnName<int>(
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"),
                    "IntId");
                // IDENTITY(1,1), so the database assigns the key and inserts must leave it unset.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"), 1L, 1);

                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FriendlyName"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Xml"), "nvarchar(max)");

                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "DataProtectionKeys");
            });

            // RoleMembership and TenantMembership are shared join tables with no CLR class of
            // their own, so they are configured by name only.
            modelBuilder.Entity("RoleMembership", b =>
            {
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("PrincipalId"), "uniqueidentifier"), "Principal GUID");
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("RoleId"), "uniqueidentifier"), "Role GUID");

                // The composite key allows one membership row per principal and role pair. A
                // duplicate insert fails on the key.
                b.HasKey(new[] { "PrincipalId", "RoleId" });
                // The key is nonclustered, so the table is stored as a heap unless something else
                // clusters it.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey(new[] { "PrincipalId", "RoleId" }), false);

                // PrincipalId leads the key and already covers lookups by principal. This index
                // covers lookups by role alone.
                b.HasIndex("RoleId");
                // A null schema keeps the table in the connection's default schema.
                RelationalEntityTypeBuilderExtensions.ToTable(b, "RoleMemberships", (string)null);
            });

            modelBuilder.Entity("TenantMembership", b =>
            {
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("PrincipalId"), "uniqueidentifier"), "Principal GUID");
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("TenantId"), "uniqueidentifier"), "Tenant GUID");

                // One row per principal and tenant pair. The key is nonclustered, as in
                // RoleMemberships.
                b.HasKey(new[] { "PrincipalId", "TenantId" });
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey(new[] { "PrincipalId", "TenantId" }), false);

                // TenantId is the second key column, so it needs its own index for lookups by
                // tenant.
                b.HasIndex("TenantId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantMemberships", (string)null);
            });

            // Other entities refer to a protected object through the pair (AppId,
            // ObjectTableName), as in ConfiguredSetOfRules.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.AppProtectedObject", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier");
                // An empty-string default means an insert that omits the table name still
                // satisfies the key, but only one such row can exist per app.
                RelationalPropertyBuilderExtensions.HasDefaultValue<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ObjectTableName").ValueGeneratedOnAdd().HasMaxLength(256), "nvarchar(256)"), "");

                b.HasKey(new[] { "AppId", "ObjectTableName" });
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey(new[] { "AppId", "ObjectTableName" }), true);

                // This index is unique on AppId alone, so an app can hold at most one protected
                // object row, whatever the table name.
                b.HasIndex("AppId")
                    .IsUnique();
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AppProtectedObjects");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
            {
                // The database fills in the timestamp in UTC when the insert does not supply one.
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("Timestamp").ValueGeneratedOnAdd(), "datetime2"), "(getutcdate())");
                // The Id is generated on add with no database default, so Entity Framework creates
                // the GUID on the client.
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id").ValueGeneratedOnAdd(), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Action").IsRequired().HasMaxLength(255), "nvarchar(255)"), "What action was performed");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Category").IsRequired().HasMaxLength(255), "nvarchar(255)"), "The type of action that was performed. E.g. AccessControl.");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Details").IsRequired(), "nvarchar(max)"), "Extra details/ information about the action");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DetailsJSON").IsRequired(), "nvarchar(max)"), "Extra details/ information about the action in JSON");
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Entity"), "uniqueidentifier"), "Object/ who was affected. E.g. app guid.");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("EntityType"), "int");
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Tenant"), "uniqueidentifier"), "Tenant GUID");
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("User"), "uniqueidentifier"), "Subject/ who performed the action.");

                // The clustered key leads with Timestamp, so rows are stored in time order and
                // time-range scans are cheap. Id breaks ties between rows written in the same
                // instant.
                b.HasKey(new[] { "Timestamp", "Id" });
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey(new[] { "Timestamp", "Id" }), true);

                RelationalEntityTypeBuilderExtensions.ToTable(b, "Audit", (string)null);
            });

            // No key is configured here, so this entity cannot be tracked for updates or deletes.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
            {
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("BackgroundJobIdentifier").IsRequired().HasMaxLength(255), "nvarchar(255)"), "Identifier on behalf of which we are recording scan timestamp");
                // The database default gives UTC now when a scan time is not supplied on insert.
                RelationalPropertyBuilderExtensions.HasComment<DateTime>(RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("ScanTimestamp").ValueGeneratedOnAdd(), "datetime2"), "(getutcdate())"), "Timestamp of last scan");

                RelationalEntityTypeBuilderExtensions.ToTable(b, "BackgroundJobs");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AssigneeId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Actions"), "int");

                // There is one permission row per app and assignee. Actions holds their allowed
                // actions as an int.
                b.HasKey(new[] { "AppId", "AssigneeId" });
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey(new[] { "AppId", "AssigneeId" }), true);

                // The AppId index repeats the leading column of the clustered key. AssigneeId
                // needs its own index for lookups by assignee.
                b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");
                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredProcessAppPermissions");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier");
                // FieldId is part of the key, so it is capped at 255 characters and cannot be
                // null.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FieldId").HasMaxLength(255), "nvarchar(255)");

                b.HasKey(new[] { "AppId", "FieldId" });
                b.HasIndex(new[] { "AppId" });
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredRestrictedFields");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FieldId").HasMaxLength(255), "nvarchar(255)");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AssigneeId"), "uniqueidentifier");

                // The three-part key allows one assignment per field and assignee. Its leading
                // pair (AppId, FieldId) is also the foreign key to ConfiguredRestrictedFields.
                b.HasKey(new[] { "AppId", "FieldId", "AssigneeId" });
                b.HasIndex(new[] { "AppId" });
                b.HasIndex(new[] { "AssigneeId" });
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredRestrictedFieldAssignments");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description").IsRequired().HasMaxLength(1024), "nvarchar(1024)");
                // The CLR property Model is stored in a column named Json.
                RelationalPropertyBuilderExtensions.HasColumnName<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Model").IsRequired(), "nvarchar(max)"), "Json");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name").IsRequired().HasMaxLength(128), "nvarchar(128)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ObjectTableName").IsRequired().HasMaxLength(256), "nvarchar(256)");

                b.HasKey("Id");
                // Rule set names are unique within an app. The same name may be reused in another
                // app.
                b.HasIndex(new[] { "AppId", "Name" })
                    .IsUnique();
                // This index backs the composite foreign key to AppProtectedObjects.
                b.HasIndex(new[] { "AppId", "ObjectTableName" });
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredSetOfRules");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("SetOfRulesId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AssigneeId"), "uniqueidentifier");

                // There is one assignment per rule set and assignee, and the key covers lookups by
                // rule set.
                b.HasKey(new[] { "SetOfRulesId", "AssigneeId" });
                b.HasIndex(new[] { "AssigneeId" });
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredSetOfRulesAssignments");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("TenantId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AssigneeId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Actions"), "int");

                // There is one permission row per tenant and assignee. The clustered key orders
                // rows by tenant.
                b.HasKey(new[] { "TenantId", "AssigneeId" });
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey(new[] { "TenantId", "AssigneeId" }), true);

                b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");
                b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredTenantPermissions");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTransaction", b =>
            {
                // The key (StageId, TransactionName) allows one configured transaction per name in
                // each stage.
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("StageId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TransactionName").HasMaxLength(256), "nvarchar(256)");
                // Both date filters are nullable, so a missing bound leaves that side of the range
                // open.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("EndDateFilter"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("StartDateFilter"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("TenantId"), "uniqueidentifier");

                b.HasKey(new[] { "StageId", "TransactionName" });
                // Lookups by tenant use this index, because TenantId is not part of the key.
                b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTransactions_Tenant");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ConfiguredTransactions");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier");
                // These two ids link a connection to external services. They are optional, but
                // each must be unique when set.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ExtractionServiceConnectionId").HasMaxLength(256), "nvarchar(256)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("IncrementalMetadata"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("IntegrationServiceConnectionId"), "uniqueidentifier");
                // LastUpdated is generated on add and on update, so Entity Framework reads it back
                // from the database and does not send the client value on save.
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("LastUpdated").ValueGeneratedOnAddOrUpdate(), "datetime2"), "(getutcdate())");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTimeOffset>(b.Property<DateTimeOffset>("MetadataUpdatedAt"), "datetimeoffset");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name").HasMaxLength(256), "nvarchar(256)");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Status"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Tables"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Tenant"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Type"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version").HasMaxLength(256), "nvarchar(256)");

                b.HasKey("Id");
                // The filter leaves NULLs out of the unique index, so any number of connections
                // can lack this id, while each non-null id appears only once.
                RelationalIndexBuilderExtensions.HasFilter(b.HasIndex(new[] { "ExtractionServiceConnectionId" })
                    .IsUnique(), "[ExtractionServiceConnectionId] IS NOT NULL");
                RelationalIndexBuilderExtensions.HasFilter(b.HasIndex(new[] { "IntegrationServiceConnectionId" })
                    .IsUnique(), "[IntegrationServiceConnectionId] IS NOT NULL");
                // Lookups by tenant, and the cascade from Tenants, use this index.
                b.HasIndex("Tenant");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Connections");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DataMigration", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("MigrationId").HasMaxLength(255), "nvarchar(255)");
                // The default is UTC now at insert. Nothing here updates LastModified when a row
                // changes.
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("Created").ValueGeneratedOnAdd(), "datetime2"), "getutcdate()");
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("LastModified").ValueGeneratedOnAdd(), "datetime2"), "getutcdate()");
                // New rows default to Pending. Done and Skipped mean the migration is no longer
                // active, and the column is free text up to 255 characters, not an enum.
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasDefaultValue<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Status").IsRequired().ValueGeneratedOnAdd().HasMaxLength(255), "nvarchar(255)"), "Pending"), "Migration status, one of: Pending, Running, Failed, Done, Skipped. Last 2 indicate inactive migration.");

                b.HasKey("MigrationId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "DataMigrations");
            });

            // This table backs a SQL Server distributed cache. Entries are keyed by Id, which is
            // capped at 900 characters.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.DistributedCache", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id").HasMaxLength(900), "nvarchar(900)");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTimeOffset?>(b.Property<DateTimeOffset?>("AbsoluteExpiration"), "datetimeoffset");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTimeOffset>(b.Property<DateTimeOffset>("ExpiresAtTime"), "datetimeoffset");
                // A null sliding value means the entry expires only by its absolute or scheduled
                // time.
                RelationalPropertyBuilderExtensions.HasColumnType<long?>(b.Property<long?>("SlidingExpirationInSeconds"), "bigint");
                RelationalPropertyBuilderExtensions.HasColumnType<byte[]>(b.Property<byte[]>("Value").IsRequired(), "varbinary(max)");

                b.HasKey("Id");
                // Expiry sweeps search by ExpiresAtTime, so this index keeps them from scanning
                // the whole table.
                b.HasIndex("ExpiresAtTime");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "DistributedCache");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("CreationTime").ValueGeneratedOnAdd(), "datetime2"), "(getutcdate())");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("DestinationConnectionId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ExtractionServiceJobId").HasMaxLength(255), "nvarchar(255)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ExtractionServiceJobName").HasMaxLength(255), "nvarchar(255)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FailureReason"), "nvarchar(max)");
                // New extractions default to IsDeleted = true. Code that creates an extraction and
                // wants it visible must set the flag to false explicitly.
                RelationalPropertyBuilderExtensions.HasDefaultValue<bool>(RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("IsDeleted").ValueGeneratedOnAdd(), "bit"), true);
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("LastUpdated"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Parameters"), "nvarchar(max)");
                // RetryCount and Status start at 0 when the insert omits them.
                RelationalPropertyBuilderExtensions.HasDefaultValue<int>(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("RetryCount").ValueGeneratedOnAdd(), "int"), 0);
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("SourceConnectionId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("StageId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasDefaultValue<int>(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Status").ValueGeneratedOnAdd(), "int"), 0);
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Tenant"), "uniqueidentifier");

                b.HasKey("Id");
                // Each foreign key and filter column gets a single-column index to serve the
                // filtered queries and the cascade from Stages.
                b.HasIndex("DestinationConnectionId");
                b.HasIndex("IsDeleted");
                b.HasIndex("SourceConnectionId");
                b.HasIndex("StageId");
                b.HasIndex("Status");
                b.HasIndex("Tenant");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Extractions");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DatabaseSchemaName").HasMaxLength(128), "nvarchar(128)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DetailsJson"), "nvarchar(max)");
                // EditVersion is a plain int here, with no foreign key to ProcessAppEdits.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("EditVersion"), "int");
                // FailureReason is capped at 1023 characters, so longer messages must be shortened
                // before they are saved.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FailureReason").HasMaxLength(1023), "nvarchar(1023)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("JobId").HasMaxLength(128), "nvarchar(128)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Kpis"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("LastUpdated"), "datetime2");
                // Both license consumption columns default to 0 when the insert omits them.
                RelationalPropertyBuilderExtensions.HasDefaultValue<int>(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LicenseConsumptionFailureReason").ValueGeneratedOnAdd(), "int"), 0);
                RelationalPropertyBuilderExtensions.HasDefaultValue<int>(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LicenseConsumptionStatus").ValueGeneratedOnAdd(), "int"), 0);
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("RowCount"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("StageId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Status"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("UsePublishStatuses"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("UsedDbtTimestamp"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("UsedProcessTreeTimestamp"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnName<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UsedUserDatamodelJson"), "nvarchar(max)"), "UsedDatamodelJson");
                // VersionSetJson is computed from DetailsJson and persisted. JSON_QUERY returns an
                // object or array fragment, and NULL when the path holds a scalar or is absent.
                // The column is read-only from Entity Framework.
                RelationalPropertyBuilderExtensions.HasComputedColumnSql<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("VersionSetJson").ValueGeneratedOnAddOrUpdate().HasMaxLength(255), "nvarchar(255)"), "JSON_QUERY(DetailsJson, '$.MaterializationDetails.IngestionVersion')", true);

                b.HasKey("Id");
                // The composite index serves queries by stage filtered on status, and its leading
                // StageId also serves the cascade from Stages.
                b.HasIndex(new[] { "StageId", "Status" });
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Ingestions");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
            {
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier"), "Principal GUID");
                // Type is stored as an int. The column comment says it is either a group or a
                // user.
                RelationalPropertyBuilderExtensions.HasComment<int>(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Type"), "int"), "Type of principal, either group or user");

                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Principals");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier");
                // ActiveBuildId has no foreign key configured, so nothing checks it against
                // another table.
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("ActiveBuildId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AppSettings").IsRequired(), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AppTypeKey").IsRequired().HasMaxLength(1023), "nvarchar(1023)");
                // AppTypeVersion is required, but it defaults to an empty string when omitted.
                RelationalPropertyBuilderExtensions.HasDefaultValue<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AppTypeVersion").IsRequired().ValueGeneratedOnAdd().HasMaxLength(1023), "nvarchar(1023)"), "");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CreatedByService"), "int");
                // The max length has no effect on an int column. The stored type stays int.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("DataSourceType").HasMaxLength(64), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<long?>(b.Property<long?>("DatasinkId"), "bigint");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("DbtChangedSinceLastPublish"), "bit");
                // Description, Kpi1Name, Kpi2Name and SchemaVersion are persisted columns computed
                // from Json. Changing Json updates them, and they cannot be written directly.
                RelationalPropertyBuilderExtensions.HasComputedColumnSql<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description").ValueGeneratedOnAddOrUpdate(), "nvarchar(max)"), "JSON_VALUE(Json,'$.summary.description')", true);
                RelationalPropertyBuilderExtensions.HasColumnType<bool?>(b.Property<bool?>("DevEnvForceFullRebuild"), "bit");
                RelationalPropertyBuilderExtensions.HasComment<bool?>(RelationalPropertyBuilderExtensions.HasColumnType<bool?>(b.Property<bool?>("DevEnvIsInitialized"), "bit"), "If DevEnvIsInitialized set to true the Application development environment is initialized");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("EltTransformPending"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Json").IsRequired(), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasComputedColumnSql<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Kpi1Name").ValueGeneratedOnAddOrUpdate(), "nvarchar(max)"), "JSON_VALUE(Json,'$.summary.kpi1name')", true);
                RelationalPropertyBuilderExtensions.HasComputedColumnSql<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Kpi2Name").ValueGeneratedOnAddOrUpdate(), "nvarchar(max)"), "JSON_VALUE(Json,'$.summary.kpi2name')", true);
                // LastAppStatusChange is set to UTC now on insert only. Later status changes must
                // update it themselves.
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("LastAppStatusChange").ValueGeneratedOnAdd(), "datetime2"), "(getutcdate())");
                // LastBuildStatus starts at 0. LastBuildStatusChange stays null until the app is
                // first built.
                RelationalPropertyBuilderExtensions.HasComment<int>(RelationalPropertyBuilderExtensions.HasDefaultValue<int>(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LastBuildStatus").ValueGeneratedOnAdd(), "int"), 0), "Last build status of the app");
                RelationalPropertyBuilderExtensions.HasComment<DateTime?>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("LastBuildStatusChange"), "datetime2"), "Last time the build status was changed, null if never built");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("LastPublishedDbtTimestamp"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("LastPublishedProcessTreeTimestamp"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name").IsRequired().HasMaxLength(255), "nvarchar(255)");
                // CAST fails the row write if $.schemaVersion holds a non-numeric string, and
                // gives NULL when the path is absent.
                RelationalPropertyBuilderExtensions.HasComputedColumnSql<int?>(RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SchemaVersion").ValueGeneratedOnAddOrUpdate(), "int"), "CAST(JSON_VALUE(Json,'$.schemaVersion') as int)", true);
                RelationalPropertyBuilderExtensions.HasColumnType<byte>(b.Property<byte>("Status"), "tinyint");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Tenant"), "uniqueidentifier");

                b.HasKey("Id");
                b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");
                // App names are unique within a tenant. Two tenants may each have an app with the
                // same name.
                b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                    .IsUnique();
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessApps");
                // ProcessApp and its subtypes share the ProcessApps table, and CreatedByService is
                // the discriminator. A value of 0 maps to the base ProcessApp type.
                b.HasDiscriminator<int>("CreatedByService").HasValue(0);
                // TPH means subtype-only columns must be nullable in the shared table.
                RelationalEntityTypeBuilderExtensions.UseTphMappingStrategy(b);
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
            {
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier"), "Identifier of the corresponding app");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("EditVersion"), "int");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Data").IsRequired(), "nvarchar(max)"), "Contains the edit that is done in JSON");
                // DefaultObject and SchemaVersion are computed from the Data JSON and persisted.
                // The same CAST rule as ProcessApps.SchemaVersion applies.
                RelationalPropertyBuilderExtensions.HasComputedColumnSql<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DefaultObject").ValueGeneratedOnAddOrUpdate(), "nvarchar(max)"), "JSON_VALUE(Data,'$.data.defaultObject')", true);
                RelationalPropertyBuilderExtensions.HasComputedColumnSql<int?>(RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SchemaVersion").ValueGeneratedOnAddOrUpdate(), "int"), "CAST(JSON_VALUE(Data,'$.schemaVersion') as int)", true);
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("Timestamp").ValueGeneratedOnAdd(), "datetime2"), "(getutcdate())");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Type").IsRequired().HasMaxLength(255), "nvarchar(255)"), "The type of edit that is done");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("UserId"), "uniqueidentifier");

                // The clustered key (AppId, EditVersion) gives one row per version of each app,
                // stored in version order.
                b.HasKey("AppId", "EditVersion");
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "EditVersion"), true);

                b.HasIndex("UserId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppEdits");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPermission", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("UserId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Actions"), "int");

                b.HasKey(new[] { "AppId", "UserId" });
                b.HasIndex(new[] { "AppId" }, "IX_ProcessAppPermissions_AppId");
                b.HasIndex(new[] { "UserId" }, "IX_ProcessAppPermissions_UserId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPermissions");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
            {
                // The database generates the Id with newId() when the client does not supply one.
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id").ValueGeneratedOnAdd(), "uniqueidentifier"), "newId()");
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier"), "Identifier of the corresponding app");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("DbtTimestamp"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("ProcessTreeTimestamp"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PublishVersion"), "int");
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("Timestamp").ValueGeneratedOnAdd(), "datetime2"), "(getutcdate())");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("UsePublishStatusesOnNextIngestion"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("UserId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Version"), "int");

                b.HasKey("Id");
                b.HasIndex("UserId");
                // This index backs the foreign key (AppId, Version) to ProcessAppEdits, so each
                // publication points to a specific edit version.
                b.HasIndex(new[] { "AppId", "Version" });
                // The entity is ProcessAppPublication, but the table is named
                // ProcessAppPublishHistory.
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppPublishHistory");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id").ValueGeneratedOnAdd(), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AppTypeKey").IsRequired().HasMaxLength(255), "nvarchar(255)"), "Process app unique code (AppType)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DataMapping"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DefaultDescription").IsRequired().HasMaxLength(1024), "nvarchar(1024)"), "Default app description");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DefaultName").IsRequired().HasMaxLength(255), "nvarchar(255)"), "Default app name");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Metadata").HasMaxLength(4096), "nvarchar(max)"), "Metadata as a JSON string");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Model").IsRequired(), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("PublishTime").ValueGeneratedOnAdd(), "datetime2"), "GETUTCDATE()");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ReleaseNotes").IsRequired().HasMaxLength(4096), "nvarchar(max)"), "What is new in this app version");
                RelationalPropertyBuilderExtensions.HasDefaultValue<bool>(RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("SampleDataBlobsReady").ValueGeneratedOnAdd(), "bit"), false);
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SampleDataMapping"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SampleFileNames").IsRequired(), "nvarchar(max)"), "Comma-separated list of files that this app expects during ingestion");
                // Tenant defaults to the all-zero GUID when the insert does not supply one.
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Tenant").ValueGeneratedOnAdd(), "uniqueidentifier"), "'00000000-0000-0000-0000-000000000000'");
                // Version has no explicit length. It maps to nvarchar(450), which keeps the unique
                // index on (AppTypeKey, Tenant, Version) within SQL Server's index key size limit.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version").IsRequired(), "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("VersionIsCurrent"), "bit");

                b.HasKey("Id");
                // The primary key is nonclustered so that the clustered index can be (AppTypeKey,
                // Tenant) below.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Id"), false);

                // This index serves lookups of the current version per app type and tenant.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "VersionIsCurrent" }, "IX_ProcessAppActiveVersions");
                b.HasIndex(new[] { "PublishTime" }, "IX_ProcessAppVersion_AppTypeKey_PublishTime");
                b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersion_AppTypeKey_Tenant");
                // The table is physically ordered by app type and tenant, so all versions of one
                // app type are stored together.
                SqlServerIndexBuilderExtensions.IsClustered(b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersion_AppTypeKey_Tenant"), true);
                // A version string can appear only once per app type and tenant.
                b.HasIndex(new[] { "AppTypeKey", "Tenant", "Version" }, "UQ_ProcessAppVersion")
                    .IsUnique();
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersions");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersionMetadata", b =>
            {
                // AppVersionId and Tenant default to the all-zero GUID when omitted. AppVersionId
                // is also the foreign key to ProcessAppVersions, so that default only succeeds if
                // a version row with that id exists.
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppVersionId").ValueGeneratedOnAdd(), "uniqueidentifier"), "'00000000-0000-0000-0000-000000000000'");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("PropertyName"), "nvarchar(450)"), "The metadata property name");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AppTypeKey").IsRequired().HasMaxLength(255), "nvarchar(255)"), "Process app unique code (AppType)");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("PropertyValue").IsRequired(), "nvarchar(max)"), "The metadata property value");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("PublishTime"), "datetime2");
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Tenant").ValueGeneratedOnAdd(), "uniqueidentifier"), "'00000000-0000-0000-0000-000000000000'");

                // There is one value per metadata property name within each app version.
                b.HasKey("AppVersionId", "PropertyName");
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppVersionId", "PropertyName"), true);

                b.HasIndex(new[] { "AppTypeKey", "Tenant" }, "IX_ProcessAppVersionClusters");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ProcessAppVersionMetadata");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FieldId").HasMaxLength(255), "nvarchar(255)");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("UserId"), "uniqueidentifier");

                // There is one restricted field row per app, field and user.
                b.HasKey(new[] { "AppId", "FieldId", "UserId" });
                b.HasIndex(new[] { "AppId" });
                b.HasIndex(new[] { "UserId" });
                RelationalEntityTypeBuilderExtensions.ToTable(b, "RestrictedFields");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
            {
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier"), "Role GUID");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name").IsRequired().HasMaxLength(255), "nvarchar(255)");
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("TenantId"), "uniqueidentifier"), "Foreign key Tenant ID");

                b.HasKey("Id");
                b.HasIndex("TenantId");
                // This unique index on Id repeats the primary key's uniqueness under a separate
                // name.
                b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                    .IsUnique();
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Roles");
            });

            // This is the model for the table added by this migration. It must stay in step with
            // Up, or the next generated migration will try to reconcile the difference.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ScheduledPipeline", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier");
                // PipelineId is a bigint with no foreign key, so nothing in this database checks
                // it.
                RelationalPropertyBuilderExtensions.HasColumnType<long>(b.Property<long>("PipelineId"), "bigint");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("StageId"), "uniqueidentifier");

                b.HasKey("Id");
                b.HasIndex("StageId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ScheduledPipelines");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.SetOfRules", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("UserId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnName<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Model").IsRequired(), "nvarchar(max)"), "Json");

                b.HasKey(new[] { "AppId", "UserId" });
                b.HasIndex(new[] { "UserId" });
                RelationalEntityTypeBuilderExtensions.ToTable(b, "SetOfRules");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier");
                // When not supplied, AppSecret is filled with 40 random bytes hashed with SHA2_512
                // and converted to a hex string with style 2. The 64-byte hash is 128 hex
                // characters, and nvarchar(64) keeps the first 64.
                RelationalPropertyBuilderExtensions.HasDefaultValueSql<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AppSecret").IsRequired().ValueGeneratedOnAdd().HasMaxLength(64), "nvarchar(64)"), "CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DataSourceArgument").HasMaxLength(1024), "nvarchar(1024)");
                RelationalPropertyBuilderExtensions.HasColumnType<long?>(b.Property<long?>("DatasetId"), "bigint");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DbtDatabaseColumns"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("LastExtractionId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("LastIngestionId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("LatestAppliedMapping"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("ProcessTreeId"), "uniqueidentifier");
                // ProjectLocation is required, but it defaults to an empty string when omitted.
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasDefaultValue<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ProjectLocation").IsRequired().ValueGeneratedOnAdd().HasMaxLength(1023), "nvarchar(1023)"), ""), "Location information for DBT project that needs to run for this app.");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SasUri"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("SourceConnectionId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("StageType"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<byte>(b.Property<byte>("Status"), "tinyint");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("SuccessfulIngestionId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("TargetConnectionId"), "uniqueidentifier");
                // TransactionsETag is a plain bigint. Nothing here changes it automatically.
                RelationalPropertyBuilderExtensions.HasColumnType<long>(b.Property<long>("TransactionsETag"), "bigint");

                b.HasKey("Id");
                // LastExtractionId, LastIngestionId and SuccessfulIngestionId are one-to-one
                // links. Each can point to a given row from only one stage, while NULL is allowed
                // on any number of stages.
                RelationalIndexBuilderExtensions.HasFilter(b.HasIndex(new[] { "LastExtractionId" })
                    .IsUnique(), "[LastExtractionId] IS NOT NULL");
                RelationalIndexBuilderExtensions.HasFilter(b.HasIndex(new[] { "LastIngestionId" })
                    .IsUnique(), "[LastIngestionId] IS NOT NULL");
                b.HasIndex("SourceConnectionId");
                RelationalIndexBuilderExtensions.HasFilter(b.HasIndex(new[] { "SuccessfulIngestionId" })
                    .IsUnique(), "[SuccessfulIngestionId] IS NOT NULL");
                b.HasIndex("TargetConnectionId");
                // An app can have at most one stage of each StageType.
                b.HasIndex(new[] { "AppId", "StageType" })
                    .IsUnique();
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Stages");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Id"), "uniqueidentifier"), "Tenant GUID");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("CallBackUrl").HasMaxLength(2000), "nvarchar(2000)"), "Tenant CallBackUrl");
                // LastTenantStatusChanged is set on insert only. Status updates must write it
                // themselves.
                RelationalPropertyBuilderExtensions.HasComment<DateTime>(RelationalPropertyBuilderExtensions.HasDefaultValueSql<DateTime>(RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("LastTenantStatusChanged").ValueGeneratedOnAdd(), "datetime2"), "(getutcdate())"), "Last time the status of the tenant changed");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LicenseConsumptionFailureReason"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("LicenseConsumptionLastUpdate"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LicenseConsumptionStatus"), "int");
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name").IsRequired().HasMaxLength(255), "nvarchar(255)"), "Tenant Name");
                RelationalPropertyBuilderExtensions.HasComment<Guid?>(RelationalPropertyBuilderExtensions.HasColumnType<Guid?>(b.Property<Guid?>("OrganizationId"), "uniqueidentifier"), "Organization GUID");
                RelationalPropertyBuilderExtensions.HasComment<int>(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Status"), "int"), "Tenant Status");
                // SwWarehouse is required and has no default, so tenant creation must supply it.
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SwWarehouse").IsRequired().HasMaxLength(255), "nvarchar(255)"), "Snowflake Warehouse");

                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Tenants");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("TenantId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("UserId"), "uniqueidentifier");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Actions"), "int");

                b.HasKey(new[] { "TenantId", "UserId" });
                b.HasIndex(new[] { "TenantId" }, "IX_TenantPermissions_TenantId");
                b.HasIndex(new[] { "UserId" }, "IX_TenantPermissions_UserId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "TenantPermissions");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TransformationFileRunInfoEntry", b =>
            {
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("AppId"), "uniqueidentifier"), "Identifier of the corresponding app");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FullPath"), "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("LastBuildTimestamp"), "datetime2");

                // There is one run record per file path in each app. FullPath is nvarchar(450) so
                // that it fits in the clustered key.
                b.HasKey("AppId", "FullPath");
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "FullPath"), true);

                RelationalEntityTypeBuilderExtensions.ToTable(b, "TransformationFileRunInfo", (string)null);
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.UserDataEntry", b =>
            {
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("PrincipalId"), "uniqueidentifier"), "Identifier of the Principal owning the value");
                // Key holds an AppId and is the foreign key to ProcessApps, so deleting an app
                // removes every principal's data for it.
                RelationalPropertyBuilderExtensions.HasComment<Guid>(RelationalPropertyBuilderExtensions.HasColumnType<Guid>(b.Property<Guid>("Key"), "uniqueidentifier"), "Key (representing the AppId) used to retrieve the value");
                // The column type is NVARCHAR(MAX) in capitals. The database compares type names
                // case-insensitively, but the model compares them as strings, so a change of case
                // would show up as a model difference.
                RelationalPropertyBuilderExtensions.HasComment<string>(RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Value").IsRequired(), "NVARCHAR(MAX)"), "Any valid JSON");

                b.HasKey(new[] { "PrincipalId", "Key" });
                // The nonclustered key mirrors the membership tables. Key has its own index for
                // the cascade from ProcessApps.
                SqlServerKeyBuilderExtensions.IsClustered(b.HasKey(new[] { "PrincipalId", "Key" }), false);

                b.HasIndex("Key");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "UserData");
            });

            // AgenticProcessApp is stored in the ProcessApps table and is marked by
            // CreatedByService = 1.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.AgenticProcessApp", b =>
            {
                b.HasBaseType("UiPath.ProcessMining.Core.Entities.ProcessApp");
                b.HasDiscriminator().HasValue(1);
            });

            modelBuilder.Entity("RoleMembership", b =>
            {
                // The membership foreign keys use the convention default delete behavior for
                // required keys, which is cascade, so deleting a principal, role or tenant removes
                // its membership rows.
                RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", null)
                    .WithMany()
                    .HasForeignKey("PrincipalId")
                    .IsRequired(), "FK_RoleMemberships_PrincipalId_Principals_Id");

                RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Role", null)
                    .WithMany()
                    .HasForeignKey("RoleId")
                    .IsRequired(), "FK_RoleMemberships_RoleId_Roles_Id");
            });

            modelBuilder.Entity("TenantMembership", b =>
            {
                RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", null)
                    .WithMany()
                    .HasForeignKey("PrincipalId")
                    .IsRequired(), "FK_TenantMemberships_PrincipalId_Principals_Id");

                RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                    .WithMany()
                    .HasForeignKey("TenantId")
                    .IsRequired(), "FK_TenantMemberships_TenantId_Tenants_Id");
            });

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

                // NoAction here avoids a second cascade path, since AppId already cascades from
                // ProcessApps through ConfiguredRestrictedFields. A field that still has
                // assignments cannot be deleted first on its own.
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

                // This composite foreign key requires a protected object row for (AppId,
                // ObjectTableName) before a rule set can refer to it, and deleting that row
                // removes the rule sets.
                b.HasOne("UiPath.ProcessMining.Core.Entities.AppProtectedObject", "AppProtectedObject")
                    .WithMany("ConfiguredSetOfRules")
                    .HasForeignKey("AppId", "ObjectTableName")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("AppProtectedObject");
                b.Navigation("ProcessApp");
            });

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
                b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", null)
                    .WithMany()
                    .HasForeignKey("StageId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // NoAction on TenantId means a tenant that still has configured transactions
                // cannot be deleted until those rows are removed through their stages.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                    .WithMany()
                    .HasForeignKey("TenantId")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Connection", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", null)
                    .WithMany()
                    .HasForeignKey("Tenant")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Extraction", b =>
            {
                // Extractions keep NoAction toward Connections, so a connection that is still
                // referenced by an extraction cannot be deleted.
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

                // AppTenant maps to the Tenant column and uses NoAction, which avoids a second
                // cascade path from Tenants alongside Connections.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
            {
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

                // Deleting a principal sets UserId to null on its edits and publications and keeps
                // the rows. This is why UserId is nullable there.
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

                // NoAction on (AppId, Version) means an edit version that has publications cannot
                // be deleted on its own. When the app is deleted, both tables cascade from
                // ProcessApps.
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
                RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                    .WithMany("MetadataProperties")
                    .HasForeignKey("AppVersionId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired(), "FK_ProcessAppVersionMetadata_AppVersionId_ProcessAppVersion");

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
                // The constraint is named FK_Roles_TenantKey_Tenants_Id even though the column is
                // TenantId. Migrations that touch this key must use this name.
                RelationalForeignKeyBuilderExtensions.HasConstraintName(b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                    .WithMany("Roles")
                    .HasForeignKey("TenantId")
                    .IsRequired(), "FK_Roles_TenantKey_Tenants_Id");

                b.Navigation("Tenant");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ScheduledPipeline", b =>
            {
                // Deleting a stage cascades to its scheduled pipelines. No collection is declared
                // on Stage, so they are reached only from the pipeline side.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Stage", "Stage")
                    .WithMany()
                    .HasForeignKey("StageId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Stage");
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Stage", b =>
            {
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("Stages")
                    .HasForeignKey("AppId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // The last and successful extraction and ingestion links use NoAction so that they
                // do not form a cycle with the cascade from Stages to Extractions and Ingestions.
                // Those rows cannot be deleted while a stage still points to them.
                b.HasOne("UiPath.ProcessMining.Core.Entities.Extraction", "LastExtraction")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastExtractionId")
                    .OnDelete(DeleteBehavior.NoAction);

                b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "LastIngestion")
                    .WithOne()
                    .HasForeignKey("UiPath.ProcessMining.Core.Entities.Stage", "LastIngestionId")
                    .OnDelete(DeleteBehavior.NoAction);

                // Source and target connections use NoAction, so a connection that a stage refers
                // to must be cleared from the stage before it can be deleted.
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
                // UserData rows cascade from ProcessApps through Key, and with no index of their
                // own on AppId, they depend on the Key index for that delete.
                b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                    .WithMany("UserDataEntries")
                    .HasForeignKey("Key")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("App");
            });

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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Principal", b =>
            {
                b.Navigation("Edits");

                b.Navigation("Publications");
            });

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
                b.Navigation("Extractions");

                b.Navigation("Ingestions");
            });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
            {
                b.Navigation("Permissions");

                b.Navigation("Roles");
            });
        }
    }
}
