namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// Limits which tables a field lookup may join.
/// </summary>
public enum AllowedTables
{
    /// <summary>
    ///     Only join tables and fields that belong to the given table.
    /// </summary>
    OnlyGivenTable,

    /// <summary>
    ///     Only join tables and fields that belong to the given table or go beyond the given table (e.g. may access
    ///     IndirectlyFollowedBy -> Events if given table is IndirectlyFollowedBy).
    /// </summary>
    AllReachableTables
}
