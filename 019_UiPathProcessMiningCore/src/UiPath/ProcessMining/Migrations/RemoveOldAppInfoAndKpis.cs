/*
 * Drops three ingestion-status columns from ProcessApps and the whole Kpis table on upgrade, and
 * recreates them on downgrade. Down restores only the schema, not the data Up removed, so the
 * re-added columns hold NULL in every row and Kpis comes back empty.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    public partial class RemoveOldAppInfoAndKpis : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "LastFailedIngestion",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "LastSuccessfulIngestion",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "IngestionFailureReason",
                table: "ProcessApps");

            // Dropping the table deletes every stored KPI row with it, and nothing copies those
            // rows elsewhere first.
            migrationBuilder.DropTable(
                name: "Kpis");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Re-added as nullable so existing ProcessApps rows can take the column without a
            // default value.
            migrationBuilder.AddColumn<string>(
                name: "IngestionFailureReason",
                table: "ProcessApps",
                type: "nvarchar(1023)",
                maxLength: 1023,
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "LastFailedIngestion",
                table: "ProcessApps",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "LastSuccessfulIngestion",
                table: "ProcessApps",
                type: "datetime2",
                nullable: true);

            migrationBuilder.CreateTable(
                name: "Kpis",
                columns: table => new
                {
                    AppId = table.Column<Guid>(type: "uniqueidentifier", nullable: false, comment: "Identifier of the corresponding app"),
                    Key = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "name of the kpi"),
                    Value = table.Column<object>(type: "sql_variant", nullable: false, comment: "value of the kpi")
                },
                constraints: table =>
                {
                    // The composite key lets one app hold many KPIs but each Key only once, and
                    // the annotation makes it nonclustered.
                    table.PrimaryKey("PK_Kpis", x => new { x.AppId, x.Key })
                        .Annotation("SqlServer:Clustered", false);
                    // Each recreated KPI row must point to an existing ProcessApps row through
                    // AppId.
                    table.ForeignKey(
                        name: "FK_Kpis_AppId_ProcessApps_Id",
                        column: x => x.AppId,
                        principalTable: "ProcessApps",
                        principalColumn: "Id");
                });
        }
    }
}
