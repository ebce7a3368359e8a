/*
 * Moves each process app's stage-related columns into a Stages row of StageType 1, then points
 * every ingestion at that stage and makes Ingestions.StageId required. The steps must run in
 * order: clear the stage links, merge the stage rows, relink the ingestions, then tighten the
 * column. The stage Id is set equal to its app Id, so relinking needs no join. For example, app X
 * gets stage X, and each ingestion with AppId X gets StageId X.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class MigrateProcessAppsToStages : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The merge below may rewrite the Id of an existing type 1 stage. Clearing every stage
            // reference first keeps the foreign key from Ingestions.StageId from rejecting that
            // key change.
            migrationBuilder.Sql(@"
                UPDATE Ingestions
                SET StageId = NULL
            ");
            
            // This is an upsert keyed on the app and StageType 1, so running it again updates
            // stages rather than duplicating them. AppSecret is copied only on insert, so a
            // matched stage keeps its own secret.
            migrationBuilder.Sql(@"
                MERGE INTO Stages AS target
                USING (
                    SELECT
                        Id,
                        1 AS StageType,
                        SasUri,
                        AppSecret,
                        ProjectLocation,
                        SuccessfulIngestionId,
                        LastIngestionId,
                        DataSourceArgument,
                        DataSourceType,
                        DatasetId,
                        DatasinkId,
                        EltTransformPending,
                        Status
                    FROM ProcessApps
                ) AS source
                ON (target.AppId = source.Id AND target.StageType = 1)
                WHEN MATCHED THEN
                    UPDATE SET
                        target.Id = source.Id,
                        target.SasUri = source.SasUri,
                        target.SuccessfulIngestionId = source.SuccessfulIngestionId,
                        target.LastIngestionId = source.LastIngestionId,
                        target.DataSourceArgument = source.DataSourceArgument,
                        target.DataSourceType = source.DataSourceType,
                        target.DatasetId = source.DatasetId,
                        target.DatasinkId = source.DatasinkId,
                        target.EltTransformPending = source.EltTransformPending,
                        target.Status = source.Status,
                        target.ProjectLocation = source.ProjectLocation
                WHEN NOT MATCHED THEN
                    INSERT (       Id,     AppId,        StageType,        SasUri,        AppSecret,        ProjectLocation,        SuccessfulIngestionId,        LastIngestionId,        DataSourceArgument,        DataSourceType,        DatasetId,        DatasinkId,        EltTransformPending,        Status)
                    VALUES (source.Id, source.Id, source.StageType, source.SasUri, source.AppSecret, source.ProjectLocation, source.SuccessfulIngestionId, source.LastIngestionId, source.DataSourceArgument, source.DataSourceType, source.DatasetId, source.DatasinkId, source.EltTransformPending, source.Status);
            ");
            
            // Because each stage's Id now equals its app's Id, copying AppId gives every ingestion
            // its app's type 1 stage.
            migrationBuilder.Sql(@"
                UPDATE Ingestions
                SET StageId = AppId
            ");

            // This succeeds only because the update above left no null StageId.
            migrationBuilder.AlterColumn<Guid>(
                name: "StageId",
                table: "Ingestions",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"),
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldNullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Makes StageId nullable again so that ingestions can exist without a stage.
            migrationBuilder.AlterColumn<Guid>(
                name: "StageId",
                table: "Ingestions",
                type: "uniqueidentifier",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier");
        }
    }
}
