/*
 * Adds an optional JobId text column of up to 128 characters to the Ingestions table, and removes
 * it on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class IngestionJobId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing Ingestions rows need no value and keep JobId null.
            migrationBuilder.AddColumn<string>(
                name: "JobId",
                table: "Ingestions",
                type: "nvarchar(128)",
                maxLength: 128,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every stored JobId value.
            migrationBuilder.DropColumn(
                name: "JobId",
                table: "Ingestions");
        }
    }
}
