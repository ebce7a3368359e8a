/*
 * Checks that JSON holding only a SemVersion field deserializes to the legacy version type. The
 * two-part "8.3" is read as 8.3.0, and there are no extra versions.
 */
using Newtonsoft.Json;
using Semver;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Tests;

public class IngestionVersionTests
{
    [Fact]
    public void A_stored_legacy_version_loads_as_its_main_version()
    {
        var version = JsonConvert.DeserializeObject<IngestionVersionSet>("{\"SemVersion\":\"8.3\"}");
        var legacy = Assert.IsType<LegacyIngestionVersion>(version);
        Assert.Equal(new SemVersion(8, 3, 0), legacy.Main);
        Assert.Empty(legacy.Extra);
    }
}
