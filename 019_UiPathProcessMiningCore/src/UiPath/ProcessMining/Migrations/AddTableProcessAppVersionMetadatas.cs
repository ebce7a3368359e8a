/*
 * Adds a table of name/value metadata properties for published process app versions, and removes
 * it on rollback. Up creates the table, keys each row by the version's three key columns plus
 * PropertyName, ties those three columns back to ProcessAppVersions, and then indexes them; Down
 * drops the table.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    public partial class AddTableProcessAppVersionMetadatas : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // AppTypeKey, Tenant and PublishTime use the same SQL types as the ProcessAppVersions
            // key, which the foreign key below needs.
            migrationBuilder.CreateTable(
                name: "ProcessAppVersionMetadata",
                columns: table => new
                {
                    AppTypeKey = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "Process app unique code (AppType)"),
                    Tenant = table.Column<Guid>(type: "uniqueidentifier", nullable: false, defaultValueSql: "'00000000-0000-0000-0000-000000000000'"),
                    PublishTime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    PropertyName = table.Column<string>(type: "nvarchar(450)", nullable: false, comment: "The metadata property name"),
                    PropertyValue = table.Column<string>(type: "nvarchar(max)", nullable: false, comment: "The metadata property value")
                },
                constraints: table =>
                {
                    // A version can hold only one value per PropertyName; adding the same name
                    // twice for one version fails on this key.
                    table.PrimaryKey("PK_ProcessAppVersionMetadata", x => new { x.AppTypeKey, x.Tenant, x.PublishTime, x.PropertyName })
                        .Annotation("SqlServer:Clustered", true);
                    // Deleting a row in ProcessAppVersions also deletes all its metadata rows.
                    table.ForeignKey(
                        name: "FK_ProcessAppVersionMetadata_AppTypeKey_Tenant_PublishTime_ProcessAppVersion",
                        columns: x => new { x.AppTypeKey, x.Tenant, x.PublishTime },
                        principalTable: "ProcessAppVersions",
                        principalColumns: new[] { "AppTypeKey", "Tenant", "PublishTime" },
                        onDelete: ReferentialAction.Cascade);
                });

            // This index is not unique, because one version can have many properties.
            migrationBuilder.CreateIndex(
                name: "IX_ProcessAppVersionPKs",
                table: "ProcessAppVersionMetadata",
                columns: new[] { "AppTypeKey", "Tenant", "PublishTime" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its rows, key, foreign key and index, and leaves
            // ProcessAppVersions as it was.
            migrationBuilder.DropTable(
                name: "ProcessAppVersionMetadata");
        }
    }
}
