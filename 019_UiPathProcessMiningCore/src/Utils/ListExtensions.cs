namespace UiPath.ProcessMining.Core.Utils;

/// <summary>
/// AddRange for lists exposed through the IList interface.
/// </summary>
public static class ListExtensions
{
    public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
    {
        foreach (var item in items) list.Add(item);
    }
}
