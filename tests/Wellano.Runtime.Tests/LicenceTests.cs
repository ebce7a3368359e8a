using Tests.Core.Stores;
using Wellano.Common.VersionHistory;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.Stores;
using Wellano.Runtime.RunParameters;
using Wellano.Runtime.TeltaRa;

namespace Wellano.Runtime.Tests;

public class LicenceTests
{
    [Fact]
    public async Task RunWithoutLicenceIsRefusedAndMarkedFailed()
    {
        // Tests.Core's builders serve a licence from memory, so the missing licence file needs the real store.
        var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        // Both paths name files in the temp folder that were never created, so the store has
        // neither a licence nor a fallback to load.
        var licences = new LicenseStore(missing + ".json", missing + ".fallback.json");
        var runtime = new RuntimeEnvironment(null!, null!, new ConfigurableStatisticsStore([]), null!, null!, null!, null!, licences, null, new DummyExtractionLock());
        var env = new AuthenticatedEnvironment(runtime, new LogDummy(), new VersionNumber("1.0.0.0"), null!);
        var teltaRa = new TeltaRa.TeltaRa(null, null!, null!, null!);
        var name = ValidPath.FromRawName("mara");
        var job = new ExtractionJob(name.WithContent(new Extraction { Type = ExtractionType.Table }), default, new ParameterContext(), default, false, null!, null!, false);
        using var logger = await teltaRa.StartRunLoggerAsync(env, name, new DummyExtractionLock(), default);

        // ThrowsAsync needs the exact type, so the refusal must be a plain Exception, not a
        // subclass.
        var refused = await Assert.ThrowsAsync<Exception>(() => teltaRa.StartRunAsync(env, job, logger, default));

        Assert.Equal("No license was found.", refused.Message);
        // The refusal still closes the run's statistics as finished with errors.
        Assert.Equal(RunState.FinishedErrors, logger.Stats.Content.State);
    }
}
