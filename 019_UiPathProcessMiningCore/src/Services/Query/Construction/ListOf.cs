namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// A list that equals another with the same items in the same order, so nodes holding it keep
/// value equality.
/// </summary>
public class ListOf<T>(IEnumerable<T> items) : List<T>(items)
{
    public override bool Equals(object? obj) => obj is ListOf<T> other && this.SequenceEqual(other);

    public override int GetHashCode() => this.Aggregate(0, (hash, item) => HashCode.Combine(hash, item));
}
