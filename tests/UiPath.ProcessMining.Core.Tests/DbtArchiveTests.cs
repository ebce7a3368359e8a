/*
 * Checks that extracting a tar into a folder that already holds a project overwrites an existing
 * file completely. The old file's text is longer than the new entry's, so any leftover bytes would
 * show up in the text read back.
 */
using System.Formats.Tar;
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using UiPath.ProcessMining.Core.Services.DbtApp;

namespace UiPath.ProcessMining.Core.Tests;

public class DbtArchiveTests
{
    [Fact]
    public async Task Extracting_a_tar_over_an_earlier_project_replaces_each_file_whole()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            Directory.CreateDirectory(Path.Combine(folder, "models"));
            await File.WriteAllTextAsync(Path.Combine(folder, "models", "cases.sql"), "select * from a_much_longer_source_table");
            using var tar = new MemoryStream();
            // leaveOpen keeps the memory stream usable after the writer is disposed, which
            // finishes the archive. The position is then rewound so extraction reads from the
            // start.
            await using (var writer = new TarWriter(tar, leaveOpen: true))
            {
                await writer.WriteEntryAsync(new PaxTarEntry(TarEntryType.RegularFile, "models/cases.sql")
                    { DataStream = new MemoryStream(Encoding.UTF8.GetBytes("select 1")) });
            }
            tar.Position = 0;

            await new ArchiveManager(NullLogger<ArchiveManager>.Instance).ExtractTarToDirectory(tar, folder, CancellationToken.None);

            Assert.Equal("select 1", await File.ReadAllTextAsync(Path.Combine(folder, "models", "cases.sql")));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
