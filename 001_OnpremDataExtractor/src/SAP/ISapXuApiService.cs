/*
 * Declares the calls made to the SAP extraction server: creating, testing, listing and deleting
 * SAP connections, creating an Azure target connection and extractions, running an extraction with
 * an overriding where clause, reading table and field metadata, and fetching usage data.
 */
using OnpremDataExtractor.Dto;

namespace OnpremDataExtractor.SAP;

/// <summary>
/// The SAP extraction server's REST API as the SAP extraction service uses it.
/// </summary>
public interface ISapXuApiService
{
    Task<SapXuApiService.UsageDataDto> GetUsageData();

    Task<bool> CreateSapConnection(SapXuConnectionPayload config, string connectionName);

    Task<bool> TestSapConnection(string connectionName);

    Task<SapConnectionResponse> ListConnections();

    Task<bool> DeleteConnection(string connectionName);

    Task<bool> CreateAzureConnection(SapAzureConnectionConfig config, string connectionName);

    Task<bool> CreateExtraction(SapXuExtractionPayload config, string extractionName);

    /// <summary>
    /// Returns the raw HTTP response rather than a success flag, so the caller reads the status and
    /// body itself.
    /// </summary>
    Task<HttpResponseMessage> RunExtractionWithWhereClauseOverride(string extractionName, string whereClause, int rowCount = -1);

    Task<SapXuTableMetadataResponse> GetAllTableMetadata(string connectionName, string filter = "");

    Task<SapXuTableFieldsMetadataResponse> GetTableFieldsMetadata(string connectionName, string tableName);
}
