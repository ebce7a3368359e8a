/*
 * Adds two nullable datetime2 timestamp columns to the ProcessAppPublishHistory table on upgrade
 * and drops them again on rollback.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddColumnsForDbtAndProcessTreeInPublishEntity : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing publish history rows need no value and read back
            // as null.
            migrationBuilder.AddColumn<DateTime>(
                name: "DbtTimestamp",
                table: "ProcessAppPublishHistory",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "ProcessTreeTimestamp",
                table: "ProcessAppPublishHistory",
                type: "datetime2",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any timestamps already stored in them, so rolling
            // back loses that data.
            migrationBuilder.DropColumn(
                name: "DbtTimestamp",
                table: "ProcessAppPublishHistory");

            migrationBuilder.DropColumn(
                name: "ProcessTreeTimestamp",
                table: "ProcessAppPublishHistory");
        }
    }
}
