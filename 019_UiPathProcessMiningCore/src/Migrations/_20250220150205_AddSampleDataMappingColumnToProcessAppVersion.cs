/*
 * Adds a nullable, unbounded text column named SampleDataMapping to the ProcessAppVersions table,
 * and removes it when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class _20250220150205_AddSampleDataMappingColumnToProcessAppVersion : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being nullable lets existing rows take the column without a value, and nvarchar(max)
            // puts no length cap on the stored text.
            migrationBuilder.AddColumn<string>(
                name: "SampleDataMapping",
                table: "ProcessAppVersions",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any mapping text already stored in it.
            migrationBuilder.DropColumn(
                name: "SampleDataMapping",
                table: "ProcessAppVersions");
        }
    }
}
