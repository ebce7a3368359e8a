/*
 * Adds a UserData table holding one JSON text value per principal and key, tied to the Principals
 * table, and Down removes it again.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    /// <inheritdoc />
    public partial class AddTableUserData : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "UserData",
                columns: table => new
                {
                    PrincipalId = table.Column<Guid>(type: "uniqueidentifier", nullable: false, comment: "Identifier of the Principal owning the value"),
                    Key = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "Key used to retrieve the value"),
                    Value = table.Column<string>(type: "NVARCHAR(MAX)", nullable: false, comment: "Any valid JSON")
                },
                constraints: table =>
                {
                    // The composite key allows one value per key for each principal, so inserting
                    // an existing (PrincipalId, Key) pair fails rather than adding a second row;
                    // the index is created non-clustered.
                    table.PrimaryKey("PK_UserData", x => new { x.PrincipalId, x.Key })
                        .Annotation("SqlServer:Clustered", false);
                    // With cascade delete, removing a row from Principals also removes all of that
                    // principal's UserData rows.
                    table.ForeignKey(
                        name: "FK_UserDataEntry_PrincipalId_Principal_Id",
                        column: x => x.PrincipalId,
                        principalTable: "Principals",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table discards every stored value along with it.
            migrationBuilder.DropTable(
                name: "UserData");
        }
    }
}
