/*
 * Adds the ConfiguredTransactions table, where each row ties a required transaction name of up to
 * 256 characters to a stage and a tenant. Up creates the table with its two foreign keys, then an
 * index on each key column, then a SQL Server table type; Down drops the table and the type. No
 * primary key is declared, so identical rows may be stored more than once.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddConfiguredTransactionsTable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ConfiguredTransactions",
                columns: table => new
                {
                    StageId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    TenantId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    TransactionName = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: false),
                },
                constraints: table =>
                {
                    // Deleting a stage deletes its transaction rows with it.
                    table.ForeignKey(
                        name: "FK_ConfiguredTransactions_Stages_StageId",
                        column: x => x.StageId,
                        principalTable: "Stages",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade
                    );
                    // With NoAction, deleting a tenant that still has rows here fails until those
                    // rows are gone.
                    table.ForeignKey(
                        name: "FK_ConfiguredTransactions_Tenants_TenantId",
                        column: x => x.TenantId,
                        principalTable: "Tenants",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.NoAction
                    );
                }
            );

            migrationBuilder.CreateIndex(
                name: "IX_ConfiguredTransactions_StageId",
                table: "ConfiguredTransactions",
                column: "StageId"
            );

            migrationBuilder.CreateIndex(
                name: "IX_ConfiguredTransactions_Tenant",
                table: "ConfiguredTransactions",
                column: "TenantId"
            );

            // The table type holds only a name column sized like TransactionName, so a list of
            // names can be sent as one table-valued parameter.
            migrationBuilder.Sql(@"
                CREATE TYPE [dbo].[ConfiguredTransactionsType] AS TABLE(
                    TransactionName nvarchar(256) NOT NULL
            );", suppressTransaction: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(name: "ConfiguredTransactions");

            // Dropping the table leaves the type in place, so it is dropped separately.
            migrationBuilder.Sql("DROP TYPE [dbo].[ConfiguredTransactionsType];", suppressTransaction: false);
        }
    }
}
