/*
 * Adds a nullable ActiveBuildId uniqueidentifier column to ProcessApps on upgrade and drops it on
 * downgrade, matching the ProcessApp model recorded for this migration.
 */
#nullable disable
 
using System;
using Microsoft.EntityFrameworkCore.Migrations;
 
namespace UiPath.ProcessMining.Core.Migrations 
{ 
    /// <inheritdoc /> 
    public partial class AddActiveBuildId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing ProcessApps rows need no default value when the column is
            // added.
            migrationBuilder.AddColumn<Guid>(
                name: "ActiveBuildId",
                table: "ProcessApps",
                type: "uniqueidentifier",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the column and loses any ActiveBuildId values stored in it.
            migrationBuilder.DropColumn(
                name: "ActiveBuildId",
                table: "ProcessApps");
        }
    }
}
