/*
 * Builds the SQL text that loads task mining trace steps for a chosen set of analysis groups
 * within one tenant. LoadTaskMiningAnalysisResultQueryText joins trace steps to their user cases,
 * analyses and groups and adds per-action duration totals. It then appends the WHERE clause from
 * TaskMiningAnalysisGroupFilterText, which quotes every value through SqlStringLiteral.
 */
using System.Linq;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Query.Services.TaskMining;

public static class TaskMiningDataQueries
{
    public static string LoadTaskMiningAnalysisResultQueryText(TaskMiningAnalysisRequestDto dto, TenantId tenantId)
    {
        // Timestamps are cast to VARCHAR(50), so they come back as text. The LEFT JOIN keeps trace
        // steps that have no active duration range; for those, FirstStartTime, LastEndTime and
        // TotalDurationInSeconds are null. The subquery sums DATEDIFF seconds over the active
        // ranges of each ActionId: ranges of 10 s and 30 s give 40, with the earliest start and
        // the latest end.
        var query = $@"SELECT
            [TaskReferenceUdaAnalysisTraceSteps].[AnalysisId],
            [TaskReferenceUdaAnalysisTraceSteps].[TraceId],
            [TaskReferenceUdaAnalysisTraceSteps].[EventId],
            CAST([TaskReferenceUdaAnalysisTraceSteps].[TimeStampUtc] AS VARCHAR(50)) AS [TimeStampUtc],
            [TaskReferenceUdaAnalysisTraceSteps].[MatchedTaskReferenceNodeId],
            [TaskReferenceUdaAnalysisTraceSteps].[Name] AS [TaskMiningEventName],
            [TaskReferenceUdaAnalysisTraceSteps].[Application],
            [TaskReferenceUdaAnalysisTraceSteps].[ApplicationCategory],
            [TaskReferenceUdaAnalysisTraceSteps].[Domain],
            [TaskReferenceUdaAnalysisTraceSteps].[Action],
            [TaskReferenceUdaAnalysisTraceSteps].[SourceEventId],
            [TaskReferenceUdaAnalysisTraceSteps].[TargetEventId],
            [TaskReferenceAnalysesUdaUserCases].[CaseId],
            [UdaAnalysisGroups].[ActivityName],
            [TaskReferenceUdaAnalysisTraceSteps].[WfiUserId],
            CAST(SumDurations.[FirstStartTime] AS VARCHAR(50)) AS [FirstStartTime],
            CAST(SumDurations.[LastEndTime] AS VARCHAR(50)) AS [LastEndTime],
            SumDurations.[TotalDurationInSeconds]
        FROM
            [TaskReferenceUdaAnalysisTraceSteps]
        INNER JOIN [TaskReferenceAnalysesUdaUserCases]
            ON [TaskReferenceUdaAnalysisTraceSteps].[AnalysisId] = [TaskReferenceAnalysesUdaUserCases].[AnalysisId]
        LEFT JOIN 
            (
              SELECT 
                  UADR.[ActionId], 
                  SUM(DATEDIFF(SECOND, UADR.[StartTime], UADR.[EndTime])) AS [TotalDurationInSeconds],
                  MIN(UADR.[StartTime]) AS [FirstStartTime],
                  MAX(UADR.[EndTime]) AS [LastEndTime]
              FROM [UdaActionsDurationsRanges] UADR
              WHERE UADR.[IsActive] = 1
              GROUP BY UADR.[ActionId]
            ) AS SumDurations
            ON [TaskReferenceUdaAnalysisTraceSteps].[EventId] = SumDurations.[ActionId]
        INNER JOIN [TaskReferenceAnalyses]
            ON [TaskReferenceUdaAnalysisTraceSteps].[AnalysisId] = [TaskReferenceAnalyses].[Id]
        INNER JOIN [UdaAnalysisGroups]
            ON [TaskReferenceAnalyses].[GroupId] = [UdaAnalysisGroups].[Id]
        {TaskMiningAnalysisGroupFilterText(dto, tenantId)}
        ";

        return query;
    }

    private static string TaskMiningAnalysisGroupFilterText(TaskMiningAnalysisRequestDto dto, TenantId tenantId)
    {
        var conditions = new List<string>();

        // With null or no ids the clause becomes WHERE 1 = 0, so the query still runs but returns
        // no rows rather than rows for every group.
        if (dto.ProcessMiningAnalysisIds == null || !dto.ProcessMiningAnalysisIds.Any())
        {
            conditions.Add("1 = 0");
        }
        else
        {
            // Each id is quoted on its own and the results are joined with commas, so ids a and b
            // give IN('a', 'b'); the tenant check is ANDed on, so only that tenant's groups match.
            var ids = string.Join(", ", dto.ProcessMiningAnalysisIds.Select(id => SqlStringLiteral(id)));
            conditions.Add($"[UdaAnalysisGroups].[Id] IN({ids})");
            conditions.Add($"[UdaAnalysisGroups].[TenantId] = {SqlStringLiteral(tenantId)}");
        }

        return $"WHERE {string.Join(" AND ", conditions)}";
    }

    private static string SqlStringLiteral(object value)
    {
        // Null becomes ''. Single quotes inside the text are doubled, so it's becomes 'it''s'.
        var text = value?.ToString() ?? string.Empty;
        return $"'{text.Replace("'", "''")}'";
    }
}
