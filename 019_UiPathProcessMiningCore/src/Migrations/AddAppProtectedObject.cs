/*
 * Moves the record of which table an app protects into its own AppProtectedObjects table, keyed by
 * app and table name. Up adds the name column to ConfiguredSetOfRules, fills the new table from it
 * and links the two with a composite foreign key. Down removes these in reverse dependency order.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Migrations;

using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations;

public partial class AddAppProtectedObject : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Existing rule rows get the empty string here, since the column is non-nullable.
        migrationBuilder.AddColumn<string>(
            name: "ObjectTableName",
            table: "ConfiguredSetOfRules",
            type: "nvarchar(256)",
            maxLength: 256,
            nullable: false,
            defaultValue: "");

        migrationBuilder.CreateTable(
            name: "AppProtectedObjects",
            columns: table => new
            {
                AppId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                ObjectTableName = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: false, defaultValue: "")
            },
            constraints: table =>
            {
                // The composite key on AppId and ObjectTableName is the target of the foreign key
                // added at the end of Up.
                table.PrimaryKey("PK_AppProtectedObjects", x => new { x.AppId, x.ObjectTableName })
                    .Annotation("SqlServer:Clustered", true);
            });

        // Every existing rule row holds "" at this point, so rules for apps A, A and B yield rows
        // (A, "") and (B, "").
        migrationBuilder.Sql(@"INSERT INTO AppProtectedObjects SELECT AppId, ObjectTableName FROM ConfiguredSetOfRules GROUP BY AppId, ObjectTableName");

        migrationBuilder.CreateIndex(
            name: "IX_ConfiguredSetOfRules_AppId_ObjectTableName",
            table: "ConfiguredSetOfRules",
            columns: new[] { "AppId", "ObjectTableName" });

        // Being unique, this index allows at most one protected object row per app.
        migrationBuilder.CreateIndex(
            name: "IX_AppProtectedObjects_AppId",
            table: "AppProtectedObjects",
            column: "AppId",
            unique: true);

        // This comes after the insert so that existing rule rows already have a matching principal
        // row.
        migrationBuilder.AddForeignKey(
            name: "FK_ConfiguredSetOfRules_AppProtectedObjects_AppId_ObjectTableName",
            table: "ConfiguredSetOfRules",
            columns: new[] { "AppId", "ObjectTableName" },
            principalTable: "AppProtectedObjects",
            principalColumns: new[] { "AppId", "ObjectTableName" });
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign key must go before the table it references can be dropped.
        migrationBuilder.DropForeignKey(
            name: "FK_ConfiguredSetOfRules_AppProtectedObjects_AppId_ObjectTableName",
            table: "ConfiguredSetOfRules");

        migrationBuilder.DropTable(
            name: "AppProtectedObjects");

        migrationBuilder.DropIndex(
            name: "IX_ConfiguredSetOfRules_AppId_ObjectTableName",
            table: "ConfiguredSetOfRules");

        migrationBuilder.DropColumn(
            name: "ObjectTableName",
            table: "ConfiguredSetOfRules");
    }
}
