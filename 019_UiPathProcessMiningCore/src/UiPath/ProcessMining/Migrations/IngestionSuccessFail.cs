/*
 * Adds two nullable links from ProcessApps to Ingestions, one for a successful and one for a
 * failed ingestion, then fills them from existing rows. Down removes the keys, indexes and columns
 * in that order.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace UiPath.ProcessMining.Migrations;

/// <inheritdoc />
public partial class IngestionSuccessFail : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.AddColumn<Guid>(
            name: "FailedIngestionId",
            table: "ProcessApps",
            type: "uniqueidentifier",
            nullable: true);

        migrationBuilder.AddColumn<Guid>(
            name: "SuccessfulIngestionId",
            table: "ProcessApps",
            type: "uniqueidentifier",
            nullable: true);

        // The filter lets any number of apps hold NULL, while a non-null ingestion id can appear
        // in at most one app row for this column.
        migrationBuilder.CreateIndex(
            name: "IX_ProcessApps_FailedIngestionId",
            table: "ProcessApps",
            column: "FailedIngestionId",
            unique: true,
            filter: "[FailedIngestionId] IS NOT NULL");

        migrationBuilder.CreateIndex(
            name: "IX_ProcessApps_SuccessfulIngestionId",
            table: "ProcessApps",
            column: "SuccessfulIngestionId",
            unique: true,
            filter: "[SuccessfulIngestionId] IS NOT NULL");

        // Any non-null value must match an existing Ingestions.Id. The backfill below only copies
        // ids read from Ingestions, so it can run after the keys exist.
        migrationBuilder.AddForeignKey(
            name: "FK_ProcessApps_Ingestions_FailedIngestionId",
            table: "ProcessApps",
            column: "FailedIngestionId",
            principalTable: "Ingestions",
            principalColumn: "Id");

        migrationBuilder.AddForeignKey(
            name: "FK_ProcessApps_Ingestions_SuccessfulIngestionId",
            table: "ProcessApps",
            column: "SuccessfulIngestionId",
            principalTable: "Ingestions",
            principalColumn: "Id");

        // Both subqueries pick the same row, the app's newest ingestion by LastUpdated, so at most
        // one column gets a value. Example: older A is successful and newer B failed, so
        // FailedIngestionId becomes B and SuccessfulIngestionId stays NULL. An app with no
        // ingestions gets NULL in both.
        migrationBuilder.Sql(
            """

                            UPDATE [ProcessApps]
                            SET
                                [SuccessfulIngestionId] = (
                                    SELECT TOP 1
                                        IIF([IsSuccessful] = 1, [Id], NULL)
                                    FROM [Ingestions]
                                    WHERE [ProcessApps].[Id] = [Ingestions].[AppId]
                                    ORDER BY [LastUpdated] DESC
                                ),
                                [FailedIngestionId] = (
                                    SELECT TOP 1
                                        IIF([IsSuccessful] = 0, [Id], NULL)
                                    FROM [Ingestions]
                                    WHERE [ProcessApps].[Id] = [Ingestions].[AppId]
                                    ORDER BY [LastUpdated] DESC
                                )
                        """);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign keys and indexes depend on the two columns, so they are dropped first and
        // the columns last.
        migrationBuilder.DropForeignKey(
            name: "FK_ProcessApps_Ingestions_FailedIngestionId",
            table: "ProcessApps");

        migrationBuilder.DropForeignKey(
            name: "FK_ProcessApps_Ingestions_SuccessfulIngestionId",
            table: "ProcessApps");

        migrationBuilder.DropIndex(
            name: "IX_ProcessApps_FailedIngestionId",
            table: "ProcessApps");

        migrationBuilder.DropIndex(
            name: "IX_ProcessApps_SuccessfulIngestionId",
            table: "ProcessApps");

        migrationBuilder.DropColumn(
            name: "FailedIngestionId",
            table: "ProcessApps");

        migrationBuilder.DropColumn(
            name: "SuccessfulIngestionId",
            table: "ProcessApps");

    }
}
