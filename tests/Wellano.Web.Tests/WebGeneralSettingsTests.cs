/*
 * Round-trips WebGeneralSettings through a temporary folder: SingleJsonStore writes a file where
 * only ServerAuthentication is set, then WebGeneralSettings.GetAsync reads it back.
 */
using Tests.Core.Stores;
using Wellano.Persistence.Stores;

namespace Wellano.Web.Tests;

public class WebGeneralSettingsTests
{
    [Fact]
    public async Task SettingsSavedWithoutPortsLoadAgain()
    {
        var dir = Directory.CreateTempSubdirectory("web-").FullName;
        try
        {
            Wellano.Logging.ILog log = new LogDummy();
            var path = Path.Combine(dir, "general.json");
            await new SingleJsonStore<WebGeneralSettings>(log, path).PutAsync(FileMode.Create, new WebGeneralSettings { ServerAuthentication = ServerAuthentication.Custom }, default);

            var loaded = await WebGeneralSettings.GetAsync(log, path, default);
            Assert.Equal(ServerAuthentication.Custom, loaded.ServerAuthentication);
        }
        finally
        {
            // The recursive delete in finally removes the temp folder and its file even when an
            // assertion fails.
            Directory.Delete(dir, true);
        }
    }
}
