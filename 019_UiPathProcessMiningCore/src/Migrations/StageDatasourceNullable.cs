/*
 * Migration that makes Stages.DataSourceType required: Up fills existing NULLs with the integer
 * value of DataSourceType.Unknown, then makes the column non-nullable with default 0, and Down
 * makes it nullable again.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class StageDatasourceNullable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // This backfill must run before the AlterColumn below, or any row still holding NULL
            // would make the NOT NULL change fail.
            migrationBuilder.Sql($"UPDATE Stages SET DataSourceType={(int) DataSourceType.Unknown} WHERE DataSourceType IS NULL");
            // The default of 0 covers inserts that give no value.
            migrationBuilder.AlterColumn<int>(
                name: "DataSourceType",
                table: "Stages",
                type: "int",
                maxLength: 64,
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldMaxLength: 64,
                oldNullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Only nullability is reverted here: the rows backfilled in Up keep the Unknown value
            // rather than going back to NULL.
            migrationBuilder.AlterColumn<int>(
                name: "DataSourceType",
                table: "Stages",
                type: "int",
                maxLength: 64,
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int",
                oldMaxLength: 64);
        }
    }
}
