/*
 * Entity Framework Core migration that gives the non-null Description column of
 * ProcessAppPublishHistory an empty-string default, and drops that default when rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    public partial class SetDefaultDescriptionColumn : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Type, length, nullability and comment match their old values, so only the default
            // changes; inserts that omit Description then store "" instead of breaking the NOT
            // NULL rule.
            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "ProcessAppPublishHistory",
                type: "nvarchar(255)",
                maxLength: 255,
                nullable: false,
                defaultValue: "",
                comment: "Description of the app publication",
                oldClrType: typeof(string),
                oldType: "nvarchar(255)",
                oldMaxLength: 255,
                oldComment: "Description of the app publication");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down mirrors Up, passing oldDefaultValue so the provider removes the default while
            // leaving the column otherwise unchanged.
            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "ProcessAppPublishHistory",
                type: "nvarchar(255)",
                maxLength: 255,
                nullable: false,
                comment: "Description of the app publication",
                oldClrType: typeof(string),
                oldType: "nvarchar(255)",
                oldMaxLength: 255,
                oldDefaultValue: "",
                oldComment: "Description of the app publication");
        }
    }
}
