/*
 * Entity Framework Core migration that changes only whether the Kpis table's sql_variant Value
 * column accepts nulls, keeping its type and comment. Up permits nulls and Down requires values
 * again.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    public partial class NullValuesInKpis : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No oldNullable is given here, so it defaults to false, describing the column as
            // required before this step.
            migrationBuilder.AlterColumn<object>(
                name: "Value",
                table: "Kpis",
                type: "sql_variant",
                nullable: true,
                comment: "value of the kpi",
                oldClrType: typeof(object),
                oldType: "sql_variant",
                oldComment: "value of the kpi");
        }

        /// <summary>
        /// Existing null values must be replaced before this reversal, since the database rejects
        /// making a column holding nulls non-nullable.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AlterColumn<object>(
                name: "Value",
                table: "Kpis",
                type: "sql_variant",
                nullable: false,
                comment: "value of the kpi",
                oldClrType: typeof(object),
                oldType: "sql_variant",
                oldNullable: true,
                oldComment: "value of the kpi");
        }
    }
}
