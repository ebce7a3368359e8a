/*
 * Adds a required AppSecret column to ProcessApps, whose default SQL Server derives from random
 * bytes; Down drops the column.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class SecretPerApp : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The 64-byte SHA2_512 hash becomes 128 hex characters without a 0x prefix (style 2),
            // and nvarchar(64) keeps the first 64.
            migrationBuilder.AddColumn<string>(
                name: "AppSecret",
                table: "ProcessApps",
                type: "nvarchar(64)",
                nullable: false,
                defaultValueSql: "CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards the stored secrets.
            migrationBuilder.DropColumn(
                name: "AppSecret",
                table: "ProcessApps");
        }
    }
}
