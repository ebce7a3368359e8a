/*
 * Adds a required Description column of up to 1024 characters to the ConfiguredSetOfRules table,
 * and records the full metadata schema as it stands once that column exists. Up creates the column
 * with an empty-string default so that rows already in the table meet the NOT NULL rule. Down
 * removes the column again and discards any descriptions written since. BuildTargetModel makes no
 * schema change: Entity Framework migrations read it to learn the resulting model. It first
 * declares each entity's columns, keys and indexes by string name, then wires the relationships
 * between them, then registers the remaining collection navigations.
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
    /// The DbContext attribute ties the migration to MetadataDbContext, and the Migration attribute
    /// gives the identifier that the migrations history table records. Migrations are applied in
    /// the order of that identifier, so changing it changes where this step falls and whether a
    /// database that already ran it sees it as pending.
    /// </summary>
    [DbContext(typeof(MetadataDbContext))]
    [Migration("20230117104725_AddSetOfRulesDescription")]
    public class AddSetOfRulesDescription : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A NOT NULL column added to a table that may already hold rows needs a value for
            // those rows. The empty-string default fills them, so an existing set of rules reads
            // back with Description equal to "" instead of making the ALTER fail. Both the type
            // and maxLength say 1024, which matches the Description declared for
            // ConfiguredSetOfRules in BuildTargetModel.
            migrationBuilder.AddColumn<string>(
                name: "Description",
                table: "ConfiguredSetOfRules",
                type: "nvarchar(1024)",
                maxLength: 1024,
                nullable: false,
                defaultValue: "");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses every stored description. Running Up again afterwards
            // brings the column back with "" in each row, not the earlier text.
            migrationBuilder.DropColumn(
                name: "Description",
                table: "ConfiguredSetOfRules");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The ProductVersion annotation records which Entity Framework build produced the
            // model. MaxIdentifierLength of 128 is the SQL Server limit on object names, and
            // migrations use it when they shorten generated key, index and constraint names.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the default value generation for integer keys in the
            // model. This is why the int keys below marked ValueGeneratedOnAdd get their values
            // assigned by the database.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Entity types are named by string rather than by CLR type, so this recorded model
            // does not shift when the entity classes change. This one is the key-storage row used
            // by ASP.NET Core Data Protection's Entity Framework store.
            modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
                {
                    // The property is Id in code, but the column is IntId, so raw SQL must use
                    // IntId. Because the column is an identity, inserts leave the value to the
                    // database.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("IntId")
                        .UseIdentityColumn();

                    b.Property<string>("FriendlyName")
                        .HasColumnType("nvarchar(max)");

                    // Neither Xml nor FriendlyName is marked IsRequired, so both columns accept
                    // NULL.
                    b.Property<string>("Xml")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("DataProtectionKeys");
                });

            // RoleMembership and TenantMembership carry no namespace and hold only their two key
            // columns. They are plain link rows between Principal and Role or Tenant, and their
            // foreign keys are declared further down.
            modelBuilder.Entity("RoleMembership", b =>
                {
                    b.Property<Guid>("PrincipalId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Principal GUID");

                    b.Property<Guid>("RoleId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Role GUID");

                    // The composite key makes each principal-role pair unique. Adding a principal
                    // to the same role twice fails with a key violation instead of creating a
                    // duplicate row.
                    b.HasKey("PrincipalId", "RoleId");

                    // The primary key is created as a nonclustered index rather than the default
                    // clustered one.
                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("PrincipalId", "RoleId"), false);

                    // The primary key leads with PrincipalId, so a lookup of all members of a role
                    // by RoleId alone cannot seek on it. This separate index serves that lookup
                    // and the RoleId foreign key.
                    b.HasIndex("RoleId");

                    // A null schema places the table in the default schema of the connection.
                    b.ToTable("RoleMemberships", (string)null);
                });

            // Has the same shape as RoleMembership but links principals to tenants: a unique
            // nonclustered pair key, plus a TenantId index for lookups by tenant.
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

            // Entity, Tenant and User are plain GUID columns with no foreign key declared for
            // Audit anywhere in this model. Audit rows therefore survive the deletion of whatever
            // they point at, and the schema does not check that those GUIDs exist.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
                {
                    // When an insert leaves Timestamp unset, the server fills it with its own
                    // current UTC time. The recorded time therefore reflects the database clock,
                    // not the caller's clock.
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

                    // The clustered key leads with Timestamp, so rows are stored in time order and
                    // a scan over a period reads neighbouring pages. Id is added to the key
                    // because two entries can carry the same timestamp.
                    b.HasKey("Timestamp", "Id");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("Timestamp", "Id"));

                    b.ToTable("Audit", (string)null);
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.BackgroundJob", b =>
                {
                    b.Property<string>("BackgroundJobIdentifier")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)")
                        .HasComment("Identifier on behalf of which we are recording scan timestamp");

                    // An insert that omits ScanTimestamp gets the server's current UTC time. A job
                    // recording a scan can therefore leave the value unset and let the database
                    // stamp it.
                    b.Property<DateTime>("ScanTimestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())")
                        .HasComment("Timestamp of last scan");

                    b.ToTable("BackgroundJobs");
                });

            // The composite key allows one row per app and assignee. Changing what an assignee may
            // do on an app means updating the int in Actions, not adding another row.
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

                    // The index names are given explicitly so they do not depend on naming
                    // conventions. The AppId index serves deletes cascading from ProcessApp, and
                    // the AssigneeId index serves deletes cascading from Principal.
                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AppId");

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredProcessAppPermissions_AssigneeId");

                    b.ToTable("ConfiguredProcessAppPermissions");
                });

            // A restricted field is identified by its app together with a field id of up to 255
            // characters. Because that pair is the key, a given field id can appear only once per
            // app.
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

            // An assignment links one restricted field of an app to one assignee, and the
            // three-column key makes each such triple unique. AppId and FieldId also form the
            // foreign key to ConfiguredRestrictedField that is declared further down.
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

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier");

                    // Matches what Up creates: the value is required and holds at most 1024
                    // characters. Rows that existed before the upgrade hold "".
                    b.Property<string>("Description")
                        .IsRequired()
                        .HasMaxLength(1024)
                        .HasColumnType("nvarchar(1024)");

                    // The Model property is stored in a column named Json, so SQL that reads the
                    // rules must use Json, not Model.
                    b.Property<string>("Model")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("Json");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.HasKey("Id");

                    // An app can hold several sets of rules, but no two with the same name. For
                    // example, a second set named "Default" for the same app fails on insert,
                    // while "Default" under another app is accepted.
                    b.HasIndex("AppId", "Name")
                        .IsUnique();

                    b.ToTable("ConfiguredSetOfRules");
                });

            // Assigns a configured set of rules to a principal, and the key allows each assignee
            // only once per set. The key leads with SetOfRulesId, so a separate AssigneeId index
            // serves finding every set given to one assignee.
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

            // Tenant-level permissions keyed by tenant and assignee, with Actions held as an int
            // for each pair. Unlike the other configured permission tables, the assignee here is a
            // Role, as the relationship further down shows.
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

                    b.HasIndex("AssigneeId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_AssigneeId");

                    b.HasIndex("TenantId")
                        .HasDatabaseName("IX_ConfiguredTenantPermissions_TenantId");

                    b.ToTable("ConfiguredTenantPermissions");
                });

            // One row per ingestion of an app. FailureReason, DetailsJson and Kpis carry the
            // outcome. LastUpdated has no default, so whoever writes the row must set it.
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

                    // The server computes and persists IsSuccessful from FailureReason. A row
                    // whose FailureReason is NULL gets 1, and any non-null reason, even an empty
                    // string, gets 0. Setting or clearing FailureReason therefore flips the flag
                    // without the application writing it.
                    b.Property<bool>("IsSuccessful")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("bit")
                        .HasComputedColumnSql("CAST(IIF([FailureReason] IS NULL, 1, 0) AS BIT) PERSISTED");

                    b.Property<string>("Kpis")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime>("LastUpdated")
                        .HasColumnType("datetime2");

                    b.HasKey("Id");

                    // The index columns follow the shape of a search for one app's ingestions
                    // filtered by outcome and ordered by LastUpdated, such as finding its latest
                    // successful ingestion.
                    b.HasIndex("AppId", "IsSuccessful", "LastUpdated");

                    // FailureReason, DetailsJson and Kpis are included in the index leaf pages, so
                    // such a search can return them without a lookup into the table for each row.
                    // In exchange, any change to those columns also rewrites the index entries.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("AppId", "IsSuccessful", "LastUpdated"), new[] { "FailureReason", "DetailsJson", "Kpis" });

                    b.ToTable("Ingestions");
                });

            // A KPI row belongs to one ingestion and is keyed by ingestion and KPI name, so each
            // name appears once per ingestion. AppId is stored alongside with no relationship
            // declared for it.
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

                    // Value is a sql_variant mapped to object, so the .NET type read back depends
                    // on the SQL base type that was stored. Callers must check the runtime type
                    // rather than assume one.
                    b.Property<object>("Value")
                        .HasColumnType("sql_variant")
                        .HasComment("value of the kpi");

                    b.HasKey("IngestionId", "Key");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("IngestionId", "Key"), false);

                    b.ToTable("Kpis");
                });

            // Principal is the common target for the membership, permission, restricted-field,
            // rules, edit, publication and user-data tables. Type is an int that tells the kinds
            // of principal apart.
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

            // Ten tables in this model reference ProcessApp with cascading deletes. Json holds the
            // app definition, and several of the columns below are derived from it by the server.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("AppTypeKey")
                        .IsRequired()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)");

                    // If an insert leaves AppTypeVersion unset, the database default supplies "".
                    // The required, non-null rule is still met.
                    b.Property<string>("AppTypeVersion")
                        .IsRequired()
                        .ValueGeneratedOnAdd()
                        .HasMaxLength(1023)
                        .HasColumnType("nvarchar(1023)")
                        .HasDefaultValue("");

                    // SQL Server computes Description from the Json column with JSON_VALUE at
                    // $.summary.description and persists it, which is what the true argument asks
                    // for. For Json {"summary":{"description":"Orders"}} the column reads
                    // "Orders". If the path is missing or points at an object or array, JSON_VALUE
                    // in its default lax mode yields NULL.
                    b.Property<string>("Description")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.description')", true);

                    b.Property<bool>("DevMode")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasComment("If DevMode set to true the Application used as development environment");

                    // FailedIngestionId and SuccessfulIngestionId are optional pointers from an
                    // app to particular ingestion rows. The unique indexes on them further down
                    // apply only to non-null values.
                    b.Property<Guid?>("FailedIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Json")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Kpi1Name and Kpi2Name follow the same pattern as Description, reading
                    // $.summary.kpi1name and $.summary.kpi2name from Json. JSON paths in SQL
                    // Server are case-sensitive, so a key spelled "Kpi1Name" in the document
                    // leaves the column NULL.
                    b.Property<string>("Kpi1Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi1name')", true);

                    b.Property<string>("Kpi2Name")
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("nvarchar(max)")
                        .HasComputedColumnSql("JSON_VALUE(Json,'$.summary.kpi2name')", true);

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

                    // Status is a tinyint mapped to byte, so it holds values from 0 to 255.
                    b.Property<byte>("Status")
                        .HasColumnType("tinyint");

                    b.Property<Guid?>("SuccessfulIngestionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("Tenant")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    // The filter on NULL lets any number of apps have no failed ingestion. It
                    // still forbids two apps from pointing at the same ingestion row. A plain
                    // unique index in SQL Server would allow only one NULL.
                    b.HasIndex("FailedIngestionId")
                        .IsUnique()
                        .HasFilter("[FailedIngestionId] IS NOT NULL");

                    b.HasIndex("SuccessfulIngestionId")
                        .IsUnique()
                        .HasFilter("[SuccessfulIngestionId] IS NOT NULL");

                    // Serves listing the apps that belong to one tenant.
                    b.HasIndex("Tenant")
                        .HasDatabaseName("IX_ProcessApps_Tenant");

                    // Rejects a second app with the same name in the same tenant, while the same
                    // name in another tenant is accepted.
                    b.HasIndex("Tenant", "Name")
                        .IsUnique()
                        .HasDatabaseName("UQ_UniqueAppName");

                    b.ToTable("ProcessApps");
                });

            // Each edit to an app is a row keyed by app and Version. The key is clustered, so an
            // app's edits are stored together in Version order.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Version is an IDENTITY column, so the database draws it from one counter
                    // shared by all apps. If app A's edit gets 1, app B's next edit gets 2 and A's
                    // following edit gets 3, then A's versions are 1 and 3: they rise but leave
                    // gaps.
                    b.Property<int>("Version")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .UseIdentityColumn();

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

                    // UserId is nullable because deleting the principal sets it to NULL, which
                    // keeps the edit row.
                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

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

                    b.HasIndex("AppId")
                        .HasDatabaseName("IX_ProcessAppPermissions_AppId");

                    b.HasIndex("UserId")
                        .HasDatabaseName("IX_ProcessAppPermissions_UserId");

                    b.ToTable("ProcessAppPermissions");
                });

            // A publication uses the same key (AppId, Version) as ProcessAppEdit, and that pair is
            // also its foreign key to the edit. Only a version that exists as an edit can be
            // published, and each edit can be published at most once.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    b.Property<Guid>("AppId")
                        .HasColumnType("uniqueidentifier")
                        .HasComment("Identifier of the corresponding app");

                    // Version is not generated here. It has to equal the Version of the edit being
                    // published, or the foreign key to the edit fails.
                    b.Property<int>("Version")
                        .HasColumnType("int");

                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("(getutcdate())");

                    b.Property<Guid?>("UserId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("AppId", "Version");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppId", "Version"));

                    b.HasIndex("UserId");

                    // The entity is ProcessAppPublication, but its table is
                    // ProcessAppPublishHistory, so raw SQL must use the table name.
                    b.ToTable("ProcessAppPublishHistory");
                });

            // Holds the published versions of an app type for each tenant. The clustered key
            // (AppTypeKey, Tenant, PublishTime) keeps each app type's versions together in publish
            // order.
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

                    // PublishTime defaults to the server's UTC time and is part of the key. Two
                    // publishes for the same app type and tenant that receive the same GETUTCDATE
                    // value would produce the same key.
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

                    // SampleDataReady starts as false when an insert leaves it unset.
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

                    // VersionIsCurrent is a plain bit with no default and no constraint. Keeping a
                    // single current row per app type and tenant is therefore up to the code that
                    // writes these rows. The IX_ProcessAppActiveVersions index serves looking up
                    // that row.
                    b.Property<bool>("VersionIsCurrent")
                        .HasColumnType("bit");

                    b.HasKey("AppTypeKey", "Tenant", "PublishTime");

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime"));

                    b.HasIndex("AppTypeKey", "Tenant", "VersionIsCurrent")
                        .HasDatabaseName("IX_ProcessAppActiveVersions");

                    // Makes the Version string unique for each app type and tenant. Publishing
                    // "1.0" twice for the same pair fails, even when the two rows carry different
                    // publish times.
                    b.HasIndex("AppTypeKey", "Tenant", "Version")
                        .IsUnique()
                        .HasDatabaseName("UQ_ProcessAppVersion");

                    b.ToTable("ProcessAppVersions");
                });

            // Key-value metadata for one published version. The first three key columns repeat the
            // version's key and form its foreign key, and PropertyName completes the key, so each
            // property appears once per version.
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

                    // Unlike in ProcessAppVersion, PublishTime has no default here. It must equal
                    // the parent version's PublishTime exactly for the three-column foreign key to
                    // match.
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

                    SqlServerKeyBuilderExtensions.IsClustered(b.HasKey("AppTypeKey", "Tenant", "PublishTime", "PropertyName"));

                    b.HasIndex("AppTypeKey", "Tenant", "PublishTime")
                        .HasDatabaseName("IX_ProcessAppVersionPKs");

                    b.ToTable("ProcessAppVersionMetadata");
                });

            // Per-user field restriction keyed by app, field id and user, with UserId pointing at
            // Principal. The configured variant instead splits the field and its assignees into
            // two tables.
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

            // A role belongs to a tenant through TenantId. Name is required but has no unique
            // index in this model, so two roles in one tenant may share a name.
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

                    b.ToTable("Roles");
                });

            // The key (AppId, UserId) allows at most one rules model per user per app. As with
            // ConfiguredSetOfRules, the model text is stored in the Json column.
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

            // Tenant names are required but have no unique index in this model.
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

            // Per-user tenant permissions keyed by tenant and user, with an int Actions value.
            // Unlike in ConfiguredTenantPermission, the user here points at Principal rather than
            // at Role.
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

                    b.ToTable("TenantPermissions");
                });

            // A key-value store for each principal. Each principal holds at most one value per
            // Key, and the value is unrestricted NVARCHAR(MAX) text.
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

            // Relationships are declared in a second pass, after every entity exists in the model,
            // so each HasOne can refer to a target declared anywhere above. Both foreign keys of
            // RoleMembership are required and carry explicit constraint names.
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

            // Deleting either the app or the assignee principal removes the matching permission
            // rows through the database cascade.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany()
                        .HasForeignKey("AppId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                        .WithMany()
                        .HasForeignKey("AssigneeId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("App");

                    b.Navigation("Assignee");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("ConfiguredRestrictedFields")
                        .HasForeignKey("AppId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("App");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedFieldAssignment", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("ConfiguredRestrictedFieldAssignments")
                        .HasForeignKey("AppId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                        .WithMany()
                        .HasForeignKey("AssigneeId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    // This relationship uses the composite (AppId, FieldId) and shares AppId with
                    // the App relationship. The assignment and its restricted field both already
                    // cascade from the same ProcessApp. A cascade here would give SQL Server two
                    // cascade paths into one table, which it refuses to create. With NoAction,
                    // deleting a restricted field that still has assignments fails until those
                    // assignments are removed.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredRestrictedField", "RestrictedField")
                        .WithMany("Assignments")
                        .HasForeignKey("AppId", "FieldId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.NoAction);

                    b.Navigation("App");

                    b.Navigation("Assignee");

                    b.Navigation("RestrictedField");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", b =>
                {
                    // Deleting an app removes its configured sets of rules, and through the next
                    // block it also removes their assignments.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                        .WithMany("ConfiguredSetOfRules")
                        .HasForeignKey("AppId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("ProcessApp");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRulesAssignment", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "Assignee")
                        .WithMany()
                        .HasForeignKey("AssigneeId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    // Removing a set of rules removes the records of who it was assigned to.
                    // Removing a principal removes that principal's assignments.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ConfiguredSetOfRules", "SetOfRules")
                        .WithMany("Assignments")
                        .HasForeignKey("SetOfRulesId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Assignee");

                    b.Navigation("SetOfRules");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
                {
                    // The assignee of a configured tenant permission is a Role. Deleting either
                    // the role or the tenant removes the permission rows.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Role", "Assignee")
                        .WithMany()
                        .HasForeignKey("AssigneeId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany()
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Assignee");

                    b.Navigation("Tenant");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Ingestion", b =>
                {
                    // Ingestions cascade from their app, and Kpi rows cascade from their
                    // ingestion. Deleting an app therefore clears its ingestions and their KPIs
                    // through the database.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Ingestions")
                        .HasForeignKey("AppId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("App");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Ingestion", "Ingestion")
                        .WithMany()
                        .HasForeignKey("IngestionId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Ingestion");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
                {
                    // The app's pointers to its failed and successful ingestion use NoAction.
                    // Ingestion already cascades from ProcessApp, and a cascade back would form a
                    // cycle that SQL Server rejects. As a result, an ingestion that an app still
                    // points at cannot be deleted until that pointer is cleared or changed.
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
                    // Edits are deleted along with their app.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Edits")
                        .HasForeignKey("AppId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting the principal who made an edit only sets UserId to NULL, so the
                    // edit history outlives the principal.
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
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("App");

                    b.Navigation("User");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                        .WithMany("Publications")
                        .HasForeignKey("AppId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    // The one-to-one link to the edit reuses the publication's whole key as its
                    // foreign key. NoAction avoids a second cascade path, since both the edit and
                    // the publication already cascade from the app. Deleting an edit that has been
                    // published fails until its publication row is removed.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", "Edit")
                        .WithOne("Publication")
                        .HasForeignKey("UiPath.ProcessMining.Core.Entities.ProcessAppPublication", "AppId", "Version")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.NoAction);

                    // As with edits, deleting a principal leaves its publications in place with
                    // UserId set to NULL.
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
                    // The three-column foreign key targets the version's primary key, so deleting
                    // a published version also deletes all of its metadata rows.
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", "ProcessAppVersion")
                        .WithMany("MetadataProperties")
                        .HasForeignKey("AppTypeKey", "Tenant", "PublishTime")
                        .HasConstraintName("FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("ProcessAppVersion");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.RestrictedField", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "ProcessApp")
                        .WithMany("RestrictedFields")
                        .HasForeignKey("AppId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("ProcessApp");

                    b.Navigation("User");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Role", b =>
                {
                    // The constraint name mentions TenantKey although the column is TenantId.
                    // Scripts that drop or alter the constraint must use the name exactly as
                    // written.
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
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("ProcessApp");

                    b.Navigation("User");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.TenantPermission", b =>
                {
                    b.HasOne("UiPath.ProcessMining.Core.Entities.Tenant", "Tenant")
                        .WithMany("Permissions")
                        .HasForeignKey("TenantId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("UiPath.ProcessMining.Core.Entities.Principal", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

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
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Principal");
                });

            // The remaining blocks only register the principal-side collection navigations of
            // relationships already configured above. They add no columns, keys or constraints.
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

            // ProcessApp lists the nine collections that point back to it. FailedIngestion and
            // SuccessfulIngestion were registered earlier as single references.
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

            // Publication is a single reference, not a collection, which matches the one-to-one
            // configured from the ProcessAppPublication side.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
                {
                    b.Navigation("Publication");
                });

            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
                {
                    b.Navigation("MetadataProperties");
                });

            // Tenant exposes only Permissions and Roles. ConfiguredTenantPermission and
            // TenantMembership were configured with no navigation back onto Tenant.
            modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Tenant", b =>
                {
                    b.Navigation("Permissions");

                    b.Navigation("Roles");
                });
#pragma warning restore 612, 618
        }
    }
}
