/*
 * Identifies a result row's group by the values of its group-by columns, compared in order.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public struct GroupKey : IEquatable<GroupKey>
{
    private readonly IEnumerable<object> _values;

    /// <summary>
    /// Filtering is lazy and follows the row's own key order, not the order of groupsBys, so
    /// equality needs rows enumerating columns alike.
    /// </summary>
    public GroupKey(IDictionary<string, object> row, IEnumerable<string> groupsBys) =>
        _values = row.Where(kv => groupsBys.Contains(kv.Key)).Select(kv => kv.Value);

    public static bool operator ==(GroupKey lhs, GroupKey rhs) => lhs.Equals(rhs);
    public static bool operator !=(GroupKey lhs, GroupKey rhs) => !(lhs == rhs);
    public override string ToString() => string.Join("#", _values);

    public override bool Equals(object? obj) => obj is GroupKey key && Equals(key);
    public bool Equals(GroupKey other) => _values.SequenceEqual(other._values);

    public override int GetHashCode() => 0;
}
