/*
 * Schema migration that adds optional Name and Version text columns, each up to 256 characters, to
 * the Connections table; Down drops both to undo it.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class OnPremConnectionFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable with no default, so rows already in Connections stay valid and simply hold
            // null.
            migrationBuilder.AddColumn<string>(
                name: "Name",
                table: "Connections",
                type: "nvarchar(256)",
                maxLength: 256,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Version",
                table: "Connections",
                type: "nvarchar(256)",
                maxLength: 256,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes any names and versions already stored in these columns.
            migrationBuilder.DropColumn(
                name: "Name",
                table: "Connections");

            migrationBuilder.DropColumn(
                name: "Version",
                table: "Connections");
        }
    }
}
