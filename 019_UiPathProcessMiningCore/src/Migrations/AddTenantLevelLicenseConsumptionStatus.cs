/*
 * Entity Framework Core migration that adds two non-nullable columns to the Tenants table, a
 * timestamp and an integer status, and drops both on rollback.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddTenantLevelLicenseConsumptionStatus : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows receive the year-1 default, which equals DateTime.MinValue, until a
            // real update time is written.
            migrationBuilder.AddColumn<DateTime>(
                name: "LicenseConsumptionLastUpdate",
                table: "Tenants",
                type: "datetime2",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // Existing rows start with status 0.
            migrationBuilder.AddColumn<int>(
                name: "LicenseConsumptionStatus",
                table: "Tenants",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any stored values, and reapplying Up restores only the
            // defaults.
            migrationBuilder.DropColumn(
                name: "LicenseConsumptionLastUpdate",
                table: "Tenants");

            migrationBuilder.DropColumn(
                name: "LicenseConsumptionStatus",
                table: "Tenants");
        }
    }
}
