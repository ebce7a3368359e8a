/*
 * Schema migration that adds two columns to the ProcessApps table in Up and drops them again in
 * Down, reversing Up.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class DbtLastPublish : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so a default is required; every existing row starts with
            // true.
            migrationBuilder.AddColumn<bool>(
                name: "DbtChangedSinceLastPublish",
                table: "ProcessApps",
                type: "bit",
                nullable: false,
                defaultValue: true);

            // Nullable with no default, so existing rows hold null until a value is written.
            migrationBuilder.AddColumn<DateTime>(
                name: "LastPublishedDbtTimestamp",
                table: "ProcessApps",
                type: "datetime2",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any values stored in them.
            migrationBuilder.DropColumn(
                name: "DbtChangedSinceLastPublish",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "LastPublishedDbtTimestamp",
                table: "ProcessApps");
        }
    }
}
