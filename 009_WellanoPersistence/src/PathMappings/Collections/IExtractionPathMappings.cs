using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;

namespace Wellano.Persistence.PathMappings.Collections
{
    /// <summary>
    /// Collection of path mappings for extractions which can be used to access all logs and
    /// also all path mappings with subdirectories per extractions for logs and runs
    /// (e.g. "ExtractionLogsMonthly" and "ExtractionRunsMonthly").
    /// </summary>
    public interface IExtractionPathMappings
    {
        /// <summary>
        /// Path mapping for all logs (that is nested PathMappings
        /// "ExtractionLogsDaily" and "ExtractionLogsMonthly").
        /// </summary>
        IDirectoryPathMapping Logs { get; }

        /// <summary>
        /// Gets the mapping to the logs of a given extractions.
        /// </summary>
        IPathMapping<ValidLogPath> GetLogsPathMapping(ValidPath extractionName);

        /// <summary>
        /// Gets the mapping to the runs of a given extraction.
        /// </summary>
        IPathMapping<ValidLogPath> GetRunsPathMapping(ValidPath extractionName);

        /// <summary>
        /// Creates a new statistics store.
        /// </summary>
        IStatisticsStore NewStatisticsStore(ILog log);
    }
}
