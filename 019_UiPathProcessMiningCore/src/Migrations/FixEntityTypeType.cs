/*
 * Converts the Audit table's EntityType column from names to integers: Up first rewrites the known
 * names as digit strings, then changes the column to int; Down changes the column back to
 * nvarchar(255).
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations;

public partial class FixEntityTypeType : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)

    {
        // Runs before AlterColumn, since text such as 'Role' cannot convert to int; 'Role' becomes
        // '2', and any other value stays unchanged.
        migrationBuilder.Sql(
            @"UPDATE Audit SET EntityType=CASE WHEN EntityType='App' THEN '0' WHEN EntityType='Principal' THEN '1' WHEN EntityType='Role' THEN '2' WHEN EntityType='Tenant' THEN '3' ELSE EntityType END",
            suppressTransaction: false);


        migrationBuilder.AlterColumn<int>(
            name: "EntityType",
            table: "Audit",
            type: "int",
            nullable: false);
    }

    protected override void Down(MigrationBuilder migrationBuilder)

    {
        // Integer values turn into their digit text, so 2 is stored as '2'.
        migrationBuilder.AlterColumn<string>(
            name: "EntityType",
            table: "Audit",
            type: "nvarchar(255)",
            nullable: false,
            defaultValue: string.Empty);
    }
}
