/*
 * Loads the web server and config general settings once in CreateAsync, then uses them to clear
 * the result cache and run an optional extra cleanup callback. The constructor is private, so
 * CreateAsync is the only way to build an instance. A missing web settings file is tolerated, and
 * the defaults object is kept. Both log retention ages fall back to 30 days when the stored value
 * is zero or negative.
 */
using Wellano.Distillery.Common;
using Wellano.Logging;
using Wellano.Persistence.Cleanup;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Stores;
using Xtract.Common;
using Xtract.Server.Persistence;

namespace XtractCleanup.Core;

public sealed class CleanerLegacy
{
    private readonly LoggerBase logger;
    private readonly Action<CleanerLegacy, CleanupConfig>? additionalCleanupAction;

    public XtractWebServerSettings WebGeneralSettings { get; }
    public ConfigGeneralSettings ConfigGeneralSettings { get; }

    public TimeSpan MaxWebServerLogAge { get; }
    public TimeSpan MaxRpcServerLogAge { get; }

    private CleanerLegacy(LoggerBase logger, XtractWebServerSettings webGeneralSettings, ConfigGeneralSettings configGeneralSettings, Action<CleanerLegacy, CleanupConfig>? additionalCleanup)
    {
        this.logger = logger;
        WebGeneralSettings = webGeneralSettings;
        ConfigGeneralSettings = configGeneralSettings;
        additionalCleanupAction = additionalCleanup;

        // A LogMaxAge of 0 or below becomes 30 days; for example, -5 gives 30 days, while 7 gives
        // 7 days.
        MaxWebServerLogAge = TimeSpan.FromDays(WebGeneralSettings.LogMaxAge <= 0 ? 30 : WebGeneralSettings.LogMaxAge);
        MaxRpcServerLogAge = TimeSpan.FromDays(ConfigGeneralSettings.LogMaxAge <= 0 ? 30 : ConfigGeneralSettings.LogMaxAge);
    }

    public static async Task<CleanerLegacy> CreateAsync(LoggerBase logger, Action<CleanerLegacy, CleanupConfig>? additionalCleanup)
    {
        IStore<XtractWebServerSettings> store = new SingleJsonStore<XtractWebServerSettings>(logger, XuPathMappings.Current.Web.General);
        var hostGeneralSettings = new DefaultWebServerSettings();

        try
        {
            // Only a missing file or directory is swallowed here; any other IO error propagates
            // out of CreateAsync.
            await store.GetAsync(hostGeneralSettings, CancellationToken.None);
        }
        catch (IOException e) when (e is DirectoryNotFoundException || e is FileNotFoundException)
        {
            // the web general file does not exist, we cannot include that in our cleanup
        }

        // A null result from the config store falls back to a fresh settings object.
        var configGeneralSettings = new ConfigGeneralStore(XuPathMappings.ConfigDirectory, logger).Get() ?? new ConfigGeneralSettings();

        return new CleanerLegacy(logger, hostGeneralSettings, configGeneralSettings, additionalCleanup);
    }

    void DeleteCacheFiles(CleanupConfig config)
    {
        config.Log("Cleaning up result cache...");
        // ResultCacheMaxAge is read as minutes for the cache's age limit.
        var resultCache = new Wellano.Runtime.ResultCache.ResultCache(XuPathMappings.Current.Cache, TimeSpan.FromMinutes(WebGeneralSettings.ResultCacheMaxAge));
        resultCache.Cleanup(logger.WithSource("ResultCacheCleanup"));
        try
        {
            // Also removes a result-cache folder under the working directory; any failure,
            // including its absence, is ignored.
            Directory.Delete(Path.Combine(".", "result-cache"), true);
        }
        catch
        {
        }
    }

    public void Clean(CleanupConfig config)
    {
        DeleteCacheFiles(config);

        // Runs only after the cache cleanup and receives this instance, so the callback can read
        // its settings and log ages.
        additionalCleanupAction?.Invoke(this, config);
    }
}
