/*
 * Entity Framework Core migration that adds two nullable columns, a text column on Stages and a
 * datetime2 column on ProcessApps. Down drops exactly the columns Up adds, so applying and then
 * reverting it leaves the schema as it was.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class ProcessTreeLocation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing Stages rows need no default value when the column is added.
            migrationBuilder.AddColumn<string>(
                name: "ProcessTreeLocation",
                table: "Stages",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "LastPublishedProcessTreeTimestamp",
                table: "ProcessApps",
                type: "datetime2",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any values stored in them, and reapplying Up brings
            // the columns back empty.
            migrationBuilder.DropColumn(
                name: "ProcessTreeLocation",
                table: "Stages");

            migrationBuilder.DropColumn(
                name: "LastPublishedProcessTreeTimestamp",
                table: "ProcessApps");
        }
    }
}
