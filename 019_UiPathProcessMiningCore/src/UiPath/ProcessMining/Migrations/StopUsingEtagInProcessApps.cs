#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace UiPath.ProcessMining.Migrations
{
    /// <inheritdoc />
    public partial class StopUsingEtagInProcessApps : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
