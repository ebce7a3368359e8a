/*
 * Replaces the non-unique AppId index on Stages with a unique AppId plus StageType index, so each
 * app holds at most one stage per type; Down reverses this.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class StageTypeUnique : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_Stages_AppId",
                table: "Stages");

            // Creating this index fails if rows already share an AppId and StageType pair.
            migrationBuilder.CreateIndex(
                name: "IX_Stages_AppId_StageType",
                table: "Stages",
                columns: new[] { "AppId", "StageType" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_Stages_AppId_StageType",
                table: "Stages");

            migrationBuilder.CreateIndex(
                name: "IX_Stages_AppId",
                table: "Stages",
                column: "AppId");
        }
    }
}
