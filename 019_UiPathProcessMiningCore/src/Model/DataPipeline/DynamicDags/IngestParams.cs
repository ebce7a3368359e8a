/*
 * Immutable bundle of ingest inputs: the app type, the source file's blob location and CSV parsing
 * options, the data mapping tables, the requested load, a blob-store scan flag, and the datasource
 * ids to query.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.ApplicationDataLocationProvider;
using UiPath.ProcessMining.Core.Services.DataMapping;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public record IngestParams(
    string AppTypeKey,
    BlobLocationForAirflowDto FileLocation,
    string FileFormat,
    CsvFileFormatOptions FileFormatOptions,
    IEnumerable<DataMappingTable> DataMappingTables,
    RequestedLoad Load,
    bool ScanBlobStore,
    IEnumerable<DatasourceId> QueryDatasourceIds
);
