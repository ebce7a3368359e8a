/*
 * Adds a filter to a queryable only when a flag is set, otherwise returning the query unchanged.
 */
using System.Linq.Expressions;

namespace UiPath.ProcessMining.Core.Repositories.ProcessAppVersions;

public static class QueryableExtensions {
    public static IQueryable<T> WhereIf<T>(this IQueryable<T> q, bool condition, Expression<Func<T, bool>> whereClause) {
        IQueryable<T> t = q;
        return condition ? t.Where(whereClause) : t;
    }
}
