/*
 * Rekeys process app versions away from publish time: Up moves ProcessAppVersions to a single Id
 * key and ProcessAppVersionMetadata to (AppVersionId, PropertyName), linked by a cascading foreign
 * key on AppVersionId, and Down restores the composite (AppTypeKey, Tenant, PublishTime) keys.
 * Each direction first drops the foreign key, because it depends on the principal primary key,
 * then swaps keys and indexes, and adds the new foreign key last, once its principal key exists.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class RemovePublishTimeUniqueness : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            //Drop foreign key from metadata to app versions
            migrationBuilder.DropForeignKey(
                name: "FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion",
                table: "ProcessAppVersionMetadata");

            //Drop all PK's
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppVersions",
                table: "ProcessAppVersions");

            // The metadata key is dropped with the version key so both tables can be rekeyed
            // around AppVersionId instead of the publish-time columns.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppVersionMetadata",
                table: "ProcessAppVersionMetadata");
            
            //Drop index on ProcessAppVersionMetadata
            migrationBuilder.DropIndex(
                name: "IX_ProcessAppVersionPKs",
                table: "ProcessAppVersionMetadata");

            //Create new PK's
            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppVersions",
                table: "ProcessAppVersions",
                column: "Id")
                .Annotation("SqlServer:Clustered", false);

            // The key allows one row per property name per version, so duplicate property names
            // for one AppVersionId would make this step fail. It can be clustered because the old
            // clustered key was dropped above.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppVersionMetadata",
                table: "ProcessAppVersionMetadata",
                columns: new[] {"AppVersionId", "PropertyName"})
                .Annotation("SqlServer:Clustered", true);

            //Create indexes on PublishTime to keep IX_ProcessAppVersion_AppTypeKey_PublishTime
            migrationBuilder.CreateIndex(
                name: "IX_ProcessAppVersion_AppTypeKey_PublishTime",
                table: "ProcessAppVersions",
                column: "PublishTime");

            //Create index on AppTypeKey and Tenant to keep IX_ProcessAppVersion_AppTypeKey_Tenant
            migrationBuilder.CreateIndex(
                name: "IX_ProcessAppVersion_AppTypeKey_Tenant",
                table: "ProcessAppVersions",
                columns: new[] {"AppTypeKey", "Tenant"})
                .Annotation("SqlServer:Clustered", true);

            //Create index on ProcessAppVersionMetadata table
            migrationBuilder.CreateIndex(
                name: "IX_ProcessAppVersionClusters",
                table: "ProcessAppVersionMetadata",
                columns: new[] {"AppTypeKey", "Tenant"});
            
            //Add foreign key from metadata to app versions
            migrationBuilder.AddForeignKey(
                name: "FK_ProcessAppVersionMetadata_AppVersionId_ProcessAppVersion",
                table: "ProcessAppVersionMetadata",
                column: "AppVersionId",
                principalTable: "ProcessAppVersions",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drop this first, because it references PK_ProcessAppVersions on Id, which is dropped
            // next.
            migrationBuilder.DropForeignKey(
                name: "FK_ProcessAppVersionMetadata_AppVersionId_ProcessAppVersion",
                table: "ProcessAppVersionMetadata");
            
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppVersions",
                table: "ProcessAppVersions");

            // Dropping these two indexes frees SQL Server's single clustered-index slot, which the
            // restored clustered primary key below needs.
            migrationBuilder.DropIndex(
                name: "IX_ProcessAppVersion_AppTypeKey_PublishTime",
                table: "ProcessAppVersions");

            migrationBuilder.DropIndex(
                name: "IX_ProcessAppVersion_AppTypeKey_Tenant",
                table: "ProcessAppVersions");

            // The metadata key is dropped after its foreign key and before its composite form is
            // restored.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppVersionMetadata",
                table: "ProcessAppVersionMetadata");

            migrationBuilder.DropIndex(
                name: "IX_ProcessAppVersionClusters",
                table: "ProcessAppVersionMetadata");

            // Existing rows must be unique on (AppTypeKey, Tenant, PublishTime); two versions of
            // one app type and tenant with the same publish time make this step fail.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppVersions",
                table: "ProcessAppVersions",
                columns: new[] {"AppTypeKey", "Tenant", "PublishTime"})
                .Annotation("SqlServer:Clustered", true);

            // Adding PublishTime to the key brings back one row per property name for each
            // (AppTypeKey, Tenant, PublishTime) version.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppVersionMetadata",
                table: "ProcessAppVersionMetadata",
                columns: new[] {"AppTypeKey", "Tenant", "PublishTime", "PropertyName"})
                .Annotation("SqlServer:Clustered", true);

            // Restores the index on the foreign key's columns for lookups from metadata to
            // versions.
            migrationBuilder.CreateIndex(
                name: "IX_ProcessAppVersionPKs",
                table: "ProcessAppVersionMetadata",
                columns: new[] {"AppTypeKey", "Tenant", "PublishTime"});

            // Added last, once the composite principal key above exists; deleting a version row
            // cascades to its metadata rows.
            migrationBuilder.AddForeignKey(
                name: "FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion",
                table: "ProcessAppVersionMetadata",
                columns: new[] { "AppTypeKey", "Tenant", "PublishTime" },
                principalTable: "ProcessAppVersions",
                principalColumns: new[] { "AppTypeKey", "Tenant", "PublishTime" },
                onDelete: ReferentialAction.Cascade);
        }
    }
}
