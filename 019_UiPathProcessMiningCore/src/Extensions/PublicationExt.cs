/*
 * A publication matches an ingestion only when its version, dbt timestamp and process-tree
 * timestamp all equal the ones that ingestion used; a null ingestion never matches.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Extensions;

public static class PublicationExt
{
    public static bool MatchesWithIngestion( this ProcessAppPublication publication, Ingestion ingestion)
    {
        return ingestion is not null &&
               publication.Version == ingestion.EditVersion &&
               publication.DbtTimestamp == ingestion.UsedDbtTimestamp &&
               publication.ProcessTreeTimestamp == ingestion.UsedProcessTreeTimestamp;
    }
}
