/*
 * Adds a non-nullable bit column UsePublishStatusesOnNextIngestion to ProcessAppPublishHistory and
 * UsePublishStatuses to Ingestions, and Down drops both again.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddUsePublishStatuses : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so defaultValue false is what lets rows that already
            // exist get a value when it is added.
            migrationBuilder.AddColumn<bool>(
                name: "UsePublishStatusesOnNextIngestion",
                table: "ProcessAppPublishHistory",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "UsePublishStatuses",
                table: "Ingestions",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any stored flag values; running Up again brings every row back as
            // false.
            migrationBuilder.DropColumn(
                name: "UsePublishStatusesOnNextIngestion",
                table: "ProcessAppPublishHistory");

            migrationBuilder.DropColumn(
                name: "UsePublishStatuses",
                table: "Ingestions");
        }
    }
}
