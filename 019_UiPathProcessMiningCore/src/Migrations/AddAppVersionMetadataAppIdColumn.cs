/*
 * Adds a required AppVersionId column to ProcessAppVersionMetadata, then copies each matching
 * ProcessAppVersions row's Id into it; Down removes the column.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    public partial class AddAppVersionMetadataAppIdColumn : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default lets existing rows meet nullable: false when the column is added, before
            // the update below fills it.
            migrationBuilder.AddColumn<Guid>(
                name: "AppVersionId",
                table: "ProcessAppVersionMetadata",
                type: "uniqueidentifier",
                nullable: false,
                defaultValueSql: "'00000000-0000-0000-0000-000000000000'");

            // Rows are matched on AppTypeKey, Tenant and PublishTime, the same key the metadata
            // foreign key uses. Metadata rows with no matching version keep the column default.
            migrationBuilder.Sql("""
UPDATE pavm
SET
    pavm.AppVersionId = pav.Id
FROM
    ProcessAppVersionMetadata pavm
    INNER JOIN ProcessAppVersions pav
        ON pavm.AppTypeKey = pav.AppTypeKey AND pavm.Tenant = pav.Tenant AND pavm.PublishTime = pav.PublishTime
""");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The copied Ids are lost with the column.
            migrationBuilder.DropColumn(
                name: "AppVersionId",
                table: "ProcessAppVersionMetadata");
        }
    }
}
