/*
 * Moves KPI rows from being keyed by process app to being keyed by ingestion run. Up creates an
 * Ingestions table, seeds it from each app's last success and failure timestamps, points every Kpi
 * at its app's ingestion with a MERGE, then re-keys Kpis and links them to Ingestions. Down cuts
 * Kpis back to one ingestion per app, drops Ingestions, and restores the AppId key and the link to
 * ProcessApps. The order matters: keys and foreign keys are dropped before columns change, and new
 * keys are added only after the data fits them.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    /// <inheritdoc />
    public partial class Ingestions : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old key and foreign key must go first, because the primary key is rebuilt on
            // IngestionId and Key.
            migrationBuilder.DropForeignKey(
                name: "FK_Kpis_AppId_ProcessApps_Id",
                table: "Kpis");

            migrationBuilder.DropPrimaryKey(
                name: "PK_Kpis",
                table: "Kpis");

            // Type and nullability stay the same; this only removes the column comment.
            migrationBuilder.AlterColumn<Guid>(
                name: "AppId",
                table: "Kpis",
                type: "uniqueidentifier",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldComment: "Identifier of the corresponding app");

            // The default only fills existing rows until the MERGE below overwrites or deletes
            // them. The foreign key is added last, so these values are never checked against
            // Ingestions.
            migrationBuilder.AddColumn<Guid>(
                name: "IngestionId",
                table: "Kpis",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"));

            migrationBuilder.CreateTable(
                name: "Ingestions",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AppId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FailureReason = table.Column<string>(type: "nvarchar(1023)", maxLength: 1023, nullable: true),
                    LastUpdated = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Ingestions", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Ingestions_ProcessApps_AppId",
                        column: x => x.AppId,
                        principalTable: "ProcessApps",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_Ingestions_AppId",
                table: "Ingestions",
                column: "AppId");

            // Apps whose latest outcome is a success get one row with no failure reason. For
            // example, success at 10:00 and failure at 09:00 gives LastUpdated 10:00.
            migrationBuilder.Sql(@"
                INSERT INTO [Ingestions]
                SELECT
                    NEWID() AS [Id],
                    [Id] AS [AppId],
                    NULL AS [FailureReason],
                    [LastSuccessfulIngestion] AS [LastUpdated]
                FROM [ProcessApps]
                WHERE ([LastSuccessfulIngestion] IS NOT NULL AND [LastFailedIngestion] IS NULL)
                OR [LastSuccessfulIngestion] > [LastFailedIngestion]
            ");

            // Ties count as failures: success and failure both at 09:00 go here, not above. The
            // two WHERE clauses exclude each other, so each app gets at most one Ingestions row.
            // Apps with neither timestamp get none.
            migrationBuilder.Sql(@"
                INSERT INTO [Ingestions]
                SELECT
                    NEWID() AS [Id],
                    [Id] AS [AppId],
                    COALESCE([IngestionFailureReason], 'Error (migration)') AS [FailureReason],
                    [LastFailedIngestion] AS [LastUpdated]
                FROM [ProcessApps]
                WHERE ([LastFailedIngestion] IS NOT NULL AND [LastSuccessfulIngestion] IS NULL)
                OR [LastSuccessfulIngestion] <= [LastFailedIngestion]
            ");

            // Each Kpi takes the Id of its app's single ingestion. SQL Server rejects a MERGE that
            // matches one target row to several source rows, so the single-row guarantee above is
            // required. Kpis of apps with no ingestion are deleted.
            migrationBuilder.Sql(@"
                MERGE [Kpis] AS [Target]
                USING [Ingestions] AS [Source]
                ON [Source].[AppId] = [Target].[AppId]
                WHEN MATCHED THEN UPDATE SET [Target].[IngestionId] = [Source].[Id]
                WHEN NOT MATCHED BY Source THEN DELETE;
            ");

            // This key is unique because each app maps to one ingestion and the old key on AppId
            // and Key was unique.
            migrationBuilder.AddPrimaryKey(
                name: "PK_Kpis",
                table: "Kpis",
                columns: new[] { "IngestionId", "Key" })
                .Annotation("SqlServer:Clustered", false);

            // Added only now, when every remaining IngestionId names an existing Ingestions row.
            migrationBuilder.AddForeignKey(
                name: "FK_Kpis_Ingestions_IngestionId",
                table: "Kpis",
                column: "IngestionId",
                principalTable: "Ingestions",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Must be dropped before the Ingestions table can be dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_Kpis_Ingestions_IngestionId",
                table: "Kpis");

            // Per app, only the metrics of the newest ingestion that has metrics are kept.
            migrationBuilder.Sql(@"
                DELETE FROM [Kpis]
                WHERE [IngestionId] NOT IN (
                    SELECT [Ranked].[Id]
                    FROM (
                        SELECT
                            [I].[Id],
                            ROW_NUMBER() OVER (PARTITION BY [I].[AppId] ORDER BY [I].[LastUpdated] DESC, [I].[Id]) AS [Rn]
                        FROM [Ingestions] AS [I]
                        WHERE EXISTS (SELECT 1 FROM [Kpis] AS [K] WHERE [K].[IngestionId] = [I].[Id])
                    ) AS [Ranked]
                    WHERE [Ranked].[Rn] = 1
                )
            ");

            // Runs after the trim above, because that ranking reads Ingestions.
            migrationBuilder.DropTable(
                name: "Ingestions");

            // Dropped before the IngestionId column, since the key includes it.
            migrationBuilder.DropPrimaryKey(
                name: "PK_Kpis",
                table: "Kpis");

            // Metrics were reduced above to one ingestion per app, so re-keying by AppId and Key
            // can't collide.
            migrationBuilder.DropColumn(
                name: "IngestionId",
                table: "Kpis");

            // Restores the column comment that Up removed.
            migrationBuilder.AlterColumn<Guid>(
                name: "AppId",
                table: "Kpis",
                type: "uniqueidentifier",
                nullable: false,
                comment: "Identifier of the corresponding app",
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier");

            migrationBuilder.AddPrimaryKey(
                name: "PK_Kpis",
                table: "Kpis",
                columns: new[] { "AppId", "Key" })
                .Annotation("SqlServer:Clustered", false);

            // Re-links Kpis to ProcessApps with cascade delete, as before Up ran.
            migrationBuilder.AddForeignKey(
                name: "FK_Kpis_AppId_ProcessApps_Id",
                table: "Kpis",
                column: "AppId",
                principalTable: "ProcessApps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
