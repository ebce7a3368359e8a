/*
 * Up removes the AppSecret, DataSourceArgument and SasUri columns from ProcessApps, and Down adds
 * them back with their former types. The target model keeps columns with these names on Stages.
 * Because Up discards whatever the columns held, running Down restores only the schema, not the
 * data.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class RemoveDuplicatedAppColumns : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Values stored here are lost once dropped; Down cannot bring them back.
            migrationBuilder.DropColumn(
                name: "AppSecret",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "DataSourceArgument",
                table: "ProcessApps");

            migrationBuilder.DropColumn(
                name: "SasUri",
                table: "ProcessApps");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so existing rows are filled from this SQL default, which
            // derives the value from random bytes.
            migrationBuilder.AddColumn<string>(
                name: "AppSecret",
                table: "ProcessApps",
                type: "nvarchar(64)",
                maxLength: 64,
                nullable: false,
                defaultValueSql: "CONVERT(nvarchar(64), HASHBYTES('SHA2_512', CRYPT_GEN_RANDOM(40)), 2)");

            // Nullable, so existing rows come back as NULL.
            migrationBuilder.AddColumn<string>(
                name: "DataSourceArgument",
                table: "ProcessApps",
                type: "nvarchar(1024)",
                maxLength: 1024,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "SasUri",
                table: "ProcessApps",
                type: "nvarchar(max)",
                nullable: true,
                comment: "App Container SAS Url (encrypted)");
        }
    }
}
