/*
 * Client for the process mining API on behalf of an on-premises agent: it registers or updates the
 * agent's connection, sends heartbeats and uploads usage data. The constructor builds one HTTP
 * client from the "UiPathURL" setting, and every request is sent under the same API route and
 * version prefix with the shared header array. RegisterAgent sends an update when the connection
 * already has an Id and a create otherwise, then writes the resulting Id back onto the connection;
 * both of these send gzip-compressed JSON. The heartbeat and usage calls send plain JSON and turn
 * any exception into null or false, whereas registration throws on failure.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using UiPath.ProcessMining.Core;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.Services.Authentication;
using UiPath.Services.ClientAuthenticationModule;
using ConnectionId = UiPath.ProcessMining.Core.Entities.ConnectionId;

namespace OnpremDataExtractor.ProcessMining
{
    public class AgentConnectionClient : IAgentConnectionClient
    {
        /// <summary>
        /// The route and version form the first URL segments of every request, and the agent
        /// version is reported both in registration and in heartbeats.
        /// </summary>
        private const string _apiRoute = "processmining_/api";
        private const string _apiVersion = "v23";
        private const string _agentVersion = "0.0.1";

        private readonly UiPathHttpClient _uiPathHttpClient;
        private readonly ILogger<AgentConnectionClient> _logger;

        /// <summary>
        /// Starts empty and is passed as extra headers on every request.
        /// </summary>
        private KeyValuePair<string, string>[] _headers = [];

        public AgentConnectionClient(IConfiguration config, IUiPathRequestContext uiPathRequestContext, ILogger<AgentConnectionClient> logger)
        {
            // If "UiPathURL" is missing, new Uri receives null and throws, so the client cannot be
            // constructed without it.
            _uiPathHttpClient = uiPathRequestContext.GetUiPathHttpClientAsync(new Uri(config["UiPathURL"]!), "ProcessMining.API");
            _logger = logger;
        }

        public async Task<ConnectionId> RegisterAgent(Connection connection, ConnectionStatus status, ConnectionTablesDto tables)
        {
            // The Id copied from the connection decides the branch below: a non-null Id means the
            // connection is updated, and a null Id means it is created.
            var connectionDto = new ConnectionDto(connection.Id, connection.Type, status, tables, connection.Name, _agentVersion);
            if (connectionDto.Id != null)
            {
                // A failed update throws instead of falling back to creating a new connection.
                if (!await UpdateAgentConnectionAsync((ConnectionId)connectionDto.Id, connectionDto).ConfigureAwait(false))
                {
                    throw new Exception($"Failed to update process mining connection {connectionDto.Id}");
                }
                connection.Id = (ConnectionId)connectionDto.Id;
            }
            else
            {
                // A non-success response comes back as null and becomes an exception here; any
                // exception from the HTTP call itself also propagates.
                connection.Id = await CreateAgentConnectionAsync(connectionDto) ?? throw new Exception("Could not register agent connection with process mining server");
            }
            // Each branch either sets connection.Id or throws, so this cast always sees a value.
            return (ConnectionId)connection.Id;
        }

        #region RegisterAgent

        private async Task<ConnectionId?> CreateAgentConnectionAsync(ConnectionDto connection, CancellationToken cancellationToken = default)
        {
            var requestContent = await CreateCompressedJsonContentAsync(connection).ConfigureAwait(false);
            var response = await _uiPathHttpClient.PostAsync(
                relativeUrls: [_apiRoute, _apiVersion, "connections/agent"],
                headers: _headers,
                content: requestContent,
                cancellationToken: cancellationToken).ConfigureAwait(false);
            _logger.LogInformation($"Create Agent Status: {response.StatusCode}");
            if (response.IsSuccessStatusCode)
            {
                // On success, the response body is the new connection's Id.
                return await response.Content.ReadFromJsonAsync<ConnectionId>(cancellationToken).ConfigureAwait(false);
            }
            var rawResponse = await response.Content.ReadAsStringAsync(cancellationToken);
            ApiError? error = null;
            // The error body may not be ApiError JSON, so a parse failure is swallowed and the raw
            // text is logged instead.
            try
            {
                error = JsonConvert.DeserializeObject<ApiError>(rawResponse);
            }
            catch { }
            _logger.LogError("Create Agent Failure: " + (error?.Message ?? rawResponse));
            return null;
        }

        /// <summary>
        /// Sends a PUT to connections/agent/{id} and reports only whether the status was a success;
        /// failures are logged, not thrown.
        /// </summary>
        private async Task<bool> UpdateAgentConnectionAsync(ConnectionId connectionId, ConnectionDto connection, CancellationToken cancellationToken = default)
        {
            var requestContent = await CreateCompressedJsonContentAsync(connection).ConfigureAwait(false);
            var response = await _uiPathHttpClient.PutAsync(
                relativeUrls: [_apiRoute, _apiVersion, "connections/agent", connectionId.ToString()],
                headers: _headers,
                content: requestContent,
                cancellationToken: cancellationToken).ConfigureAwait(false);
            _logger.LogInformation($"Update Agent Status: {response.StatusCode}");
            if (!response.IsSuccessStatusCode)
            {
                var rawResponse = await response.Content.ReadAsStringAsync(cancellationToken);
                ApiError? error = null;
                try
                {
                    error = JsonConvert.DeserializeObject<ApiError>(rawResponse);
                }
                catch { }
                _logger.LogError("Update Agent Failure: " + (error?.Message ?? rawResponse));
            }
            return response.IsSuccessStatusCode;
        }

        private async Task<HttpContent> CreateCompressedJsonContentAsync<T>(T content)
        {
            // The request body uses System.Text.Json, while error bodies are read with Newtonsoft.
            var jsonString = System.Text.Json.JsonSerializer.Serialize(content);
            var jsonByteArray = Encoding.UTF8.GetBytes(jsonString);

            byte[] compressedData;
            using (var memoryStream = new MemoryStream())
            {
                // The gzip stream must be disposed before ToArray runs, so its final block and
                // footer are flushed into the memory stream; reading earlier would give truncated
                // data.
                using (var gzipStream = new System.IO.Compression.GZipStream(memoryStream, System.IO.Compression.CompressionLevel.Optimal))
                {
                    await gzipStream.WriteAsync(jsonByteArray, 0, jsonByteArray.Length);
                }
                compressedData = memoryStream.ToArray();
            }

            var compressedContent = new ByteArrayContent(compressedData);
            // The content type stays JSON, and the gzip Content-Encoding tells the receiver to
            // decompress the body before parsing it.
            compressedContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            compressedContent.Headers.ContentEncoding.Add("gzip");
            return compressedContent;
        }

        #endregion

        #region SendHeartbeat

        /// <summary>
        /// Returns null on a non-success status or on any exception, including cancellation,
        /// because the catch takes every Exception.
        /// </summary>
        public async Task<AgentHeartbeatResponseDto?> SendHeartbeatAsync(ConnectionId connectionId, ConnectionStatus status, string statusDetails = "", ExtractionJobDto? extraction = null, CancellationToken cancellationToken = default)
        {
            try
            {
                var heartbeatData = new AgentHeartbeatDto(_agentVersion, status, statusDetails, extraction);
                var response = await _uiPathHttpClient.PostAsync(
                    relativeUrls: [_apiRoute, _apiVersion, "connections/agent", connectionId.ToString(), "heartbeat"],
                    headers: _headers,
                    content: JsonContent.Create(heartbeatData),
                    cancellationToken: cancellationToken);
                _logger.LogInformation($"Heartbeat Status Code: {response.StatusCode}");
                // A success response whose body deserializes to null also yields null.
                return response.IsSuccessStatusCode ? (await response.Content.ReadFromJsonAsync<AgentHeartbeatResponseDto>(cancellationToken)) : null;
            }
            catch (Exception ex)
            {
                _logger.LogError($"Heartbeat Endpoint Error: " + ex.Message);
                return null;
            }
        }

        #endregion

        #region UsageUpload

        /// <summary>
        /// Any exception is logged and reported as false, so callers see a single failure signal.
        /// </summary>
        public async Task<bool> UsageUploadAsync(ExtractorUsageUploadDto usageUploadDto, CancellationToken cancellationToken)
        {
            try
            {
                var response = await _uiPathHttpClient.PutAsync(
                    relativeUrls: [_apiRoute, _apiVersion, "connections/agent", "extractor-usage-upload"],
                    headers: _headers,
                    content: JsonContent.Create(usageUploadDto),
                    cancellationToken: cancellationToken);
                _logger.LogInformation($"Usage Data Upload Status Code: {response.StatusCode}");
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                _logger.LogError($"Usage Endpoint Error: " + ex.Message);
                return false;
            }
        }

        #endregion

    }
}
