/*
 * Covers the runtime parameter set. It reads scalar and record parameters from JSON, looks up
 * nested fields by dotted names, and makes deep copies. It also generates unique default names,
 * refuses duplicate names and record cycles, and keeps list element types through a JSON round
 * trip.
 */
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Extractors.Tests;

public class ParameterTests
{
    [Fact]
    public void ParameterSetReadsScalarsAndRecords()
    {
        var set = JsonReader.FromJson<ComplexRuntimeParameterSet>(
            """{ "scalar": { "Year": { "type": "Integer" }, "Name": { "type": "String" } }, "record": { "R": { "scalar": { "X": { "type": "Flag" } } } } }""");

        // The JSON type Integer is read as RuntimeParameterType.Number.
        Assert.Equal(RuntimeParameterType.Number, ((ScalarRuntimeParameter)set["Year"]).Type);
        // A record field is addressed as the record name, a dot, then the field name; TryGetValue
        // avoids the exception the indexer throws for unknown names.
        Assert.True(set.TryGetValue("R.X", out var field));
        Assert.Equal("R.X", field.FullName);
        Assert.Throws<ArgumentException>(() => set["Missing"]);

        // The copy holds separate objects but writes the same JSON.
        var copy = set.CopyDeep();
        Assert.NotSame(set["R.X"], copy["R.X"]);
        Assert.Equal(JsonWriter.ToJson(set), JsonWriter.ToJson(copy));
    }

    [Fact]
    public void NamesAreUniqueAndRecordsRejectCycles()
    {
        var set = new ComplexRuntimeParameterSet();
        set.NewScalarRuntimeParameter();
        // Default names count up from Parameter0 and are shared between scalar and list
        // parameters.
        Assert.Equal("Parameter1", set.NewListRuntimeParameter().Name);
        // Adding a name that already exists throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => set.Add(new ScalarRuntimeParameter("Parameter0", RuntimeParameterType.Text)));

        var record = new RecordRuntimeParameter("R");
        var inner = new RecordRuntimeParameter("S");
        record.Add(inner);
        // S is already inside R, so adding R to S would form a cycle and is refused.
        Assert.Throws<ArgumentException>(() => inner.Add(record));
    }

    [Fact]
    public void ListParametersKeepTheirElementTypeThroughJson()
    {
        var set = new ComplexRuntimeParameterSet();
        set.NewListRuntimeParameter();
        set.Add(new ListRuntimeParameter("Rows") { RecordTemplate = new RecordRuntimeParameter { new ScalarRuntimeParameter("X", RuntimeParameterType.Number) } });

        var read = JsonReader.FromJson<ComplexRuntimeParameterSet>(JsonWriter.ToJson(set));

        // A list created with defaults reads back as a list of strings; one with a RecordTemplate
        // is described as Table, and the template's fields can be reached as Rows.X.
        Assert.Equal("List (string)", read["Parameter0"].TypeDescription);
        Assert.Equal("Table", read["Rows"].TypeDescription);
        Assert.Equal(RuntimeParameterType.Number, ((ScalarRuntimeParameter)read["Rows.X"]).Type);
    }
}
