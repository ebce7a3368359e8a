/*
 * Entity Framework Core migration that adds a required AppSettings text column to ProcessApps, and
 * drops it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddAppSettings : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows are filled with "{}" so the non-nullable column can be added to a
            // table that already holds data.
            migrationBuilder.AddColumn<string>(
                name: "AppSettings",
                table: "ProcessApps",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "{}");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rollback discards any stored settings, and re-running Up restores only the "{}"
            // default.
            migrationBuilder.DropColumn(
                name: "AppSettings",
                table: "ProcessApps");
        }
    }
}
