/*
 * Adds nullable bigint columns DatasetId and DatasinkId to ProcessApps, and Down removes them
 * again; the partial class pairs this with the model snapshot, where both are long? on ProcessApp.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddEltWorkspaceFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing ProcessApps rows get NULL and need no default.
            migrationBuilder.AddColumn<long>(
                name: "DatasetId",
                table: "ProcessApps",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "DatasinkId",
                table: "ProcessApps",
                type: "bigint",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any ids stored in them.
            migrationBuilder.DropColumn(
                name: "DatasetId",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "DatasinkId",
                table: "ProcessApps");
        }
    }
}
