/*
 * Widens the nullable CallBackUrl column of the Tenants table from nvarchar(255) to nvarchar(2000)
 * and keeps its comment, while Down narrows it back; the paired target model already records the
 * 2000-character limit.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class IncreaseCallbackurlFieldLength : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both new and old type, length, nullability and comment are given so EF Core can emit
            // a single column alteration; widening keeps every existing value as it is.
            migrationBuilder.AlterColumn<string>(
                name: "CallBackUrl",
                table: "Tenants",
                type: "nvarchar(2000)",
                maxLength: 2000,
                nullable: true,
                comment: "Tenant CallBackUrl",
                oldClrType: typeof(string),
                oldType: "nvarchar(255)",
                oldMaxLength: 255,
                oldNullable: true,
                oldComment: "Tenant CallBackUrl");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Narrowing back to 255 fails in SQL Server if any stored URL is longer than 255
            // characters.
            migrationBuilder.AlterColumn<string>(
                name: "CallBackUrl",
                table: "Tenants",
                type: "nvarchar(255)",
                maxLength: 255,
                nullable: true,
                comment: "Tenant CallBackUrl",
                oldClrType: typeof(string),
                oldType: "nvarchar(2000)",
                oldMaxLength: 2000,
                oldNullable: true,
                oldComment: "Tenant CallBackUrl");
        }
    }
}
