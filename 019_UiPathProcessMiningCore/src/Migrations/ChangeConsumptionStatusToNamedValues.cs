/*
 * Swaps the Ingestions table's nullable bit column ConsumptionSuccessful for a non-null int
 * LicenseConsumptionStatus, and swaps back on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable
namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class ChangeConsumptionStatusToNamedValues : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old values are dropped, not converted into the new column.
            migrationBuilder.DropColumn(
                name: "ConsumptionSuccessful",
                table: "Ingestions");

            // Existing rows get 0 because the column is non-null.
            migrationBuilder.AddColumn<int>(
                name: "LicenseConsumptionStatus",
                table: "Ingestions",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "LicenseConsumptionStatus",
                table: "Ingestions");

            // The restored column is nullable, so rolled-back rows hold null.
            migrationBuilder.AddColumn<bool>(
                name: "ConsumptionSuccessful",
                table: "Ingestions",
                type: "bit",
                nullable: true);
        }
    }
}
