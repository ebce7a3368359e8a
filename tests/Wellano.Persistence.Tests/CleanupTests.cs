using Wellano.Logging;
using Wellano.Persistence.Cleanup;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.PathMappings.Collections;

namespace Wellano.Persistence.Tests;

public class CleanupTests
{
    sealed class Mappings(string config, string logs) : ExtractionPathMappingsBase(config, logs);

    [Fact]
    public async Task OldRunsAreDeletedTheNewestKeptAndAnInterruptedRunMarkedKilled()
    {
        using var dir = new TempDir();
        var log = new NullLogger();
        var now = new DateTime(2026, 3, 10, 12, 0, 0, DateTimeKind.Utc);
        var mappings = new Mappings(dir.Path, dir.Path);
        var stats = mappings.NewStatisticsStore(log);
        var ext = ValidPath.FromRawName("orders");
        foreach (var days in new[] { 10, 9 })
        {
            var run = await stats.NewRunAsync(ext, now.AddDays(-days), null, default);
            File.WriteAllText(mappings.GetLogsPathMapping(ext).ToPath(ValidLogPath.FromRawName(run.Identifier.ItemName)), "");
        }
        var server = new ServerPathMappings("rpc", dir.Path, dir.Path);
        Directory.CreateDirectory(server.LogsListener.BaseDirectory);
        File.WriteAllText(Path.Combine(server.LogsListener.BaseDirectory, "_started_at.txt"), now.AddDays(-1).ToString("yyyyMMdd'T'HHmmss'.'fff'Z'"));

        var config = new CleanupConfigBuilder("wp-cleanup-test", log)
            .WithExtractions(mappings, TimeSpan.FromDays(1))
            .WithServer(ServerCleanupConfig.FromServerPathMappings(server, TimeSpan.FromDays(1)))
            .Build();
        Cleanup.Cleanup.CleanAll(config, now);

        var left = stats.ListNames(ext).ToArray();
        Assert.Equal(now.AddDays(-9), Assert.Single(left).GetUtcDateTime());
        Assert.Equal(RunState.FinishedErrors, (await stats.GetAsync(left[0], default)).Content.State);
        Assert.Single(Directory.GetFiles(mappings.Logs.ToPath(ext), "*.log"));
    }

    [Fact]
    public void AMutexLeftByACleanerThatDiedIsTakenOver()
    {
        var name = "wp-cleanup-abandoned-" + Guid.NewGuid().ToString("N");
        using var held = new Mutex(false, name);
        var holder = new Thread(() => held.WaitOne());
        holder.Start();
        holder.Join();

        var cleaned = false;
        var config = new CleanupConfigBuilder(name, new NullLogger()).WithAdditionalSteps(_ => cleaned = true).Build();
        Cleanup.Cleanup.CleanAll(config, DateTime.UtcNow);

        Assert.True(cleaned);
    }
}
