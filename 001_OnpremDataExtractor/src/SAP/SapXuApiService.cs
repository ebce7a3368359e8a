/*
 * Wraps the /v1 REST endpoints of an extraction service behind one injected HttpClient, covering
 * connections, table extractions, their runs, status and logs, table metadata, and usage data.
 * Each method builds a relative URL, so the client's BaseAddress has to be set before any call.
 * Request bodies are the payload objects serialized with Newtonsoft.Json as UTF-8 JSON. Most
 * methods turn the HTTP status into a bool, a null or an empty result, and log the response body
 * on failure instead of throwing. The run and start methods return the raw HttpResponseMessage and
 * leave its handling to the caller. Transport exceptions from HttpClient are not caught anywhere.
 */
using System.Text;
using System.Web;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OnpremDataExtractor.Dto;

namespace OnpremDataExtractor.SAP;

public class SapXuApiService : ISapXuApiService
{
    /// <summary>
    /// Carries the response body and the first value of each of three response headers; a header
    /// field is null when the server did not send that header.
    /// </summary>
    public record UsageDataDto(string Content, string LicenseSerial, string Product, string Version);

    private readonly HttpClient _client;
    private readonly ILogger<SapXuApiService> _logger;

    public SapXuApiService(HttpClient client, ILogger<SapXuApiService> logger)
    {
        _client = client;
        _logger = logger;
        // This changes the injected client object itself, so it applies to every request made
        // through it and to any other holder of the same instance; HttpClient only accepts a
        // Timeout change before its first request is sent.
        _client.Timeout = Timeout.InfiniteTimeSpan; // Set an infinite timeout for all requests
    }
    /// <summary>
    /// On a non-success status it logs the body and returns null rather than throwing, so callers
    /// must null-check the result.
    /// </summary>
    public async Task<UsageDataDto> GetUsageData()
    {
        var response = await GetAsync("/v1/usagedata");
        if (response.IsSuccessStatusCode)
        {
            // TryGetValues leaves the out variable null when the header is missing, which is why
            // the values below are read with ?. before FirstOrDefault.
            response.Headers.TryGetValues("X-TS-LICENSE-SERIAL", out var licenseSerials);
            response.Headers.TryGetValues("X-TS-VERSION", out var versions);
            response.Headers.TryGetValues("X-TS-PRODUCT", out var products);

            var content = await response.Content.ReadAsStringAsync();
            var licenseSerial = licenseSerials?.FirstOrDefault();
            var product = products?.FirstOrDefault();
            var version = versions?.FirstOrDefault();

            return new UsageDataDto(content, licenseSerial, product, version);
        }
        else
        {
            _logger.LogError($"Error when retrieving usage data: {await response.Content.ReadAsStringAsync()}");
            return null;
        }
    }

    /// <summary>
    /// Goes through the PostAsync helper for the JSON body; the result is exactly
    /// IsSuccessStatusCode, and the body read below is only written to the log on failure.
    /// </summary>
    public async Task<bool> CreateSapConnection(SapXuConnectionPayload config, string connectionName)
    {
        var response = await PostAsync($"/v1/connections/sap/{connectionName}", config);
        // HttpResponseMessage.ToString gives the status line and headers, not the body.
        _logger.LogInformation(response.ToString());
        var content = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError($"Failed to create SAP connection {connectionName}: {content}");
        }
        else
        {
            _logger.LogInformation($"Successfully created SAP connection {connectionName}");
        }
        return response.IsSuccessStatusCode;
    }
    
    /// <summary>
    /// The body is not read and nothing is logged, so any non-2xx status simply yields false.
    /// </summary>
    public async Task<bool> TestSapConnection(string connectionName)
    {
        HttpResponseMessage response = await _client.GetAsync($"/v1/connections/sap/{connectionName}/test");
        return response.IsSuccessStatusCode;
    }
    
    /// <summary>
    /// The status code is not checked: an empty or "null" body falls back to an empty connection
    /// list, while an error body that is not valid JSON makes JsonConvert throw out of this method.
    /// </summary>
    public async Task<SapConnectionResponse> ListConnections()
    {
        // Send a GET request to the SAP Connector API endpoint that returns the list of connections
        HttpResponseMessage response = await _client.GetAsync("/v1/connections");

        // Read the response as a string
        string json = await response.Content.ReadAsStringAsync();

        // Deserialize the response into a SapConnectionResponse
        var connections = JsonConvert.DeserializeObject<SapConnectionResponse>(json) ?? new SapConnectionResponse
        {
            connections = new List<XtractCoreConnection>()
        };

        return connections;
    }
    
    /// <summary>
    /// The delete path has no connection-type segment, unlike the create paths, which include one.
    /// </summary>
    public async Task<bool> DeleteConnection(string connectionName)
    {
        // Send a DELETE request to remove the connection with the given name
        HttpResponseMessage response = await _client.DeleteAsync($"/v1/connections/{connectionName}");

        return response.IsSuccessStatusCode;
    }
    
    public async Task<bool> CreateAzureConnection(SapAzureConnectionConfig config, string connectionName)
    {
        // Serializes the config inline in the same way as the PostAsync helper does.
        HttpResponseMessage response = await _client.PostAsync($"/v1/connections/azureblob/{connectionName}", new StringContent(JsonConvert.SerializeObject(config), Encoding.UTF8, "application/json"));

        var content = await response.Content.ReadAsStringAsync();
        
        if (response.IsSuccessStatusCode)
        {
            _logger.LogInformation($"Successfully created Azure connection {connectionName}");
        }
        else
        {
            _logger.LogError($"Error when creating Azure connection {connectionName}: {content}");
        }

        return response.IsSuccessStatusCode;
    }
    
    /// <summary>
    /// Unlike the connection methods, the response body is read only in the failure branch.
    /// </summary>
    public async Task<bool> CreateExtraction(SapXuExtractionPayload config, string extractionName)
    {
        HttpResponseMessage response = await _client.PostAsync($"/v1/extractions/table/{extractionName}", new StringContent(JsonConvert.SerializeObject(config), Encoding.UTF8, "application/json"));

        if (response.IsSuccessStatusCode)
        {
            _logger.LogInformation($"Successfully created extraction {extractionName}");
        }
        else
        {
            _logger.LogError($"Error when creating extraction {extractionName}: {await response.Content.ReadAsStringAsync()}");
        }

        return response.IsSuccessStatusCode;
    }

    public async Task<SapXuListExtractionsResponse> ListExtractions()
    {
        HttpResponseMessage response = await _client.GetAsync($"/v1/extractions");
        // Pre-filled with an empty list so that a failed call still returns a usable, empty
        // result.
        var result = new SapXuListExtractionsResponse()
        {
            Extractions = new List<SapExtraction>()
        };

        if (response.IsSuccessStatusCode)
        {
            // On success this replaces the default, so an empty or "null" body makes the method
            // return null.
            result = JsonConvert.DeserializeObject<SapXuListExtractionsResponse>(await response.Content.ReadAsStringAsync());
        }
        else
        {
            _logger.LogError($"Error when retrieving the list of extractions: {await response.Content.ReadAsStringAsync()}");
        }

        return result;
    }
    
    
    
    /// <summary>
    /// A failed delete returns false without logging anything; only the attempt and a success are
    /// logged.
    /// </summary>
    public async Task<bool> DeleteExtraction(string extractionName)
    {
        _logger.LogInformation($"Deleting extraction {extractionName} ...");
        HttpResponseMessage response = await _client.DeleteAsync($"/v1/extractions/{extractionName}");
        if (response.IsSuccessStatusCode) 
        {
            _logger.LogInformation($"Successfully deleted extraction {extractionName}");
        }
        return response.IsSuccessStatusCode;
    }
    
    public async Task<HttpResponseMessage> RunExtraction(string extractionName, int rowCount = -1)
    {
        _logger.LogInformation($"Starting to run extraction {extractionName}");
        // language=E and exchange_rate_type=M are always sent; rows is added only for a positive
        // count. For example, rowCount 100 gives
        // "/v1/run/X?language=E&exchange_rate_type=M&rows=100", while the default -1 or 0 adds
        // nothing.
        return await _client.GetAsync($"/v1/run/{extractionName}?language=E&exchange_rate_type=M{(rowCount > 0 ? $"&rows={rowCount}" : "")}");
    }
    
    public async Task<HttpResponseMessage> RunExtractionWithWhereClauseOverride(string extractionName, string whereClause, int rowCount = -1)
    {
        _logger.LogInformation($"Starting to run extraction {extractionName}");
        // This variant sends whereClause in place of the language and exchange_rate_type
        // parameters; rows follows the same positive-only rule, so rowCount 0 sends only
        // whereClause.
        return await _client.GetAsync($"/v1/run/{extractionName}?whereClause={whereClause}{(rowCount > 0 ? $"&rows={rowCount}" : "")}");
    }
    
    public async Task<HttpResponseMessage> StartExtraction(string extractionName, int rowCount = -1)
    {
        _logger.LogInformation($"Starting to run extraction {extractionName}");
        // rows is the only query parameter here, so it opens with "?": rowCount 50 gives
        // "/v1/start/X?rows=50".
        return await _client.GetAsync($"/v1/start/{extractionName}{(rowCount > 0 ? $"?rows={rowCount}" : "")}");
    }
    
    /// <summary>
    /// The timestamp is a path segment that selects one run of the extraction; the method returns
    /// only that run's State, or null.
    /// </summary>
    public async Task<string> GetExtractionStatus(string extractionName, string timestamp)
    {
        HttpResponseMessage response = await _client.GetAsync($"/v1/logs/extractions/{extractionName}/{timestamp}");
        SapExtractionLogsResponse extractionLogsResponse;
        try
        {
            // Reading and parsing happen inside the try, so a failed read or a non-JSON error body
            // is logged as a parse error and returns null before the status check runs.
            extractionLogsResponse = JsonConvert.DeserializeObject<SapExtractionLogsResponse>(await response.Content.ReadAsStringAsync());
        }
        catch (Exception e)
        {
            _logger.LogError($"Failed to retrieve status for extraction {extractionName} at {timestamp}: Error when parsing server response: {e.Message}.");
            return null;
        }
        // A null result from a successful call, for example an empty body, is treated the same way
        // as a failed status.
        if (!response.IsSuccessStatusCode || extractionLogsResponse == null)
        {
            _logger.LogError($"Failed to retrieve status for extraction {extractionName} at {timestamp}: {await response.Content.ReadAsStringAsync()}");
            return null;
        }
        return extractionLogsResponse.State;
    }

    /// <summary>
    /// Same request shape as GetExtractionStatus plus a /log suffix, but it returns the whole
    /// parsed object.
    /// </summary>
    public async Task<SapExtractionLogsResponse> GetExtractionLogs(string extractionName, string timestamp)
    {
        var response = await _client.GetAsync($"/v1/logs/extractions/{extractionName}/{timestamp}/log");
        SapExtractionLogsResponse? extractionLogsResponse;
        string logsResponse;
        try
        {
            logsResponse = await response.Content.ReadAsStringAsync();
            extractionLogsResponse = JsonConvert.DeserializeObject<SapExtractionLogsResponse>(logsResponse);
        }
        catch (Exception e)
        {
            _logger.LogError($"Failed to retrieve logs for extraction {extractionName} at {timestamp}: Error when parsing server response: {e.Message}.");
            return null;
        }
        // Unlike GetExtractionStatus, this branch only logs and does not return: a non-2xx body
        // that parses as JSON is still returned, and null comes back only when parsing throws or
        // yields null.
        if (!response.IsSuccessStatusCode || extractionLogsResponse == null)
        {
            _logger.LogError($"Failed to retrieve logs for extraction {extractionName} at {timestamp}: {await response.Content.ReadAsStringAsync()}");
        }
        return extractionLogsResponse;
    }

    public async Task<bool> CancelExtraction(string extractionName)
    {
        // Cancellation is sent as a GET to the stop endpoint, with no body.
        HttpResponseMessage response = await _client.GetAsync($"/v1/stop/{extractionName}");
        if (response.IsSuccessStatusCode)
        {
            _logger.LogInformation($"Successfully cancelled extraction {extractionName}");
        }
        else
        {
            _logger.LogError($"Error when cancelling extraction {extractionName}");
        }
        return response.IsSuccessStatusCode;
    }
    
    public async Task<SapXuTableMetadataResponse> GetAllTableMetadata(string connectionName, string filter = "")
    {
        _logger.LogInformation($"Starting to retrieve metadata for all tables");
        // The filter is appended as a pattern query parameter only when it is not blank: "AB*"
        // gives ".../tables?pattern=AB*", and "" or whitespace lists all tables.
        string url = $"/v1/connections/sap/{connectionName}/tables" + (string.IsNullOrWhiteSpace(filter) ? "" : "?pattern=" + filter);
        HttpResponseMessage response = await _client.GetAsync(url);
        // Returned as is on failure, so Tables keeps whatever default the response type gives it.
        SapXuTableMetadataResponse tableMetadata = new SapXuTableMetadataResponse();

        if (response.IsSuccessStatusCode)
        {
            var responseString = await response.Content.ReadAsStringAsync();
            tableMetadata.Tables = JsonConvert.DeserializeObject<List<SapTableInfo>>(responseString);
        }
        else
        {
            _logger.LogError($"Error when getting metadata for all tables: {await response.Content.ReadAsStringAsync()}");
        }

        return tableMetadata;
    }
    
    /// <summary>
    /// On failure this returns null, whereas GetAllTableMetadata returns an empty object.
    /// </summary>
    public async Task<SapXuTableFieldsMetadataResponse> GetTableFieldsMetadata(string connectionName, string tableName)
    {
        HttpResponseMessage response = await _client.GetAsync($"/v1/connections/sap/{connectionName}/tables/{tableName}");
        SapXuTableFieldsMetadataResponse tableMetadata = new SapXuTableFieldsMetadataResponse();

        if (response.IsSuccessStatusCode)
        {
            tableMetadata = JsonConvert.DeserializeObject<SapXuTableFieldsMetadataResponse>(await response.Content.ReadAsStringAsync());
            if (tableMetadata != null)
            {
                // The requested table name is written onto the parsed result, so callers can read
                // TableName from it.
                tableMetadata.TableName = tableName;
            }
            // This is logged even when deserialization produced null, in which case the method
            // returns null.
            _logger.LogInformation($"Successfully retrieved metadata for table {tableName}");
        }
        else
        {
            _logger.LogError($"Error when retrieving metadata for table {tableName}: {await response.Content.ReadAsStringAsync()}");
            return null;
        }

        return tableMetadata;
    }

    
    
    
    private async Task<HttpResponseMessage> GetAsync(string endpoint)
    {
        return await _client.GetAsync(endpoint);
    }

    /// <summary>
    /// Any object is serialized with Newtonsoft's default settings and sent as UTF-8
    /// application/json.
    /// </summary>
    private async Task<HttpResponseMessage> PostAsync(string endpoint, object data)
    {
        HttpContent body = new StringContent(
            JsonConvert.SerializeObject(data),
            Encoding.UTF8,
            "application/json"
        );

        return await _client.PostAsync(endpoint, body);
    }

    private async Task<HttpResponseMessage> DeleteAsync(string endpoint)
    {
        return await _client.DeleteAsync(endpoint);
    }
}
