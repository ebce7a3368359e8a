/*
 * Adds a required column to ProcessAppVersions for the comma-separated sample file names on the
 * way up, and drops it on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    public partial class AddSampleFileNames : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows receive the default, so a non-nullable column can be added to a table
            // that already holds data.
            migrationBuilder.AddColumn<string>(
                name: "SampleFileNames",
                table: "ProcessAppVersions",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: string.Empty,
                comment: "Comma-separated list of files that this app expects during ingestion");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any stored file lists.
            migrationBuilder.DropColumn(
                name: "SampleFileNames",
                table: "ProcessAppVersions");
        }
    }
}
