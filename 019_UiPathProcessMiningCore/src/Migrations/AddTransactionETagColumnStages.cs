/*
 * Adds a required bigint TransactionsETag column to Stages and removes it on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddTransactionETagColumnStages : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows get 0, since a non-null column needs a default on a populated table.
            migrationBuilder.AddColumn<long>(
                name: "TransactionsETag",
                table: "Stages",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Stored values are lost; reapplying Up resets each row to 0.
            migrationBuilder.DropColumn(
                name: "TransactionsETag",
                table: "Stages");
        }
    }
}
