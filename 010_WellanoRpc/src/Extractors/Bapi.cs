using ERPConnect;
using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;
using Wellano.Json;

namespace Wellano.Extractors.Bapi;

// Stand-in: the Bapi extractor family stands in no part of this build. Its types carry only what
// the RPC exchanges call, and every call reports that the extractor is not available.

internal static class BapiUnavailable
{
    public static NotSupportedException Error() => new("The Bapi extractor is not available in this build.");
}

public sealed class BapiDefinition : JsonSerializableObject, IRfcExtractionDefinition
{
    public BapiDefinition() { }

    public BapiDefinition(string name, string description) => TechnicalName = name;

    public string TechnicalName { get; } = string.Empty;
    public IComplexParameterizableObject Parameterization => throw BapiUnavailable.Error();
    public IEnumerable<ResultColumn> NewResultColumns(ColumnNameConverter columnNameConverter) => throw BapiUnavailable.Error();
    public IEnumerable<string> CollectSapObjectNames() => throw BapiUnavailable.Error();
    public IExtractor NewExtractor(IR3Connection connection) => throw BapiUnavailable.Error();
    public object ObjectCopyDeep() => throw BapiUnavailable.Error();
    public override bool ReadJson(JsonReader reader) => throw BapiUnavailable.Error();
    public void Retrieve(IR3Connection connection) => throw BapiUnavailable.Error();
    public void RefreshMetadata(IR3Connection connection) => throw BapiUnavailable.Error();
}

public static class BapiLookup
{
    public static IEnumerable<BapiDefinition> Search(IR3Connection connection, string namePattern, string groupPattern) =>
        throw BapiUnavailable.Error();
}
