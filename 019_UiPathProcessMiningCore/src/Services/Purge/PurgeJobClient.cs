/*
 * Runs backend maintenance steps over HTTP. Most public step methods send one request to a
 * relative path on the injected HttpClient and turn the status into a bool, logging failures
 * through logger extensions. The dangling-resource and soft-deleting-tenant steps first read a
 * list and then send dependent writes. ExecutePurgeActions picks a batch: the hourly batch awaits
 * nine steps one after another and combines their results, and the daily batch runs only the
 * row-count telemetry step. The S2SAuthentication signing key is used only to build a short
 * preview for log output.
 */
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Common.Dto;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Utils.Http;

namespace UiPath.ProcessMining.Core.Services.Purge;

public class PurgeJobClient
{
    /// <summary>
    /// Every request uses a relative path, so the client needs BaseAddress set; without it
    /// HttpClient throws before anything is sent.
    /// </summary>
    private HttpClient _client;
    /// <summary>
    /// Holds only the first four and last four characters of the signing key, joined by two dots,
    /// for use in log messages.
    /// </summary>
    private readonly string _singingKeyPreview;
    private readonly ILogger<PurgeJobClient> _logger;

    public PurgeJobClient(
        HttpClient client,
        IOptions<S2SAuthentication> s2sAuthentication,
        ILogger<PurgeJobClient> logger)
    {
        _client = client;
        // The range [..4] throws ArgumentOutOfRangeException for a key shorter than four
        // characters, so the configured key must have at least four.
        var enabledContainers = s2sAuthentication.Value.SigningKey[..4];
        const string restrictedContainersSeparator = "..";
        var signingKeyLength = s2sAuthentication.Value.SigningKey.Length;
        // Substring(length - 4, 4) takes the last four characters, so a ten-character key
        // abcdefghij gives abcd..ghij. With a six-character key abcdef the two halves overlap,
        // giving abcd..cdef.
        _singingKeyPreview = enabledContainers + restrictedContainersSeparator +
                             s2sAuthentication.Value.SigningKey.Substring(signingKeyLength - 4,
                                 signingKeyLength - (signingKeyLength - 4));
        this._logger = logger;
    }

    /// <summary>
    /// An enum value outside Hourly and Daily, such as an undefined cast, throws instead of
    /// returning false.
    /// </summary>
    public async Task<bool> ExecutePurgeActions(PurgeJobType purgeJobType, CancellationToken cancellationToken)
        => purgeJobType switch
        {
            PurgeJobType.Hourly => await ExecuteHourlyPurgeActions(cancellationToken),
            PurgeJobType.Daily => await ExecuteDailyPurgeActions(cancellationToken),
            _ => throw new ArgumentOutOfRangeException(nameof(purgeJobType), purgeJobType,
                "Invalid purge job type")
        };


    /// <summary>
    /// A non-success status returns false. Transport errors and cancellation surface as exceptions
    /// from DeleteAsync rather than as false.
    /// </summary>
    public async Task<bool> PurgeAllAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling BE endpoint to purge all apps with key: {SingingKeyPreview}", _singingKeyPreview);
        var purgeAllEndpoint = "api/v33/apps/purgeall";
        using var result = await _client.DeleteAsync(purgeAllEndpoint, cancellationToken);
        if (!result.IsSuccessStatusCode)
        {
            _logger.PurgeJobPurgeAllBadResponse(result);

            return false;
        }

        _logger.LogInformation("purge successful");

        return true;
    }

    /// <summary>
    /// Asks the backend which apps need cleanup, then posts each app separately to the cleanup
    /// endpoint.
    /// </summary>
    public async Task<bool> CleanupDanglingAppResources(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling BE endpoint to clean up dangling app resources");
        var getAppsToCleanupAppEditsForEndpoint = "api/v33/apps/appsToCleanupProcessAppEdits";
        var cleanupDanglingAppResourcesEndpoint = "api/v33/apps/cleanupDanglingAppResources";
        var appsToCleanupAppsEditsFor = await _client.GetFromJsonWithNewtonsoftSerializerAsync<IEnumerable<AppId>>(
            getAppsToCleanupAppEditsForEndpoint, cancellationToken);

        // With an empty list, no POST is sent and the step counts as successful.
        if (!appsToCleanupAppsEditsFor.Any())
        {
            _logger.LogInformation("BE returned no apps with dangling resources");

            return true;
        }

        foreach (var appId in appsToCleanupAppsEditsFor)
        {
            // The serialized AppId alone forms the body, so there is one request per app.
            using var requestBody = new StringContent(
                JsonConvert.SerializeObject(appId),
                Encoding.UTF8,
                "application/json");

            using var result =
                await _client.PostAsync(cleanupDanglingAppResourcesEndpoint, requestBody, cancellationToken);

            // A failed app is logged and skipped, and the loop goes on to the next app.
            if (!result.IsSuccessStatusCode)
            {
                _logger.PurgeJobCleanupDanglingAppResourcesBadResponse(appId, result);
                continue;
            }

            _logger.LogInformation("Cleaned up dangling app resources for AppID: {appId}", appId);
        }

        _logger.LogInformation("Cleaning up of dangling app resources successful");

        // Returns true even when some or all per-app posts failed. Only an exception from the GET
        // or a POST stops the method early.
        return true;
    }

    /// <summary>
    /// Reads the soft-deleting tenants, asks the backend to cancel their ingestions, and only then
    /// marks them soft-deleted, using the same list of Ids for both calls.
    /// </summary>
    public async Task<bool> HandleSoftDeletingTenantsAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling BE endpoint to retrieve all tenants that are soft deleting.");

        var softDeletingTenantsEndpoint = "api/v33/apps/getSoftDeletingTenants";
        var tenantList =
            await _client.GetFromJsonWithNewtonsoftSerializerAsync<IEnumerable<TenantStatusChangeDto>>(
                softDeletingTenantsEndpoint, cancellationToken);

        var cancelIngestionsEndpoint = "api/v33/apps/cancelIngestions";
        // An empty tenant list still serializes to [], and both POSTs are still sent.
        var tenantIdList = tenantList.Select(t => t.Id).ToList();
        var tenantIdListAsString = JsonConvert.SerializeObject(tenantIdList);
        using var tenantIdListBody =
            new StringContent(tenantIdListAsString, Encoding.UTF8, "application/json");

        _logger.LogInformation(
            "Tenants for which we need to check if ingestions need to be cancelled: {tenantIdListBody}",
            tenantIdListAsString);

        using var resultCancelIngestions =
            await _client.PostAsync(cancelIngestionsEndpoint, tenantIdListBody, cancellationToken);

        if (!resultCancelIngestions.IsSuccessStatusCode)
        {
            // The response body is read as text so the backend's error detail reaches the log. The
            // method then returns before any tenant is marked.
            var resultCancelIngestionsAsString =
                await resultCancelIngestions.Content.ReadAsStringAsync(cancellationToken);
            _logger.PurgeJobCancelActiveIngestionsSoftDeleteTenantBadResponse(resultCancelIngestionsAsString);
            return false;
        }

        var updateTenantsToSoftDeleteEndpoint = "api/v33/apps/updateTenantsToSoftDelete";
        // Runs only after the cancel call succeeded. A failure here leaves the ingestions
        // cancelled but the tenants unmarked, and the step returns false.
        using var resultMarkSoftDeleted = await _client.PostAsync(updateTenantsToSoftDeleteEndpoint, tenantIdListBody,
            cancellationToken);
        if (!resultMarkSoftDeleted.IsSuccessStatusCode)
        {
            _logger.PurgeJobUpdateTenantStatusToSoftDeleteBadResponse(resultMarkSoftDeleted);
            return false;
        }

        _logger.LogInformation("Updating soft deleting tenants successful");

        return true;
    }

    public async Task<bool> HandleHardDeletingTenantsAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling BE endpoint to purge all tenants that are hard deleting.");

        // No tenant list is sent; the DELETE leaves the choice of tenants to the backend.
        var hardDeletingTenantsEndpoint = "api/v33/apps/purgeHardDeletingTenants";
        using var resultPurgeTenants =
            await _client.DeleteAsync(hardDeletingTenantsEndpoint, cancellationToken);

        if (!resultPurgeTenants.IsSuccessStatusCode)
        {
            _logger.PurgeJobPurgeTenantBadResponse(resultPurgeTenants);
            return false;
        }

        _logger.LogInformation("Purge hard deleting tenants successful");

        return true;
    }


    public async Task<bool> MonitorCreatingAppsAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling BE endpoint to monitor creating apps");
        var monitorEndpoint = "api/v33/apps/monitorCreatingApps";

        // The empty string body with a JSON content type satisfies PostAsync's content parameter.
        // The later no-payload POST steps follow the same pattern.
        using var emptyContent = new StringContent(string.Empty, Encoding.UTF8, "application/json");
        using var result = await _client.PostAsync(monitorEndpoint, emptyContent, cancellationToken);
        if (!result.IsSuccessStatusCode)
        {
            _logger.PurgeJobMonitorCreatingAppsBadResponse(result);
            return false;
        }

        _logger.LogInformation("monitoring successful");

        return true;
    }

    public async Task<bool> CleanupExportedAndUploadedApps(
        CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling BE endpoint to cleanup exported and uploaded apps");
        var cleanupExportedEndpoint = "api/v33/apps/cleanupExportedAndUploadedApps";
        using var result = await _client.DeleteAsync(cleanupExportedEndpoint, cancellationToken);
        if (!result.IsSuccessStatusCode)
        {
            _logger.PurgeJobCleanupExportedAndUploadedAppsBadResponse(result);
            return false;
        }

        _logger.LogInformation("cleanup of exported/uploaded apps successful");

        return true;
    }

    /// <summary>
    /// Unlike most steps, this one logs nothing before the call, only the outcome.
    /// </summary>
    public async Task<bool> BackfillRowCounts(CancellationToken cancellationToken)
    {
        var backfillEndpoint = "api/v33/apps/backfillRowCounts";

        using var emptyContent = new StringContent(string.Empty, Encoding.UTF8, "application/json");
        using var result = await _client.PostAsync(backfillEndpoint, emptyContent, cancellationToken);
        if (!result.IsSuccessStatusCode)
        {
            _logger.PurgeJobBackfillRowCountBadResponse(result);

            return false;
        }

        _logger.LogInformation("Backfilling RowCount successful");

        return true;
    }
    
    public async Task<bool> SendRowCountTelemetry(CancellationToken cancellationToken)
    {
        var telemetryEndpoint = "api/v33/apps/sendRowCountTelemetry";

        using var emptyContent = new StringContent(string.Empty, Encoding.UTF8, "application/json");
        using var result = await _client.PostAsync(telemetryEndpoint, emptyContent, cancellationToken);
        if (!result.IsSuccessStatusCode)
        {
            _logger.PurgeJobSendRowCountTelemetryBadResponse(result);

            return false;
        }

        _logger.LogInformation("Posting RowCount telemetry successful");

        return true;
    }
    
    public async Task<bool> CleanupOldAuditLogEntries(CancellationToken cancellationToken)
    {
        var cleanupAuditLogEndpoint = "api/v33/apps/cleanupAuditLogEntries";

        using var emptyContent = new StringContent(string.Empty, Encoding.UTF8, "application/json");
        using var result = await _client.PostAsync(cleanupAuditLogEndpoint, emptyContent, cancellationToken);
        if (!result.IsSuccessStatusCode)
        {
            _logger.PurgeJobCleanupAuditBadResponse(result);

            return false;
        }

        _logger.LogInformation("Cleanup of audit log successful");

        return true;
    }
    
    public async Task<bool> FailIngestionsAfterTimeout(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling BE endpoint to set in progress ingestions that passed the timeout to failed.");

        var cleanupAuditLogEndpoint = "api/v33/apps/failTimedOutIngestions";

        using var emptyContent = new StringContent(string.Empty, Encoding.UTF8, "application/json");
        using var result = await _client.PostAsync(cleanupAuditLogEndpoint, emptyContent, cancellationToken);
        if (!result.IsSuccessStatusCode)
        {
            _logger.PurgeJobFailIngestionsAfterTimeoutBadResponse(result);

            return false;
        }

        _logger.LogInformation(
            "Succesfully set in progress ingestions that passed the timeout to failed or no ingestions to be updated.");

        return true;
    }

    /// <summary>
    /// The status code is not inspected. The response body is parsed as a JSON boolean and returned
    /// as is.
    /// </summary>
    public async Task<bool> IsTenantAvailable(TenantId tenantId, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Calling BE endpoint to verify if tenant {tenantId} is deleted.", tenantId);

        var isTenantDeletedEndpoint = $"api/v33/apps/{tenantId}/exists";
        using var result = await _client.GetAsync(isTenantDeletedEndpoint, cancellationToken);
        var resultSerialized = await result.ReadFromJsonWithNewtonsoftSerializerAsync<bool>(cancellationToken);
        return resultSerialized;
    }

    /// <summary>
    /// The steps run strictly in this order, and a false result does not stop the later steps, so,
    /// for example, a failed purge-all still lets the audit-log cleanup run. The hard-deleting
    /// tenant purge comes last, after the soft-deleting tenants have been handled. An exception
    /// from any step skips the remaining ones.
    /// </summary>
    private async Task<bool> ExecuteHourlyPurgeActions(CancellationToken cancellationToken)
    {
        var purgeResult = await PurgeAllAsync(cancellationToken);
        var cleanupDanglingAppResourcesResult = await CleanupDanglingAppResources(cancellationToken);
        var monitoringResult = await MonitorCreatingAppsAsync(cancellationToken);
        var cleanupExportResult = await CleanupExportedAndUploadedApps(cancellationToken);
        var handleSoftDeletingTenantsAsyncResult = await HandleSoftDeletingTenantsAsync(cancellationToken);
        var deleteOldAuditLogEntries = await CleanupOldAuditLogEntries(cancellationToken);
        var backfillRowCountsResult = await BackfillRowCounts(cancellationToken);
        var failIngestionsResult = await FailIngestionsAfterTimeout(cancellationToken);
        var handleHardDeletingTenantsAsyncResult = await HandleHardDeletingTenantsAsync(cancellationToken);
    
        // Non-short-circuit & over values that are all already awaited gives true only when all
        // nine steps returned true. For example, eight true results and a false backfill give
        // false.
        return purgeResult & cleanupDanglingAppResourcesResult & monitoringResult & cleanupExportResult &
               handleSoftDeletingTenantsAsyncResult & handleHardDeletingTenantsAsyncResult & deleteOldAuditLogEntries
               & backfillRowCountsResult & failIngestionsResult;
    }

    /// <summary>
    /// Row-count telemetry is the only daily step, so its result is the batch result.
    /// </summary>
    private async Task<bool> ExecuteDailyPurgeActions(CancellationToken cancellationToken)
    {
        var sendRowCountTelemetryResult = await SendRowCountTelemetry(cancellationToken);

        return sendRowCountTelemetryResult;
    }
}
