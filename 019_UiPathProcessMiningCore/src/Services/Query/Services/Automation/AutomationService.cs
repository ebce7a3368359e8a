/*
 * Lists processes, folders and transactions that can feed process mining, and checks access to
 * them, by combining staging-database queries with the current user's folder list from
 * Orchestrator. The query builder (instance and static members of IAutomationAppsQueries) supplies
 * each query, the executor runs it, and the results are reshaped into response DTOs. Folder
 * visibility always comes from GetAllFoldersForCurrentUserAsync, which needs a live HTTP context
 * for the organization and tenant ids. Automation apps and automation orchestrations take
 * different query paths, and process orchestrations skip the folder check.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using UiPath.Orchestrator.Web.ClientV3;
using UiPath.PlatformServices.Services;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Common.Auth;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public class AutomationService : IAutomationService
{
    /// <summary>
    /// Every query in this class runs through this executor, which the constructor fills with the
    /// staging-database executor it receives.
    /// </summary>
    private readonly IInsightsQueryExecutor _insightsStagingDbQueryExecutor;
    private readonly IAutomationAppsQueries _automationAppsQueries;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IPlatformUriService _platformUriService;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly ILogger<AutomationService> _logger;
    private readonly Dictionary<string, string> _automationTypesMapping;

    public AutomationService(IInsightsStagingDbQueryExecutor insightsQueryExecutor,
        IAutomationAppsQueries automationAppsQueries,
        IHttpClientFactory httpClientFactory,
        IPlatformUriService platformUriService,
        IHttpContextAccessor httpContextAccessor,
        ILogger<AutomationService> logger)
    {
        _insightsStagingDbQueryExecutor = insightsQueryExecutor;
        _automationAppsQueries = automationAppsQueries;
        _httpClientFactory = httpClientFactory;
        _platformUriService = platformUriService;
        _httpContextAccessor = httpContextAccessor;
        _logger = logger;

        // Keys are matched case-insensitively in MapAutomationTypeToDisplayValue, so a raw
        // "agenticorchestration" becomes "Agentic process".
        _automationTypesMapping = new Dictionary<string, string>()
        {
            { "Automation", "RPA" },
            { "Agent", "Agent" },
            { "AgenticOrchestration", "Agentic process" },
        };
    }

    /// <summary>
    /// Returns one page of processes in a folder, with the query chosen by automation type; any
    /// type other than Automation or AutomationOrchestration throws NotImplementedException.
    /// </summary>
    public async Task<AvailableProcessesGetResponseDto> GetAvailableProcessesForFolderAsync(int skip, int limit,
        TenantId tenantId, long folderId, string searchTerm, bool rootOnly, DataSourceType automationType,
        CancellationToken cancellationToken)
    {
        IQuery query;
        if (automationType == DataSourceType.Automation)
        {
            query = _automationAppsQueries.GetQueryAutomationAppAvailableProcessesForFolder(
                tenantId, folderId, searchTerm, skip, limit);

            var result = (await _insightsStagingDbQueryExecutor
                    .QueryInsightsAsync<AvailableProcessesAutomationLogDbResponseDto>(query, cancellationToken))
                .ToList();

            // HasMore is true when the page came back full: with limit 20 and 20 rows it reports
            // more, even if exactly 20 exist in total.
            return new AvailableProcessesGetResponseDto(
                result.Count == limit,
                result.Select(x =>
                    new AvailableProcess(
                        x.ProcessId,
                        x.DisplayName,
                        x.Folder,
                        x.FolderId.ToString(),
                        x.LastModified,
                        x.Supported,
                        x.HasData)).ToList());
        }

        if (automationType == DataSourceType.AutomationOrchestration)
        {
            query = _automationAppsQueries.GetQueryWorkflowMonitorAvailableProcessesForFolder(tenantId, folderId,
                searchTerm, skip, limit);
            var result = (await _insightsStagingDbQueryExecutor
                    .QueryInsightsAsync<AvailableProcessesWorkflowMonitorDbResponseDto>(query, cancellationToken))
                .ToList();

            // A second query fetches queue-item rows for the processes on this page, so the
            // root-with-data test below can count a process that has queue items but no jobs.
            query =
                _automationAppsQueries.GetQueryWorkflowMonitorFolderDataQueueItemsOfProcesses(tenantId,
                    result.Select(x => x.ProcessId).ToList());
            var queueItemsData =
                await _insightsStagingDbQueryExecutor.QueryInsightsAsync<ReducedFolderWithProcessIdDto>(
                    query, cancellationToken);

            // With rootOnly set, a process is kept only if it has no parent key and has jobs or
            // queue items; the last constructor argument carries that same test even when rootOnly
            // is false, and HasData is derived from recent jobs.
            var filteredProcesses = result
                .Where(x => !rootOnly ||
                            (!x.HasParentKey && (x.JobCount > 0 || queueItemsData.Any(q => q.ProcessId == x.ProcessId))))
                .Select(x =>
                    new AvailableProcess(
                        x.ProcessId,
                        x.DisplayName,
                        x.Folder,
                        x.FolderId.ToString(),
                        x.LastModified,
                        null,
                        x.RecentJobsCount > 0,
                        !x.HasParentKey && (x.JobCount > 0 || queueItemsData.Any(q => q.ProcessId == x.ProcessId)))
                );

            // HasMore uses the unfiltered row count, so a page shortened by the rootOnly filter
            // can still report more.
            return new AvailableProcessesGetResponseDto(
                result.Count == limit,
                filteredProcesses.ToList());
        }

        throw new NotImplementedException("Automation type not supported.");
    }

    /// <summary>
    /// Intersects the user's Orchestrator folders with folders that hold data in the staging
    /// database, returning a page of them.
    /// </summary>
    public async Task<FoldersForCurrentUserGetResponse> GetNonEmptyFoldersForCurrentUserAsync(int skip, int limit,
        string searchTerm, TenantId tenantId, CancellationToken cancellationToken)
    {
        var orchestratorFolders = await GetAllFoldersForCurrentUserAsync(cancellationToken);

        // An empty folder list would give the query nothing to filter on, so this returns an empty
        // page with HasMore false.
        if (orchestratorFolders.Count == 0)
            return new FoldersForCurrentUserGetResponse(false, new List<FolderDto>());

        var query = _automationAppsQueries.GetQueryNonEmptyFoldersForUser(tenantId, orchestratorFolders, searchTerm,
            skip, limit);
        var filteredFolders = await _insightsStagingDbQueryExecutor.QueryInsightsAsync<ReducedFolderDto>(
            query,
            cancellationToken);

        // Paging is judged against all of the user's Orchestrator folders, not the non-empty ones:
        // skip 0, limit 10 and 25 folders give true.
        var hasMore = skip + limit < orchestratorFolders.Count;

        var finalFolders = new List<FolderDto>();
        // The join keeps Orchestrator's folder details for each matched organization unit, and
        // grouping by Id drops duplicates when several data rows name the same folder.
        finalFolders.AddRange(orchestratorFolders
            .Join(filteredFolders, o => o.Id, s => s.OrganizationUnitId, (o, s) =>
                new FolderDto(o.FullyQualifiedName, o.IsPersonal, o.Id, o.Key, o.ParentKey))
            .GroupBy(f => f.Id)
            .Select(f => f.First()));
        return new FoldersForCurrentUserGetResponse(hasMore, finalFolders);
    }

    public async Task<AvailableTransactionsGetResponse> GetTransactionsForTenantAsync(TenantId tenantId,
        string searchTerm, bool includeAttributeInformation, CancellationToken cancellationToken)
    {
        var query = IAutomationAppsQueries.GetQueryProcessOrchestrationTransactionsForTenant(tenantId,
            searchTerm, includeAttributeInformation);
        var result =
            await _insightsStagingDbQueryExecutor.QueryInsightsAsync<AvailableTransaction>(query, cancellationToken);

        return new AvailableTransactionsGetResponse(result.ToList());
    }

    /// <summary>
    /// Returns, for each transaction name, the automations attached to it with a display label for
    /// their type.
    /// </summary>
    public async Task<Dictionary<string, List<TransactionDetails>>> GetTransactionDetailsAsync(TenantId tenantId,
        CancellationToken cancellationToken)
    {
        var query = IAutomationAppsQueries.GetQueryProcessOptimizationExtraAttributes(tenantId);
        var details =
            await _insightsStagingDbQueryExecutor.QueryInsightsAsync<TransactionDetailsDto>(query, cancellationToken);
        // Rows without an automation name are dropped; two rows for transaction "T" with
        // automations "A" (type "Agent") and "B" (type "Automation") yield T mapped to [A/Agent,
        // B/RPA].
        return details
            .Where(e => e.AutomationName is not null)
            .GroupBy(e => e.TransactionName)
            .ToDictionary(group => group.Key, group => group.Select(e =>
                new TransactionDetails(e.AutomationName,
                    MapAutomationTypeToDisplayValue(e.AutomationType, tenantId))).ToList());
    }

    /// <summary>
    /// Automation orchestrations are always reported as reingestable; automation apps need both
    /// flags set on the first returned row.
    /// </summary>
    public async Task<bool> CheckReingestIsSupported(TenantId tenantId, string processId,
        DataSourceType type, CancellationToken cancellationToken)
    {
        if (type == DataSourceType.AutomationOrchestration)
            return true;

        var query = _automationAppsQueries.GetQueryAutomationAppCheckReIngest(tenantId, processId);
        var response =
            await _insightsStagingDbQueryExecutor.QueryInsightsAsync<(bool QueueDataExists,
                bool ReingestOldDataSupported)>(query, cancellationToken);
        // No rows means false, as does a first row with either flag unset.
        return response.Any() && response.First() is { QueueDataExists: true, ReingestOldDataSupported: true };
    }

    /// <summary>
    /// Access is granted only if the folder id appears among the folders Orchestrator returns for
    /// the current user.
    /// </summary>
    public async Task<bool> ValidateAccessToFolderAsync(long folderId, CancellationToken cancellationToken)
    {
        var orchestratorFolders = await GetAllFoldersForCurrentUserAsync(cancellationToken);

        return orchestratorFolders.Any(x => x.Id == folderId);
    }

    /// <summary>
    /// Decides whether the current user may use a process, by automation type and by the folders
    /// its data sits in.
    /// </summary>
    public async Task<bool> ValidateAccessToProcessAsync(TenantId tenantId, string processId,
        DataSourceType automationType, CancellationToken cancellationToken)
    {
        var orchestratorFolders = await GetAllFoldersForCurrentUserAsync(cancellationToken);

        var isAutomationOrOrchestration = automationType.IsAutomationApp();

        // Types that are not automation apps are refused, and process orchestrations are allowed
        // without any folder check.
        if (!isAutomationOrOrchestration) return false;

        if (automationType == DataSourceType.ProcessOrchestration) return true;

        var query = _automationAppsQueries.GetQueryAutomationAppFolderDetailsForProcess(tenantId, processId);
        // The process's folder comes from the first returned row; with no row it is null, matches
        // no folder, and access is refused below.
        var folderId = _insightsStagingDbQueryExecutor.QueryInsightsAsync<ReducedFolderDto>(query, cancellationToken)
            .Result.FirstOrDefault()?.OrganizationUnitId;

        if (orchestratorFolders.All(x => x.Id != folderId))
            return false;

        // For orchestrations, the folders of the process's child processes and of queue items for
        // the process and its children must all be visible too; empty result sets pass.
        if (automationType == DataSourceType.AutomationOrchestration)
        {
            var queryUniqueProcesses = IAutomationAppsQueries.GetQueryWorkflowMonitorFolderDataUniqueChildrenOfProcess(
                tenantId, processId);
            var uniqueProcessesWithData = await _insightsStagingDbQueryExecutor
                .QueryInsightsAsync<ReducedFolderWithProcessIdDto>(queryUniqueProcesses, cancellationToken);


            var queryQueueItems =
                _automationAppsQueries.GetQueryWorkflowMonitorFolderDataQueueItemsOfProcesses(tenantId,
                    uniqueProcessesWithData.Select(p => p.ProcessId).ToList()
                        .Append(processId));

            var queueItemsData = await _insightsStagingDbQueryExecutor
                .QueryInsightsAsync<ReducedFolderWithProcessIdDto>(queryQueueItems, cancellationToken);

            return uniqueProcessesWithData.All(p =>
                       orchestratorFolders.Any(f => f.Id == p.OrganizationUnitId)) &&
                   queueItemsData.All(q => orchestratorFolders.Any(f => f.Id == q.OrganizationUnitId));
        }

        return true;
    }

    /// <summary>
    /// Returns null for a null type, the mapped label for a known one, and the raw value for an
    /// unknown one after logging it with the tenant.
    /// </summary>
    private string? MapAutomationTypeToDisplayValue(string? automationType, TenantId tenantId)
    {
        if (automationType is null) return null;
        // FirstOrDefault on the dictionary yields a default pair whose Value is null when no key
        // matches, which is what sends unknown types to the logging path.
        var mappedResponse = _automationTypesMapping
            .FirstOrDefault(x => x.Key.Equals(automationType, StringComparison.InvariantCultureIgnoreCase)).Value;
        if (mappedResponse is not null)
            return mappedResponse;

        _logger.UnmappedAutomationType(tenantId, automationType);

        return automationType;
    }


    /// <summary>
    /// Calls Orchestrator's folder navigation API as the current request, building the client base
    /// address from the organization and tenant ids read off the HTTP context.
    /// </summary>
    private async Task<IReadOnlyList<ExtendedFolderDto>> GetAllFoldersForCurrentUserAsync(
        CancellationToken cancellationToken)
    {
        // Without an HTTP context the first check throws, so callers see the bad-organization
        // error rather than the bad-tenant one.
        var orgId = (_httpContextAccessor.HttpContext ?? throw new BadRequestException(ErrorMessageKeys.BadOrganization))
            .GetOrganizationId();
        var tenantId = (_httpContextAccessor.HttpContext ?? throw new BadRequestException(ErrorMessageKeys.BadTenant))
            .GetTenantId();

        // The named client is created per call and disposed at the end of the method.
        using var orchClient = _httpClientFactory.CreateClient("OrchestratorApiClient");

        orchClient.BaseAddress = _platformUriService.GetOrchestratorUri(orgId.ToString(), tenantId.ToString());

        var foldersClient = new FoldersNavigationClient(new NSwagClientConfig(), orchClient);
        using var orchestratorFoldersResponse =
            await foldersClient.GetAllFoldersForCurrentUserAsync(null, cancellationToken);

        // The Body is read before the response object is disposed by its using declaration.
        return orchestratorFoldersResponse.Body;
    }
}
