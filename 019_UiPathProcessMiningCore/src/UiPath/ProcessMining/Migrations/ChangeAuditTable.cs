/*
 * EF Core migration that reshapes the Audit table by dropping it and creating it again rather than
 * altering columns, so any rows already in Audit are discarded whichever way it runs. Up moves to
 * a shape where User is a GUID and Category and DetailsJSON are added. Down restores the earlier
 * shape.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using UiPath.ProcessMining.Core.Entities;

#nullable disable

namespace UiPath.ProcessMining.Migrations
{
    public partial class ChangeAuditTable : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The table must be dropped first because CreateTable below reuses the name "Audit"
            // and would fail while the old table still exists.
            migrationBuilder.DropTable(
                name: "Audit");

            // All new columns are non-nullable, so every insert must supply Category and
            // DetailsJSON. Timestamp may be omitted, since the server then fills in getutcdate().
            migrationBuilder.CreateTable(
                name: "Audit",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Timestamp = table.Column<DateTime>(type: "datetime2", nullable: false, defaultValueSql: "(getutcdate())"),
                    Tenant = table.Column<Guid>(type: "uniqueidentifier", nullable: false, comment: "Tenant GUID"),
                    User = table.Column<Guid>(type: "uniqueidentifier", nullable: false, comment: "Subject/ who performed the operation. Typically user key."),
                    Entity = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "Object/ who was affected. E.g. app guid."),
                    Category = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "The type of action that was performed. E.g. access control."),
                    Action = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "What action was performed"),
                    Details = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "Extra details/ information about the operation"),
                    DetailsJSON = table.Column<string>(type: "nvarchar(3000)", maxLength: 3000, nullable: false, comment: "Extra details/ information about the operation")
                },
                constraints: table =>
                {
                    // The clustered key puts Timestamp before Id, so rows are stored in time
                    // order. Id only needs to be unique among rows that share the same Timestamp.
                    table.PrimaryKey("PK_Audit", x => new { x.Timestamp, x.Id })
                        .Annotation("SqlServer:Clustered", true);
                });
        }

        /// <summary>
        /// Reverses Up with the same drop-then-create order, again losing every stored audit row.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Audit");

            // The earlier shape stores User as nvarchar(255) rather than a GUID, and it has no
            // Category or DetailsJSON columns.
            migrationBuilder.CreateTable(
                name: "Audit",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Timestamp = table.Column<DateTime>(type: "datetime2", nullable: false, defaultValueSql: "(getutcdate())"),
                    Tenant = table.Column<Guid>(type: "uniqueidentifier", nullable: false, comment: "Tenant GUID"),
                    User = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "Subject/ who performed the operation. Typically user key."),
                    Entity = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "Object/ who was affected. E.g. app guid."),
                    Action = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "What operation was performed"),
                    Details = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false, comment: "Extra details/ information about the operation")
                },
                constraints: table =>
                {
                    // The key matches the one in Up, so clustering and row order stay the same
                    // across both directions.
                    table.PrimaryKey("PK_Audit", x => new { x.Timestamp, x.Id })
                        .Annotation("SqlServer:Clustered", true);
                });
        }
    }
}
