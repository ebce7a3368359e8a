/*
 * Drops four integer columns, three from ProcessAppVersions and Type from ProcessApps, and changes
 * how the Tenant default on ProcessAppVersions is declared, from a literal value to a SQL
 * expression. Down undoes both. The re-added columns get fixed defaults, so the values they held
 * before Up are not brought back.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    public partial class RemoveUnusedColumns : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "MajorVersion",
                table: "ProcessAppVersions");

            migrationBuilder.DropColumn(
                name: "MinorVersion",
                table: "ProcessAppVersions");

            migrationBuilder.DropColumn(
                name: "PatchVersion",
                table: "ProcessAppVersions");

            migrationBuilder.DropColumn(
                name: "Type",
                table: "ProcessApps");

            // Tenant stays a non-null uniqueidentifier. Only the form of its default changes, to
            // the raw SQL expression that the target model in BuildTargetModel declares with
            // HasDefaultValueSql.
            migrationBuilder.AlterColumn<Guid>(
                name: "Tenant",
                table: "ProcessAppVersions",
                type: "uniqueidentifier",
                nullable: false,
                defaultValueSql: "'00000000-0000-0000-0000-000000000000'",
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldDefaultValue: new Guid("00000000-0000-0000-0000-000000000000"));
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Puts back the default in its earlier literal form, the reverse of the change made in
            // Up.
            migrationBuilder.AlterColumn<Guid>(
                name: "Tenant",
                table: "ProcessAppVersions",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"),
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldDefaultValueSql: "'00000000-0000-0000-0000-000000000000'");

            // A non-null column added to a table that already has rows needs a default. Every
            // existing row gets -1 here and in the two columns below.
            migrationBuilder.AddColumn<int>(
                name: "MajorVersion",
                table: "ProcessAppVersions",
                type: "int",
                nullable: false,
                defaultValue: -1);

            migrationBuilder.AddColumn<int>(
                name: "MinorVersion",
                table: "ProcessAppVersions",
                type: "int",
                nullable: false,
                defaultValue: -1);

            migrationBuilder.AddColumn<int>(
                name: "PatchVersion",
                table: "ProcessAppVersions",
                type: "int",
                nullable: false,
                defaultValue: -1);

            // Existing ProcessApps rows get Type 0, not the value they had before Up.
            migrationBuilder.AddColumn<int>(
                name: "Type",
                table: "ProcessApps",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }
    }
}
