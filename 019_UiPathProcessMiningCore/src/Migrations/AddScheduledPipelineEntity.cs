/*
 * Up creates the ScheduledPipelines table, where each row links a bigint PipelineId to a required
 * Stage, and indexes it by StageId. Down drops the table. The table shape matches the
 * ScheduledPipeline entity in the partial class's target model.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddScheduledPipelineEntity : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ScheduledPipelines",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    PipelineId = table.Column<long>(type: "bigint", nullable: false),
                    StageId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ScheduledPipelines", x => x.Id);
                    // Cascade delete means removing a Stage also deletes its scheduled pipeline
                    // rows, so none can point to a missing stage.
                    table.ForeignKey(
                        name: "FK_ScheduledPipelines_Stages_StageId",
                        column: x => x.StageId,
                        principalTable: "Stages",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The index is not unique, so one stage may own several scheduled pipelines.
            migrationBuilder.CreateIndex(
                name: "IX_ScheduledPipelines_StageId",
                table: "ScheduledPipelines",
                column: "StageId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its foreign key and index, and any stored rows are
            // lost.
            migrationBuilder.DropTable(
                name: "ScheduledPipelines");
        }
    }
}
