using Wellano.Logging;

namespace Wellano.UsageData.Tests;

public class UsageDataSettingsTests
{
    [Fact]
    public async Task UploadNeedsCollectionAndUnreadableSettingsFallBackToDefaults()
    {
        var dir = Directory.CreateTempSubdirectory("usage-").FullName;
        try
        {
            var logger = new LoggerCustom(_ => { });
            logger.Start(DateTime.UtcNow);
            var log = logger.WithSource("test");
            var path = Path.Combine(dir, "usage.json");
            // cleanupPeriod uses the TimeSpan d.hh:mm:ss form, here 7 days.
            File.WriteAllText(path, "{\"collectUsageData\": false, \"cleanupPeriod\": \"7.00:00:00\"}");
            var settings = await UsageDataSettings.LoadAsync(log, path, default);
            // With collection switched off, upload is off too.
            Assert.False(settings!.UploadUsageData);
            Assert.Equal(TimeSpan.FromDays(7), settings.CleanupTimeSpan);

            File.WriteAllText(path, "{ broken");
            settings = await UsageDataSettings.LoadAsync(log, path, default);
            // Unreadable JSON yields the default settings, which collect and upload, rather than
            // null or an exception.
            Assert.True(settings!.CollectUsageData && settings.UploadUsageData);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
