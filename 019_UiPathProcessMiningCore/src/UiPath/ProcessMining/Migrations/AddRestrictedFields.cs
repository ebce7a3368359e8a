/*
 * Adds three SQL Server tables that link process apps, field ids and principals, with Up creating
 * them and Down removing them. ConfiguredRestrictedFields lists field ids per app,
 * ConfiguredRestrictedFieldAssignments ties each listed field to an assignee principal, and
 * RestrictedFields ties app, field and user in one row. Up creates ConfiguredRestrictedFields
 * first because the assignments table's composite foreign key points at it, and Down drops in the
 * reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    [DbContext(typeof(UiPath.ProcessMining.Core.Entities.MetadataDbContext))]
    [Migration("20221122120303_AddRestrictedFields")]
    public partial class AddRestrictedFields : Migration
    {
        /// <summary>
        /// Deleting a process app removes its rows from all three tables through cascading foreign
        /// keys.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ConfiguredRestrictedFields",
                columns: table => new
                {
                    AppId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FieldId = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false)
                },
                constraints: table =>
                {
                    // The key is composite, so a field id is unique only within one app; the same
                    // field id can be listed for several apps.
                    table.PrimaryKey("PK_ConfiguredRestrictedFields", x => new { x.AppId, x.FieldId });
                    table.ForeignKey(
                        name: "FK_ConfiguredRestrictedFields_ProcessApps_AppId",
                        column: x => x.AppId,
                        principalTable: "ProcessApps",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "RestrictedFields",
                columns: table => new
                {
                    AppId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FieldId = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // A user can hold several fields of one app but not the same field twice; this
                    // field id is not checked against ConfiguredRestrictedFields.
                    table.PrimaryKey("PK_RestrictedFields", x => new { x.AppId, x.FieldId, x.UserId });
                    table.ForeignKey(
                        name: "FK_RestrictedFields_ProcessApps_AppId",
                        column: x => x.AppId,
                        principalTable: "ProcessApps",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Removing a principal also removes its rows here.
                    table.ForeignKey(
                        name: "FK_RestrictedFields_Principals_UserId",
                        column: x => x.UserId,
                        principalTable: "Principals",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "ConfiguredRestrictedFieldAssignments",
                columns: table => new
                {
                    AppId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FieldId = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false),
                    AssigneeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // For example, field "X" of app A assigned to principal P is stored as (A, X,
                    // P); assigning it to P again breaks this key.
                    table.PrimaryKey("PK_ConfiguredRestrictedFieldAssignments", x => new { x.AppId, x.FieldId, x.AssigneeId });
                    // No onDelete is given, so this key takes no action: deleting a configured
                    // field that still has assignments fails until those rows are removed. App
                    // deletion still reaches the assignments through the ProcessApps key below,
                    // and a second cascade path from ProcessApps through this key is one SQL
                    // Server rejects.
                    table.ForeignKey(
                        name: "FK_ConfiguredRestrictedFieldAssignments_ConfiguredRestrictedFields_AppId_FieldId",
                        columns: x => new { x.AppId, x.FieldId },
                        principalTable: "ConfiguredRestrictedFields",
                        principalColumns: new[] { "AppId", "FieldId" });
                    table.ForeignKey(
                        name: "FK_ConfiguredRestrictedFieldAssignments_Principals_AssigneeId",
                        column: x => x.AssigneeId,
                        principalTable: "Principals",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ConfiguredRestrictedFieldAssignments_ProcessApps_AppId",
                        column: x => x.AppId,
                        principalTable: "ProcessApps",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_ConfiguredRestrictedFieldAssignments_AppId",
                table: "ConfiguredRestrictedFieldAssignments",
                column: "AppId");

            // Lets lookups and cascading deletes by principal find assignment rows without
            // scanning the whole key.
            migrationBuilder.CreateIndex(
                name: "IX_ConfiguredRestrictedFieldAssignments_AssigneeId",
                table: "ConfiguredRestrictedFieldAssignments",
                column: "AssigneeId");

            migrationBuilder.CreateIndex(
                name: "IX_ConfiguredRestrictedFields_AppId",
                table: "ConfiguredRestrictedFields",
                column: "AppId");

            migrationBuilder.CreateIndex(
                name: "IX_RestrictedFields_AppId",
                table: "RestrictedFields",
                column: "AppId");

            migrationBuilder.CreateIndex(
                name: "IX_RestrictedFields_UserId",
                table: "RestrictedFields",
                column: "UserId");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Assignments are dropped first because their foreign key references
            // ConfiguredRestrictedFields, which cannot be dropped while that reference exists.
            migrationBuilder.DropTable(
                name: "ConfiguredRestrictedFieldAssignments");

            // RestrictedFields references only ProcessApps and Principals, which this migration
            // keeps, so its place in the drop order does not matter.
            migrationBuilder.DropTable(
                name: "RestrictedFields");

            migrationBuilder.DropTable(
                name: "ConfiguredRestrictedFields");
        }
    }
}
