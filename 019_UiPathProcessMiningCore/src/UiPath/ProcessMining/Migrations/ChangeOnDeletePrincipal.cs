/*
 * Changes what happens to the user columns of ProcessAppEdits and ProcessAppPublishHistory when a
 * principal is deleted. Up drops each foreign key to Principals, makes UserId nullable and
 * re-creates the key with SET NULL. Deleting a principal then keeps its edits and publications and
 * only clears the user who made them. Down runs the same drop, alter and re-add steps in reverse:
 * the columns become non-nullable and the keys cascade, so deleting a principal also deletes those
 * rows.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    public partial class ChangeOnDeletePrincipal : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys are dropped first because SQL Server will not alter a column that
            // a constraint still references.
            migrationBuilder.DropForeignKey(
                name: "FK_ProcessAppEdits_Principals_UserId",
                table: "ProcessAppEdits");

            migrationBuilder.DropForeignKey(
                name: "FK_ProcessAppPublishHistory_Principals_UserId",
                table: "ProcessAppPublishHistory");

            // The columns must allow NULL before a SET NULL key can be added on them, so these
            // alterations must run before the AddForeignKey steps.
            migrationBuilder.AlterColumn<Guid>(
                name: "UserId",
                table: "ProcessAppPublishHistory",
                type: "uniqueidentifier",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier");

            migrationBuilder.AlterColumn<Guid>(
                name: "UserId",
                table: "ProcessAppEdits",
                type: "uniqueidentifier",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier");

            // The keys are re-created with the same constraint names they were dropped under, so
            // Down can find and drop them again by name.
            migrationBuilder.AddForeignKey(
                name: "FK_ProcessAppEdits_Principals_UserId",
                table: "ProcessAppEdits",
                column: "UserId",
                principalTable: "Principals",
                principalColumn: "Id",
                onDelete: ReferentialAction.SetNull);

            migrationBuilder.AddForeignKey(
                name: "FK_ProcessAppPublishHistory_Principals_UserId",
                table: "ProcessAppPublishHistory",
                column: "UserId",
                principalTable: "Principals",
                principalColumn: "Id",
                onDelete: ReferentialAction.SetNull);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_ProcessAppEdits_Principals_UserId",
                table: "ProcessAppEdits");

            migrationBuilder.DropForeignKey(
                name: "FK_ProcessAppPublishHistory_Principals_UserId",
                table: "ProcessAppPublishHistory");

            // Going back to non-nullable needs a defaultValue for any rows whose UserId is NULL at
            // that point.
            migrationBuilder.AlterColumn<Guid>(
                name: "UserId",
                table: "ProcessAppPublishHistory",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"),
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldNullable: true);

            migrationBuilder.AlterColumn<Guid>(
                name: "UserId",
                table: "ProcessAppEdits",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"),
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldNullable: true);

            // With Cascade, deleting a principal also deletes the rows that reference it in both
            // tables.
            migrationBuilder.AddForeignKey(
                name: "FK_ProcessAppEdits_Principals_UserId",
                table: "ProcessAppEdits",
                column: "UserId",
                principalTable: "Principals",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_ProcessAppPublishHistory_Principals_UserId",
                table: "ProcessAppPublishHistory",
                column: "UserId",
                principalTable: "Principals",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
