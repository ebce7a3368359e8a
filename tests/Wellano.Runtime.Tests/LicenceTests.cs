using Wellano.Common.VersionHistory;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Stores;
using Wellano.Runtime.Core;
using Wellano.Runtime.RunParameters;
using Wellano.Runtime.TeltaRa;

namespace Wellano.Runtime.Tests;

public class LicenceTests
{
    private sealed class Mappings(string dir) : ExtractionPathMappingsBase(dir, dir);

    [Fact]
    public async Task RunWithoutLicenceIsRefusedAndMarkedFailed()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var log = new NullLogger();
        var licences = new LicenseStore(Path.Combine(dir, "license.json"), Path.Combine(dir, "license.fallback.json"));
        var runtime = new RuntimeEnvironment(null!, null!, new StatisticsStore(log, new Mappings(dir)), null!, null!, null!, null!, licences, null, new ExtractionRegistry());
        var env = new AuthenticatedEnvironment(runtime, log, new VersionNumber("1.0.0.0"), null!);
        var teltaRa = new TeltaRa.TeltaRa(null, null!, null!, null!);
        var name = ValidPath.FromRawName("mara");
        var job = new ExtractionJob(name.WithContent(new Extraction { Type = ExtractionType.Table }), default, new ParameterContext(), default, false, null!, null!, false);
        using var logger = await teltaRa.StartRunLoggerAsync(env, name, new ExtractionRegistry(), default);

        var refused = await Assert.ThrowsAsync<Exception>(() => teltaRa.StartRunAsync(env, job, logger, default));

        Assert.Equal("No license was found.", refused.Message);
        Assert.Equal(RunState.FinishedErrors, logger.Stats.Content.State);
    }
}
