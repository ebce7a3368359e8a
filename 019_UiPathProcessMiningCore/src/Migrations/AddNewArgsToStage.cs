/*
 * Adds four nullable columns to the Stages table that hold a stage's data source argument and type
 * plus dataset and datasink ids. Down drops the same four columns in the same order, returning
 * Stages to its earlier shape.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddNewArgsToStage : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing Stages rows receive NULL and need no default; the 1024 length
            // matches the Stage model.
            migrationBuilder.AddColumn<string>(
                name: "DataSourceArgument",
                table: "Stages",
                type: "nvarchar(1024)",
                maxLength: 1024,
                nullable: true);

            // The explicit type keeps this a plain int column; maxLength only mirrors the model's
            // HasMaxLength(64).
            migrationBuilder.AddColumn<int>(
                name: "DataSourceType",
                table: "Stages",
                type: "int",
                maxLength: 64,
                nullable: true);

            // Maps to the model's nullable long DatasetId.
            migrationBuilder.AddColumn<long>(
                name: "DatasetId",
                table: "Stages",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "DatasinkId",
                table: "Stages",
                type: "bigint",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back permanently discards any values stored in these columns.
            migrationBuilder.DropColumn(
                name: "DataSourceArgument",
                table: "Stages");

            migrationBuilder.DropColumn(
                name: "DataSourceType",
                table: "Stages");

            migrationBuilder.DropColumn(
                name: "DatasetId",
                table: "Stages");

            migrationBuilder.DropColumn(
                name: "DatasinkId",
                table: "Stages");
        }
    }
}
