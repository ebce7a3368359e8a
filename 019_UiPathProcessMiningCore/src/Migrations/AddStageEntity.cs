/*
 * Adds a Stages table linked both ways to Ingestions. Up adds a nullable StageId column to
 * Ingestions, creates Stages with its own keys to Ingestions and ProcessApps, indexes both tables,
 * and only then links Ingestions.StageId back to Stages. Down undoes these steps in reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddStageEntity : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable so existing Ingestions rows can take the new column, each starting with no
            // stage.
            migrationBuilder.AddColumn<Guid>(
                name: "StageId",
                table: "Ingestions",
                type: "uniqueidentifier",
                nullable: true);

            // The AppSecret default runs on the server for each insert: CRYPT_GEN_RANDOM gives 40
            // random bytes, SHA2_512 hashes them to 64 bytes, and style 2 turns those into 128 hex
            // characters, which nvarchar(64) cuts to the first 64.
            migrationBuilder.CreateTable(
                name: "Stages",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AppId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    StageType = table.Column<int>(type: "int", nullable: false),
                    SasUri = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    AppSecret = table.Column<string>(type: "nvarchar(64)", maxLength: 64, nullable: false, defaultValueSql: "CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)"),
                    ProjectLocation = table.Column<string>(type: "nvarchar(1023)", maxLength: 1023, nullable: false, defaultValue: "", comment: "Location information for DBT project that needs to run for this app."),
                    LastIngestionId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SuccessfulIngestionId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Stages", x => x.Id);
                    // No onDelete is given for either Ingestions key, so deleting an ingestion
                    // that a stage still points to is refused.
                    table.ForeignKey(
                        name: "FK_Stages_Ingestions_LastIngestionId",
                        column: x => x.LastIngestionId,
                        principalTable: "Ingestions",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Stages_Ingestions_SuccessfulIngestionId",
                        column: x => x.SuccessfulIngestionId,
                        principalTable: "Ingestions",
                        principalColumn: "Id");
                    // Cascade means deleting a ProcessApp also deletes its stages.
                    table.ForeignKey(
                        name: "FK_Stages_ProcessApps_AppId",
                        column: x => x.AppId,
                        principalTable: "ProcessApps",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_Ingestions_StageId",
                table: "Ingestions",
                column: "StageId");

            migrationBuilder.CreateIndex(
                name: "IX_Stages_AppId",
                table: "Stages",
                column: "AppId");

            // The filter leaves NULLs out of the unique check, so many stages may have no
            // ingestion, while any one ingestion can be the last ingestion of at most one stage.
            migrationBuilder.CreateIndex(
                name: "IX_Stages_LastIngestionId",
                table: "Stages",
                column: "LastIngestionId",
                unique: true,
                filter: "[LastIngestionId] IS NOT NULL");

            migrationBuilder.CreateIndex(
                name: "IX_Stages_SuccessfulIngestionId",
                table: "Stages",
                column: "SuccessfulIngestionId",
                unique: true,
                filter: "[SuccessfulIngestionId] IS NOT NULL");

            // This key is added only after CreateTable, because Stages must exist before
            // Ingestions can reference it.
            migrationBuilder.AddForeignKey(
                name: "FK_Ingestions_Stages_StageId",
                table: "Ingestions",
                column: "StageId",
                principalTable: "Stages",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped first, because Stages cannot be dropped while Ingestions still references
            // it.
            migrationBuilder.DropForeignKey(
                name: "FK_Ingestions_Stages_StageId",
                table: "Ingestions");

            migrationBuilder.DropTable(
                name: "Stages");

            // The index comes off before its column, because SQL Server will not drop a column
            // that an index still uses.
            migrationBuilder.DropIndex(
                name: "IX_Ingestions_StageId",
                table: "Ingestions");

            migrationBuilder.DropColumn(
                name: "StageId",
                table: "Ingestions");
        }
    }
}
