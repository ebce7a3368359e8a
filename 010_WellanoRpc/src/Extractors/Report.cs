using ERPConnect;
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Extractors.Report;

// Stand-in: the Report extractor family stands in no part of this build. Its types carry only
// what the RPC exchanges call, and every call reports that the extractor is not available.

public sealed class ReportExtractionDefinition : JsonSerializableObject
{
    public override bool ReadJson(JsonReader reader) => throw ReportDefinitionHelper.Unavailable();

    public Task<ReportExtractionDefinition> QuickDetectColumns(IR3Connection connection, ILog logger, CancellationToken cancellationToken) =>
        throw ReportDefinitionHelper.Unavailable();
}

public static class ReportDefinitionHelper
{
    internal static NotSupportedException Unavailable() => new("The Report extractor is not available in this build.");

    public static Task<ReportExtractionDefinition> QuickGetReport(string? name, IR3Connection connection, ILog logger, CancellationToken cancellationToken) =>
        throw Unavailable();

    public static Task<IEnumerable<ReportExtractionDefinition>> LookupByReportName(string pattern, IR3Connection connection, ILog logger, CancellationToken cancellationToken) =>
        throw Unavailable();

    public static Task<IEnumerable<ReportExtractionDefinition>> LookupByTransactionCode(string tcode, IR3Connection connection, ILog logger, CancellationToken cancellationToken) =>
        throw Unavailable();
}
