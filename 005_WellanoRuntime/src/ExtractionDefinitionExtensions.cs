using Wellano.Persistence;
using Wellano.Extractors.Common;
using Wellano.Persistence.Core;

namespace Wellano.Runtime;

/// <summary>
/// Class containing extension methods for the class <see cref="ExtractionType"/>.
/// </summary>
public static class ExtractionDefinitionExtensions
{
    /// <summary>
    /// Checks, if the extraction (ETL) uses real data for extraction preview or not.
    /// </summary>
    /// <param name="t">Extraction type</param>
    public static bool UsesRealDataForPreview(this ExtractionType t) =>
        t is ExtractionType.ByTableNameBw or ExtractionType.BwCube
            or ExtractionType.ByTableNameStandard or ExtractionType.Query
            or ExtractionType.Implicit or ExtractionType.ByDtoClass;
}
