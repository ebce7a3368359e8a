using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable
namespace UiPath.ProcessMining.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(global::UiPath.ProcessMining.Core.Entities.MetadataDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20220120155256_Initial")]
    public partial class Initial : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        // The first schema's statements are not part of this source; the migration only marks the
        // starting point that the later migrations build on.
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
