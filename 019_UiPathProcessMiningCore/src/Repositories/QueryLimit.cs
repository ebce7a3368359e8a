using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Repositories;

/// <summary>
/// Represents an optional database query limit.
/// When unset, no limit will be applied to the query.
/// The limit is capped at a maximum of 1000 rows and cannot be exceeded.
/// Once the limit is applied, a warning is logged.
/// </summary>
public struct QueryLimit : IEquatable<QueryLimit>
{
    private const int MaxLimit = 1000;

    /// <summary>
    /// Private construction can hold values above MaxLimit or below 1, as the int comparison
    /// operators do; only FromValue clamps.
    /// </summary>
    private readonly int? _value; // No value => Unlimited

    private QueryLimit(int? value)
    {
        _value = value;
    }

    /// <summary>
    /// The default query limit is 1000.
    /// </summary>
    public static QueryLimit Default => new QueryLimit(MaxLimit);

    /// <summary>
    /// The unlimited option means that there's no limit function applied to the database query.
    /// </summary>
    public static QueryLimit Unlimited => new QueryLimit();

    /// <summary>
    /// Creates a new QueryLimit from a nullable integer.
    /// When the value is not set, the default limit is used.
    /// Negative values are considered mistakes and a Bad Request exception will be thrown.
    /// </summary>
    /// <exception cref="BadRequestException"><see cref="ErrorMessageKeys.QueryLimitNegativeNumber"/> when value is negative.</exception>
    [SuppressMessage("ReSharper", "ReplaceNegatedIsEmptyWithAny", Justification = "Clarity")]
    public static QueryLimit FromValue(int? value)
    {
        // Zero is rejected along with negatives; null passes and means the default.
        if (value is < 1) // not null and < 1
        {
            throw new BadRequestException(ErrorMessageKeys.QueryLimitNegativeNumber);
        }

        // Example: 5000 becomes 1000, null becomes 1000, 20 stays 20.
        return new QueryLimit(Math.Min(value ?? MaxLimit, MaxLimit));
    }

    /// <summary>
    /// The int is wrapped without clamping, so 1500 &gt; Default holds.
    /// </summary>
    public static bool operator <(int lhs, QueryLimit rhs) => new QueryLimit(lhs).CompareTo(rhs) < 0;
    public static bool operator >(int lhs, QueryLimit rhs) => new QueryLimit(lhs).CompareTo(rhs) > 0;
    public static bool operator <(QueryLimit lhs, int rhs) => lhs.CompareTo(new QueryLimit(rhs)) < 0;
    public static bool operator >(QueryLimit lhs, int rhs) => lhs.CompareTo(new QueryLimit(rhs)) > 0;
    public static bool operator <(QueryLimit lhs, QueryLimit rhs) => lhs.CompareTo(rhs) < 0;
    public static bool operator >(QueryLimit lhs, QueryLimit rhs) => lhs.CompareTo(rhs) > 0;

    public static bool operator <=(int lhs, QueryLimit rhs) => new QueryLimit(lhs).CompareTo(rhs) <= 0;
    public static bool operator >=(int lhs, QueryLimit rhs) => new QueryLimit(lhs).CompareTo(rhs) >= 0;
    public static bool operator <=(QueryLimit lhs, int rhs) => lhs.CompareTo(new QueryLimit(rhs)) <= 0;
    public static bool operator >=(QueryLimit lhs, int rhs) => lhs.CompareTo(new QueryLimit(rhs)) >= 0;
    public static bool operator <=(QueryLimit lhs, QueryLimit rhs) => lhs.CompareTo(rhs) <= 0;
    public static bool operator >=(QueryLimit lhs, QueryLimit rhs) => lhs.CompareTo(rhs) >= 0;

    public static bool operator ==(QueryLimit left, QueryLimit right) => left.Equals(right);
    public static bool operator !=(QueryLimit left, QueryLimit right) => !(left == right);

    /// <summary>
    /// Equality goes through CompareTo, so two unlimited values are equal.
    /// </summary>
    public override bool Equals(object? obj) => obj is QueryLimit other ? CompareTo(other) == 0 : false;
    public bool Equals(QueryLimit other) => CompareTo(other) == 0;
    public override int GetHashCode() => _value.GetHashCode();

    /// <summary>
    /// Unlimited (null) is ordered above every number; example: 1000 compares below unlimited.
    /// </summary>
    public int CompareTo(QueryLimit other)
    {
        if (_value == other._value)
        {
            return 0;
        }

        // Lifted int? comparison is false when either side is null, so a null other is checked
        // separately; a null _value against a number falls through to 1.
        if (_value < other._value ||
            other._value is null)
        {
            return -1;
        }

        return 1;
    }

    public override string? ToString() => _value?.ToString("d", CultureInfo.InvariantCulture) ?? "unlimited";

    public async Task<IList<T>> ToListAsync<T, TKey>(IQueryable<T> queryable,
        Expression<Func<T, TKey>> keySelector,
        ILogger logger,
        CancellationToken cancellationToken)
    {
        if (_value.HasValue)
        {
            // Ordering keeps the cut deterministic; one extra row is fetched to detect that the
            // limit was exceeded without a count query.
            queryable = queryable.OrderBy(keySelector).Take(_value.Value + 1); // + sentinel
        }
        var result = await queryable.ToListAsync(cancellationToken);
        // Example: with limit 1000, 1001 rows returned means more existed, so a warning is logged
        // and 1000 are kept.
        if (!_value.HasValue || result.Count <= _value.Value)
        {
            return result;
        }

        DatabaseLoggerMessages.QueryLimitExceeded(logger, queryable.Expression.ToString(), _value);
        return result.Take(_value.Value).ToList();
    }

    // Implementation detail
    internal IQueryable<T> ApplyTo<T>(IOrderedQueryable<T> queryable) => _value.HasValue ? queryable.Take(_value.Value) : queryable;
}

/// <summary>
/// Entry point for applying a QueryLimit to an already ordered query.
/// </summary>
public static class IQueryableExtensions
{
    /// <summary>
    /// Applies a query limit to the queryable.
    /// </summary>
    /// <param name="queryable">The queryable object</param>
    /// <param name="limit">The limit</param>
    /// <typeparam name="T">The type of the resulting list</typeparam>
    /// <returns>The query with <see cref="IQueryable{T}.Take"/> applied. If <see cref="limit"/> is <see cref="QueryLimit.Unlimited"/> then no limit function is applied.</returns>
    public static IQueryable<T> ApplyLimit<T>(this IOrderedQueryable<T> queryable, QueryLimit limit) => limit.ApplyTo(queryable);
}
