/*
 * Adds a non-null int column CreatedByService to ProcessApps, which the model uses as the
 * discriminator between ProcessApp (0) and AgenticProcessApp (1); Down removes it.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    public partial class DiscriminateProcessApps : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default 0 fills existing rows, so they all load as plain ProcessApp.
            migrationBuilder.AddColumn<int>(
                name: "CreatedByService",
                table: "ProcessApps",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses which rows were agentic.
            migrationBuilder.DropColumn(
                name: "CreatedByService",
                table: "ProcessApps");
        }
    }
}
