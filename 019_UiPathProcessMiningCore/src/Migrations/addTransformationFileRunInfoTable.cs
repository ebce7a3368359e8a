/*
 * Entity Framework Core migration that adds a SQL Server table holding one last-build timestamp
 * for each file path within an app, and removes that table again when rolled back.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    public partial class addTransformationFileRunInfoTable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // FullPath gets a bounded length because an nvarchar(max) column cannot be an index
            // key column, and this column is part of the primary key.
            migrationBuilder.CreateTable(
                name: "TransformationFileRunInfo",
                columns: table => new
                {
                    AppId = table.Column<Guid>(type: "uniqueidentifier", nullable: false, comment: "Identifier of the corresponding app"),
                    FullPath = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    LastBuildTimestamp = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows one row per (AppId, FullPath) pair, so the same
                    // path can appear under different apps but a duplicate pair is rejected.
                    table.PrimaryKey("PK_TransformationFileRunInfo", x => new { x.AppId, x.FullPath })
                        .Annotation("SqlServer:Clustered", true);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the table together with all the timestamps stored in it.
            migrationBuilder.DropTable(
                name: "TransformationFileRunInfo");
        }
    }
}
