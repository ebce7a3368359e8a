/*
 * Composable LINQ filters for IQueryable sources. One keeps process apps in a set of statuses, one
 * keeps any IEntityWithTenant of one tenant, and one applies a predicate only when a flag is true.
 * Each returns a new query, so they can be chained before the query runs.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Entities;

public static class QueryableExtensions
{
    public static IQueryable<ProcessApp> WithStatus(this IQueryable<ProcessApp> processApps, ICollection<AppStatus> statuses)
    {
        // An empty status set is rejected with ArgumentException instead of building a query that
        // would match nothing.
        if (statuses.Count == 0) throw new ArgumentException("Statuses predicate should not be empty", nameof(statuses));

        return processApps.Where(a => statuses.Contains(a.Status));
    }

    public static IQueryable<T> WithTenantId<T>(this IQueryable<T> queryable, TenantId tenantId) where T : IEntityWithTenant
    {
        return queryable.Where(e => e.Tenant == tenantId);
    }

    public static IQueryable<T> ConditionalWhere<T>(this IQueryable<T> source, bool condition,
        System.Linq.Expressions.Expression<Func<T, bool>> predicate)
    {
        if (condition)
        {
            return source.Where(predicate);
        }

        return source;
    }

}
