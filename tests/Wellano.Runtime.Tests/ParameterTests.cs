using Wellano.Extractors.Common;
using Wellano.Persistence.Error;
using Wellano.Runtime.RunParameters;

namespace Wellano.Runtime.Tests;

public class ParameterTests
{
    /// <summary>
    /// Returns the set plus the parameters the tests look up, including Matnr, which sits inside
    /// the Items record template.
    /// </summary>
    private static (ComplexRuntimeParameterSet, ScalarRuntimeParameter, ListRuntimeParameter, ScalarRuntimeParameter) NewSet()
    {
        var year = new ScalarRuntimeParameter("Year", RuntimeParameterType.Number);
        var names = new ListRuntimeParameter("Names") { ScalarTemplate = new ScalarRuntimeParameter("Name", RuntimeParameterType.String) };
        var matnr = new ScalarRuntimeParameter("Matnr", RuntimeParameterType.String);
        var record = new RecordRuntimeParameter("Item");
        record.Add(matnr);
        var items = new ListRuntimeParameter("Items") { RecordTemplate = record };
        return (new ComplexRuntimeParameterSet { year, names, items }, year, names, matnr);
    }

    [Fact]
    public void NameValuePairsResolveAndBadNumbersAreRejected()
    {
        var (set, year, names, _) = NewSet();

        // "Other" matches no parameter in the set and is passed over without an error; "a,b"
        // splits on the comma into two list elements.
        var mapping = new ParameterProcessor([("Year", "2024"), ("Names", "a,b"), ("Other", "x")]).BuildSimpleMapping(set);

        Assert.Equal(2024m, (decimal)(Number)mapping[year]!);
        Assert.Equal(["a", "b"], (IEnumerable<string>)mapping[names]!);
        // A comma inside a number is rejected, so "1,000" is not read as a thousands separator.
        Assert.Throws<ParameterException>(() => new ParameterProcessor([("Year", "1,000")]).BuildSimpleMapping(set));
    }

    [Fact]
    public void NameValuePairListsMapElementByElement()
    {
        var (set, _, names, _) = NewSet();

        var mapping = new ParameterProcessor([("Names", "a,b")]).BuildComplexParameterMapping(set);

        var values = new List<object>();
        // MoveNext moves the list on by one element, and the scalar template then yields that
        // element's value.
        while (mapping.MoveNext(names))
            values.Add(mapping.GetValueForParameter(names.ScalarTemplate!));
        Assert.Equal(["a", "b"], values);
    }

    [Fact]
    public void ComplexJsonMapsRecordListsElementByElement()
    {
        var (set, year, _, matnr) = NewSet();
        var items = set["Items"];

        // Scalars are read directly; record lists are walked by moving through the list parameter
        // and reading the record's fields.
        var mapping = new ParameterProcessor("""{ "Year": 2024, "Items": [ { "Matnr": "M1" }, { "Matnr": "M2" } ] }""").BuildComplexParameterMapping(set);

        Assert.Equal(2024m, mapping.GetValueForParameter(year));
        var values = new List<object>();
        while (mapping.MoveNext(items))
            values.Add(mapping.GetValueForParameter(matnr));
        Assert.Equal(["M1", "M2"], values);
        // Names is absent from the JSON, so its list has no element to move to.
        Assert.False(mapping.MoveNext(set["Names"]));
    }
}
