/*
 * Verifies that strongly typed id wrappers serialize as their bare inner value with both
 * Newtonsoft.Json and System.Text.Json, including as dictionary keys. It also checks that the EF
 * Core converter on EditVersion maps to and from the plain number.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using Stj = System.Text.Json.JsonSerializer;

namespace UiPath.ProcessMining.Core.Tests;

public class StronglyTypedIdTests
{
    [Fact]
    public void Ids_are_written_as_their_plain_value_and_read_back()
    {
        var upload = new ExtractorUsageUploadDto(ExtractorId.New(), "{}", "1.0", "S1", "XU");
        var json = JsonConvert.SerializeObject(upload);
        // Id is written as a JSON string holding its value, not as an object with a Value
        // property.
        Assert.Contains($"\"Id\":\"{upload.Id.Value}\"", json);
        Assert.Equal(upload, JsonConvert.DeserializeObject<ExtractorUsageUploadDto>(json));

        var sinks = new Dictionary<StageId, DatasinkId> { [StageId.New()] = new DatasinkId(42) };
        var stj = Stj.Serialize(sinks);
        // As a dictionary key, StageId is written in its ToString form, and DatasinkId is written
        // as the bare number 42.
        Assert.Equal($"{{\"{sinks.Keys.Single()}\":42}}", stj);
        Assert.Equal(sinks, Stj.Deserialize<Dictionary<StageId, DatasinkId>>(stj));
    }

    [Fact]
    public void Ef_stores_the_underlying_value()
    {
        var converter = new EditVersion.EfCoreValueConverter();
        Assert.Equal(7, converter.ConvertToProvider(new EditVersion(7)));
        Assert.Equal(new EditVersion(7), converter.ConvertFromProvider(7));
    }
}
