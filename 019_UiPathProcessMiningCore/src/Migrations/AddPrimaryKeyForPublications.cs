/*
 * Replaces the key of ProcessAppPublishHistory with a new Guid Id column and keeps an index on
 * AppId and Version. Down reverses this and restores the clustered AppId, Version key.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Core.Migrations
{
    /// <inheritdoc />
    public partial class AddPrimaryKeyForPublications : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A table holds one primary key, so the old one goes before a key with the same name
            // is added.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppPublishHistory",
                table: "ProcessAppPublishHistory");

            // The newId() default gives existing rows a value, so the non-null column can be added
            // to a filled table.
            migrationBuilder.AddColumn<Guid>(
                name: "Id",
                table: "ProcessAppPublishHistory",
                type: "uniqueidentifier",
                nullable: false,
                defaultValueSql: "newId()");

            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppPublishHistory",
                table: "ProcessAppPublishHistory",
                column: "Id");

            // This index serves lookups by AppId and Version, now that the pair is no longer the
            // key.
            migrationBuilder.CreateIndex(
                name: "IX_ProcessAppPublishHistory_AppId_Version",
                table: "ProcessAppPublishHistory",
                columns: new[] { "AppId", "Version" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Id is still in the key here, and a key column can't be dropped, so the key goes
            // first.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ProcessAppPublishHistory",
                table: "ProcessAppPublishHistory");

            migrationBuilder.DropIndex(
                name: "IX_ProcessAppPublishHistory_AppId_Version",
                table: "ProcessAppPublishHistory");

            migrationBuilder.DropColumn(
                name: "Id",
                table: "ProcessAppPublishHistory");

            // This fails if duplicate AppId and Version pairs were stored while Id was the key.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ProcessAppPublishHistory",
                table: "ProcessAppPublishHistory",
                columns: new[] { "AppId", "Version" })
                .Annotation("SqlServer:Clustered", true);
        }
    }
}
