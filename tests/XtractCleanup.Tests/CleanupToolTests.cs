/*
 * Each test gets a fresh temp folder holding a copy of the test output's top-level files and fills
 * it with dated files. It then runs XtractCleanup.dll there through dotnet and checks the standard
 * error text and which files remain. Run requires exit code 0 and returns the error text, and
 * Dispose removes the folder.
 */
using System.Diagnostics;
using System.Globalization;

namespace XtractCleanup.Tests;

/// <summary>
/// Runs the cleanup tool as a process from a copy of its output folder (XuPathMappings.BaseDirectory),
/// over prepared logs, result-cache entries and Tableau temp files.
/// </summary>
public sealed class CleanupToolTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "xtractcleanup-" + Guid.NewGuid().ToString("N"));

    public CleanupToolTests()
    {
        Directory.CreateDirectory(dir);
        foreach (var file in Directory.EnumerateFiles(AppContext.BaseDirectory))
            File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
    }

    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// Builds a file-name stamp for UTC now minus ago, in the form yyyyMMddTHHmmss.fffZ with
    /// invariant digits.
    /// </summary>
    private static string Stamp(TimeSpan ago) => (DateTime.UtcNow - ago).ToString("yyyyMMdd'T'HHmmss'.'fff'Z'", CultureInfo.InvariantCulture);

    /// <summary>
    /// Creates a file holding {} at the given segments under the temp folder, making any missing
    /// parent folders, and returns its full path.
    /// </summary>
    private string Put(params string[] segments)
    {
        var path = Path.Combine([dir, .. segments]);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, "{}");
        return path;
    }

    /// <summary>
    /// One extraction run is a .json file and a .log file that share one stamp, and both paths are
    /// returned.
    /// </summary>
    private string[] RunFiles(string extraction, TimeSpan ago)
    {
        var stamp = Stamp(ago);
        return [Put("logs", "extractions", extraction, stamp + ".json"), Put("logs", "extractions", extraction, stamp + ".log")];
    }

    private string Run()
    {
        var process = Process.Start(new ProcessStartInfo("dotnet", "XtractCleanup.dll") { WorkingDirectory = dir, RedirectStandardError = true })!;
        // Standard error is read to its end before WaitForExit, so a full pipe buffer cannot stall
        // the tool.
        var output = process.StandardError.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        return output;
    }

    [Fact]
    public void DeletesOldFilesKeepsNewestRunAndNewFiles_SecondRunDeletesNothing()
    {
        // The two servers get different logMaxAge values (7 for RPC, 5 for web). The ages of the
        // server logs straddle them: a web log aged 6 goes and one aged 4 stays, while an RPC log
        // aged 8 goes and one aged 6 stays.
        File.WriteAllText(Put("config", "servers", "rpc", "general.json"), "{\"logMaxAge\":7}");
        File.WriteAllText(Put("config", "servers", "web", "general.json"), "{\"logMaxAge\":5,\"resultCacheMaxAge\":60}");
        // Files the first run must delete; run b aged 40 days goes, while the 30-day run, b's
        // newest, stays.
        string[] old =
        [
            .. RunFiles("a", TimeSpan.FromDays(9)),
            .. RunFiles("b", TimeSpan.FromDays(40)),
            Put("logs", "servers", "web", "worker", Stamp(TimeSpan.FromDays(6)) + ".log"),
            Put("logs", "servers", "rpc", "listener", Stamp(TimeSpan.FromDays(8)) + ".log"),
            Put("resultCache", "a", "20240101T000000.000Z", "general.json"),
            Put("resultCache", "a", "20240101T000000.000Z", "0.csv"),
            Put("result-cache", "x"),
            Put("tableau", "temp", "DataExtract_1.log"),
            Put("tableau", "temp", "hyper_db"),
        ];
        // Files that must survive: the newest run of each extraction whatever its age, the younger
        // server logs, a cache entry stamped 5 minutes ago and a Tableau temp file whose name does
        // not match the deleted ones.
        string[] kept =
        [
            .. RunFiles("a", TimeSpan.FromDays(1)),
            .. RunFiles("b", TimeSpan.FromDays(30)),
            Put("logs", "servers", "web", "listener", Stamp(TimeSpan.FromDays(4)) + ".log"),
            Put("logs", "servers", "rpc", "worker", Stamp(TimeSpan.FromDays(6)) + ".log"),
            Put("resultCache", "a", Stamp(TimeSpan.FromMinutes(5)), "general.json"),
            Put("tableau", "temp", "other.txt"),
        ];

        var output = Run();

        Assert.Contains("Deleted 1 logs in", output);
        Assert.Contains("Deleting cache entry", output);
        Assert.Contains("Deleted 1 Tableau log files", output);
        Assert.Contains("Tableau hyper db deleted", output);
        Assert.All(old, f => Assert.False(File.Exists(f), f));
        Assert.All(kept, f => Assert.True(File.Exists(f), f));

        // A second run over the cleaned folder must find no competing cleaner, report no deletions
        // and still keep every survivor.
        output = Run();
        Assert.DoesNotContain("another cleaning process", output);
        Assert.DoesNotContain("Deleted 1", output);
        Assert.All(kept, f => Assert.True(File.Exists(f), f));
    }

    [Fact]
    public void WhileAnotherCleanerHoldsTheMutex_DeletesNothing()
    {
        // A newer run is created beside the 60-day one, so the old run is not the newest and would
        // otherwise be deleted.
        var old = RunFiles("a", TimeSpan.FromDays(60));
        RunFiles("a", TimeSpan.FromDays(1));
        // Holding the named mutex the tool checks makes it report another cleaning process and
        // leave every file in place.
        using var mutex = new Mutex(true, "Local\\WellanoSoftware_XtractCleanup_Running");

        Assert.Contains("another cleaning process", Run());
        Assert.All(old, f => Assert.True(File.Exists(f), f));
        mutex.ReleaseMutex();
    }
}
