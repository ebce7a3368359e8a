/*
 * Adds a nullable datetime2 column UsedDbtTimestamp to the Ingestions table on upgrade and removes
 * it on downgrade, matching the DateTime? property the target model declares on Ingestion.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddUsedDbtTimestampColumn : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing rows get NULL and need no default value.
            migrationBuilder.AddColumn<DateTime>(
                name: "UsedDbtTimestamp",
                table: "Ingestions",
                type: "datetime2",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any timestamps already stored in it.
            migrationBuilder.DropColumn(
                name: "UsedDbtTimestamp",
                table: "Ingestions");
        }
    }
}
