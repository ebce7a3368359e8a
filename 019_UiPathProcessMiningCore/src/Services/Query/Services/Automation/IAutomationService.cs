/*
 * Contract for browsing a tenant's automation sources. It gives paged, searchable listings of the
 * processes in a folder and of the current user's non-empty folders. It also lists tenant
 * transactions, groups transaction details by string key, checks access to a folder or process,
 * and reports whether reingestion is supported.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public interface IAutomationService
{
    /// <summary>
    /// Skip and limit page the results, while rootOnly and automationType narrow which processes
    /// are listed.
    /// </summary>
    Task<AvailableProcessesGetResponseDto> GetAvailableProcessesForFolderAsync(int skip, int limit,
        TenantId tenantId, long folderId, string? searchTerm, bool rootOnly, DataSourceType automationType, CancellationToken cancellationToken);
    Task<FoldersForCurrentUserGetResponse> GetNonEmptyFoldersForCurrentUserAsync(int skip, int limit,
        string? searchTerm, TenantId tenantId, CancellationToken cancellationToken);
    Task<AvailableTransactionsGetResponse> GetTransactionsForTenantAsync(TenantId tenantId, string? searchTerm, bool includeAttributeInformation, CancellationToken cancellationToken);
    Task<Dictionary<string, List<TransactionDetails>>> GetTransactionDetailsAsync(TenantId tenantId, CancellationToken cancellationToken);
    Task<bool> ValidateAccessToFolderAsync(long folderId, CancellationToken cancellationToken);
    Task<bool> ValidateAccessToProcessAsync(TenantId tenantId, string processId, DataSourceType automationType, CancellationToken cancellationToken);

    Task<bool> CheckReingestIsSupported(Entities.TenantId tenantId, string processId, DataSourceType type, CancellationToken cancellationToken);
}
