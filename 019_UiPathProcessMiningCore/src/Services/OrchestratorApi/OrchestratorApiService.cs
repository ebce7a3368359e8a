/*
 * Calls the Orchestrator API of the organization and tenant named in a user context to find the
 * caller's personal folder, start a serverless job and read a job by its key. Every method gets
 * its client from GetHttpClient, which sets the base address from the platform URI service. Only
 * the "OrchestratorBackgroundApiClient" named client is given the user's bearer token; the
 * "OrchestratorS2SClient" used for job status gets no Authorization header here. The job calls
 * scope the request to a folder through the X-UIPATH-OrganizationUnitId default header, on a
 * client created for that single call.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Model.Agentic;
using UiPath.Orchestrator.Web.ClientV3;
using UiPath.PlatformServices.Services;

namespace UiPath.ProcessMining.Core.Services.OrchestratorApi
{
    public class OrchestratorApiService : IOrchestratorApiService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IPlatformUriService _platformUriService;
        private readonly ILogger<OrchestratorApiService> _logger;

        public OrchestratorApiService(
            IHttpClientFactory httpClientFactory,
            IPlatformUriService platformUriService,
            ILogger<OrchestratorApiService> logger)
        {
            _httpClientFactory = httpClientFactory;
            _platformUriService = platformUriService;
            _logger = logger;
        }

        /// <summary>
        /// Takes the first folder whose FolderType equals "Personal" in any letter case; a missing
        /// body, a missing page list or no match all end in InvalidOperationException.
        /// </summary>
        public async Task<CurrentUserFolderDto> GetPersonalFolderAsync(UserContextDto userContext, CancellationToken cancellationToken = default)
        {
            using var httpClient = GetHttpClient(userContext, "OrchestratorBackgroundApiClient");
            using var foldersClient = new FoldersClient(new NSwagClientConfig(), httpClient);

            var result = await foldersClient.GetAllForCurrentUserAsync(null, null, cancellationToken: cancellationToken);
            var personalFolder = result.Body?.PageItems?.FirstOrDefault(f =>
                f.FolderType?.Equals("Personal", StringComparison.InvariantCultureIgnoreCase) == true);

            return personalFolder ?? throw new InvalidOperationException("Personal folder not found for current user");
        }

        public async Task<ServerlessJobResponseDto> InvokeServerlessJobAsync(
            string organizationUnitId,
            ServerlessJobRequestDto jobRequest,
            UserContextDto userContext,
            CancellationToken cancellationToken = default)
        {
            _logger.LogInformation("Invoking serverless job with organization unit ID {OrganizationUnitId}", organizationUnitId);

            using var httpClient = GetHttpClient(userContext, "OrchestratorBackgroundApiClient");

            var requestUri = $"api/serverless/jobs";

            // The request body is written with Newtonsoft.Json, but the reply is read with
            // System.Text.Json, so naming attributes on the two DTOs are honoured by different
            // serializers.
            var jsonContent = JsonConvert.SerializeObject(jobRequest);
            using var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

            // The header goes on this client's defaults, which is why a new client is built for
            // each call rather than shared.
            httpClient.DefaultRequestHeaders.Add("X-UIPATH-OrganizationUnitId", organizationUnitId);
            using var response = await httpClient.PostAsync(requestUri, content, cancellationToken);
            // A non-success status throws here, before any attempt to read the body.
            response.EnsureSuccessStatusCode();

            // A body that deserializes to null, such as a literal JSON null, raises
            // InvalidOperationException instead of returning null.
            var responseContent = await response.Content.ReadFromJsonAsync<ServerlessJobResponseDto>(cancellationToken) ??
                                 throw new InvalidOperationException("Serverless job not found");

            _logger.LogInformation("Serverless job {Id}, {Key} invoked successfully",
                responseContent.Id, responseContent.Key);

            return responseContent;
        }

        public async Task<JobDto> GetJobStatusAsync(
            Guid jobKey,
            string organizationUnitId,
            UserContextDto userContext,
            CancellationToken cancellationToken = default)
        {
            // The S2S named client is used here, so GetHttpClient adds no user token.
            using var httpClient = GetHttpClient(userContext, "OrchestratorS2SClient");

            var jobsClient = new JobsClient(new NSwagClientConfig(), httpClient);
            httpClient.DefaultRequestHeaders.Add("X-UIPATH-OrganizationUnitId", organizationUnitId);

            // The reply is disposed when the method exits, and only its Body is returned,
            // unchecked for null.
            using var result = await jobsClient.GetByKeyAsync(jobKey, null, null, null, null, null, null, null, null, cancellationToken);

            return result.Body;
        }

        /// <summary>
        /// Resolves the Orchestrator base address per organization and tenant on every call.
        /// </summary>
        private HttpClient GetHttpClient(UserContextDto userContext, string clientName)
        {
            var orchestratorUri = _platformUriService.GetOrchestratorUri(
                userContext.OrganizationName,
                userContext.TenantName);
            var httpClient = _httpClientFactory.CreateClient(clientName);
            httpClient.BaseAddress = orchestratorUri;
            // This comparison is ordinal and case-sensitive, so only the exact name gets the
            // user's bearer token.
            if (clientName.Equals("OrchestratorBackgroundApiClient"))
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", userContext.UserToken);

            return httpClient;
        }
    }
}
