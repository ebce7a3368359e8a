using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Migrations;

/// <summary>
/// The snapshot in BuildTargetModel must describe the model as it stands after Up. The next
/// migration is diffed against it, so editing it by hand changes what later migrations generate.
/// </summary>
[DbContext(typeof(MetadataDbContext))]
[Migration("20220502111915_SetSwAccountDefaultValue")]
public class SetSwAccountDefaultValue : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // No oldNullable is given, so the column was already NOT NULL and Up only adds a default
        // of "". Inserts that omit SwAccount then store "" instead of failing.
        migrationBuilder.AlterColumn<string>(
            name: "SwAccount",
            table: "Tenants",
            type: "nvarchar(255)",
            maxLength: 255,
            nullable: false,
            defaultValue: "",
            comment: "Snowflake Account",
            oldClrType: typeof(string),
            oldType: "nvarchar(255)",
            oldMaxLength: 255,
            oldComment: "Snowflake Account");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down drops only the default and keeps the column NOT NULL. After rolling back, an insert
        // that leaves SwAccount out is rejected, and rows that got "" from the default keep it.
        migrationBuilder.AlterColumn<string>(
            name: "SwAccount",
            table: "Tenants",
            type: "nvarchar(255)",
            maxLength: 255,
            nullable: false,
            comment: "Snowflake Account",
            oldClrType: typeof(string),
            oldType: "nvarchar(255)",
            oldMaxLength: 255,
            oldDefaultValue: "",
            oldComment: "Snowflake Account");
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // These annotations record the EF tooling state and SQL Server's 128-character identifier
        // limit. They are used when later migrations are generated.
        modelBuilder
            .HasAnnotation("ProductVersion", "6.0.2")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Integer keys set up with UseIdentityColumn become IDENTITY(1,1) columns filled in by SQL
        // Server.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

        modelBuilder.Entity("Microsoft.AspNetCore.DataProtection.EntityFrameworkCore.DataProtectionKey", b =>
        {
            // The CLR property Id is stored in a column named IntId. Queries written in raw SQL
            // must use IntId.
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

        modelBuilder.Entity("RoleMembership", b =>
        {
            b.Property<Guid>("PrincipalId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Principal GUID");

            b.Property<Guid>("RoleId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Role GUID");

            b.HasKey("PrincipalId", "RoleId");

            // This repeats the key declared just above and only adds the clustering setting, so
            // the columns must match exactly. A non-clustered primary key leaves the table free to
            // use a different clustered index.
            b.HasKey("PrincipalId", "RoleId")
                .IsClustered(false);

            b.HasIndex("RoleId");

            b.ToTable("RoleMemberships", (string)null);
        });

        modelBuilder.Entity("TenantMembership", b =>
        {
            b.Property<Guid>("PrincipalId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Principal GUID");

            b.Property<Guid>("TenantId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Tenant GUID");

            b.HasKey("PrincipalId", "TenantId");

            b.HasKey("PrincipalId", "TenantId")
                .IsClustered(false);

            b.HasIndex("TenantId");

            b.ToTable("TenantMemberships", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Audit", b =>
        {
            // Timestamp comes first in the clustered key, so audit rows are stored in time order.
            // Id only breaks ties between rows with the same UTC timestamp.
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

            // Clustered on (Timestamp, Id), so new audit rows are appended at the end of the
            // index.
            b.HasKey("Timestamp", "Id")
                .IsClustered();

            b.ToTable("Audit", (string)null);
        });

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

            // No key is configured for BackgroundJobs in this snapshot, so EF treats it as
            // keyless. Rows can be read but not tracked for update through the context.
            b.ToTable("BackgroundJobs", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            b.HasKey("AppId", "AssigneeId");

            b.HasKey("AppId", "AssigneeId")
                .IsClustered(false);

            // These single-column indexes back lookups and cascade deletes by either side of the
            // composite key.
            b.HasIndex(new[] { "AppId" }, "IX_ConfiguredProcessAppPermissions_AppId");

            b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredProcessAppPermissions_AssigneeId");

            b.ToTable("ConfiguredProcessAppPermissions", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredTenantPermission", b =>
        {
            b.Property<Guid>("TenantId")
                .HasColumnType("uniqueidentifier");

            b.Property<Guid>("AssigneeId")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Actions")
                .HasColumnType("int");

            b.HasKey("TenantId", "AssigneeId");

            b.HasKey("TenantId", "AssigneeId")
                .IsClustered(false);

            b.HasIndex(new[] { "AssigneeId" }, "IX_ConfiguredTenantPermissions_AssigneeId");

            b.HasIndex(new[] { "TenantId" }, "IX_ConfiguredTenantPermissions_TenantId");

            b.ToTable("ConfiguredTenantPermissions", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.Kpi", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Identifier of the corresponding app");

            b.Property<string>("Key")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("name of the kpi");

            // sql_variant lets each KPI hold a number, string or date in one column. Key has a 255
            // limit because it is part of the primary key.
            b.Property<object>("Value")
                .HasColumnType("sql_variant")
                .HasComment("value of the kpi");

            b.HasKey("AppId", "Key");

            b.HasKey("AppId", "Key")
                .IsClustered(false);

            b.ToTable("Kpis", (string)null);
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

            b.ToTable("Principals", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessApp", b =>
        {
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier");

            b.Property<string>("AppTypeKey")
                .IsRequired()
                .HasMaxLength(1023)
                .HasColumnType("nvarchar(1023)");

            // Description, Kpi1Name and Kpi2Name are computed from Json on every write and read
            // back by EF. Writes to them are never stored. If Json is null, or the path is
            // missing, they are null.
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

            // The SAS URL is stored as text that the comment marks as encrypted. The column does
            // not encrypt it.
            b.Property<string>("SasUri")
                .HasColumnType("nvarchar(max)")
                .HasComment("App Container SAS Url (encrypted)");

            b.Property<byte>("Status")
                .HasColumnType("tinyint");

            b.Property<Guid>("Tenant")
                .HasColumnType("uniqueidentifier");

            b.Property<int>("Type")
                .HasColumnType("int");

            // Version is a concurrency token. An UPDATE or DELETE includes the loaded value in its
            // WHERE clause, so a row changed in between makes SaveChanges throw a concurrency
            // exception. New rows get 'no-version-set' from the store when no value is supplied.
            b.Property<string>("Version")
                .IsRequired()
                .IsConcurrencyToken()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasDefaultValueSql("(N'no-version-set')")
                .ValueGeneratedOnAdd();

            b.HasKey("Id");

            b.HasIndex(new[] { "Tenant" }, "IX_ProcessApps_Tenant");

            // An app name must be unique within its tenant. The same name may appear in different
            // tenants.
            b.HasIndex(new[] { "Tenant", "Name" }, "UQ_UniqueAppName")
                .IsUnique();

            b.ToTable("ProcessApps", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppEdit", b =>
        {
            b.Property<Guid>("AppId")
                .HasColumnType("uniqueidentifier")
                .HasComment("Identifier of the corresponding app");

            // Version is an identity column, so it grows across all apps rather than per app.
            // Together with AppId it still forms a unique clustered key.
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

            b.Property<Guid>("UserId")
                .HasColumnType("uniqueidentifier");

            b.HasKey("AppId", "Version");

            b.HasKey("AppId", "Version")
                .IsClustered();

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
                .HasColumnType("uniqueidentifier")
                .HasComment("Identifier of the corresponding app");

            b.Property<int>("Version")
                .HasColumnType("int");

            b.Property<string>("Description")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Description of the app publication")
                .HasDefaultValue("")
                .ValueGeneratedOnAdd();

            b.Property<DateTime>("Timestamp")
                .ValueGeneratedOnAdd()
                .HasColumnType("datetime2")
                .HasDefaultValueSql("(getutcdate())");

            b.Property<Guid>("UserId")
                .HasColumnType("uniqueidentifier");

            b.HasKey("AppId", "Version");

            b.HasKey("AppId", "Version")
                .IsClustered();

            b.HasIndex("UserId");

            b.ToTable("ProcessAppPublishHistory", (string)null);
        });

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ProcessAppVersion", b =>
        {
            b.Property<string>("AppTypeKey")
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasComment("Process app unique code (AppType)");

            b.Property<int>("MajorVersion")
                .HasColumnType("int");

            b.Property<int>("MinorVersion")
                .HasColumnType("int");

            b.Property<int>("PatchVersion")
                .HasColumnType("int");

            b.Property<Guid>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("uniqueidentifier");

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

            b.Property<string>("Model")
                .IsRequired()
                .HasColumnType("nvarchar(max)");

            // HasMaxLength(4096) is checked only by EF validation. The column itself is
            // nvarchar(max), so SQL Server does not enforce the limit.
            b.Property<string>("ReleaseNotes")
                .IsRequired()
                .HasMaxLength(4096)
                .HasColumnType("nvarchar(max)")
                .HasComment("What is new in this app version");

            b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id");

            b.HasKey("AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion", "Id")
                .IsClustered();

            // The unique index allows one row per AppTypeKey and version triple, even though Id is
            // also part of the clustered key. Inserting the same version twice fails on this
            // index.
            b.HasIndex(new[] { "AppTypeKey", "MajorVersion", "MinorVersion", "PatchVersion" }, "UQ_ProcessAppVersion")
                .IsUnique();

            b.ToTable("ProcessAppVersions", (string)null);
        });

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

            // This unique index duplicates the primary key column. It creates a separate index
            // with the same uniqueness rule.
            b.HasIndex(new[] { "Id" }, "IX_Roles_Id")
                .IsUnique();

            b.ToTable("Roles", (string)null);
        });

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

            // Must stay in step with Up. ValueGeneratedOnAdd with an empty-string default means EF
            // leaves the column out of an INSERT when the property holds the CLR default, null.
            // The store default "" is then used, and "" is what reads back.
            b.Property<string>("SwAccount")
                .IsRequired()
                .HasMaxLength(255)
                .HasColumnType("nvarchar(255)")
                .HasDefaultValue("")
                .HasComment("Snowflake Account")
                .ValueGeneratedOnAdd();

            // SwWarehouse is required but has no default. Every insert must supply it.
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

        modelBuilder.Entity("RoleMembership", b =>
        {
            // No navigation is named, so the membership tables have no CLR type and are only link
            // rows. No OnDelete is given, so EF's convention for required relations applies.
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

        modelBuilder.Entity("UiPath.ProcessMining.Core.Entities.ConfiguredProcessAppPermission", b =>
        {
            b.HasOne("UiPath.ProcessMining.Core.Entities.ProcessApp", "App")
                .WithMany()
                .HasForeignKey("AppId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            // Deleting a principal cascades to the permission, edit and publication rows that
            // reference it through this kind of relation.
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
            // The assignee of a configured tenant permission is a Role, not a Principal. Deleting
            // the role removes its permission rows.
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
            // Deleting an app cascades to its KPIs, edits, permissions and publications through
            // these required relations.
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

            // The publication shares its key (AppId, Version) with the edit it publishes, so a
            // publication can exist only for an existing edit. NoAction is used because both rows
            // already cascade from ProcessApp. A second cascade path to the same table is rejected
            // by SQL Server.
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
            // No OnDelete is set here, unlike the cascades around it. The constraint name must
            // match the existing database name, or a later diff will rename it.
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
#pragma warning restore 612, 618
    }
}
