/*
 * Ordered list of name/value pairs with case-insensitive lookups that differ in how they treat
 * repeated names.
 */
namespace Wellano.Web;

public class NamedValueCollection : List<(string Name, string Value)>
{
    /// <summary>
    /// Returns the earliest match and ignores later duplicates; on a miss val is an empty string,
    /// not null.
    /// </summary>
    public bool TryGetFirst(string key, out string val)
    {
        foreach (var (k, v) in this)
        {
            //ordinal ignore case comparison
            if (!k.Equals(key, StringComparison.OrdinalIgnoreCase))
                continue;

            val = v;
            return true;
        }

        val = string.Empty;
        return false;
    }

    public IEnumerable<string> FindAllOrdIgnoreCase(string key)
    {
        foreach (var (k, v) in this)
        {
            if (k.Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                yield return v;
            }
        }
    }

    /// <summary>
    /// A second match in any casing throws BadRequest, so "a=1&amp;A=2" is rejected.
    /// </summary>
    public bool TryFindSingleOrNoneOrdIgnoreCase(string key, out string? val)
    {
        val = null;
        foreach (var value in this.FindAllOrdIgnoreCase(key))
        {
            if (val is null)
                val = value;
            else
                throw Error.HttpException.BadRequest($"Parameter '{key}' is only allowed once.");
        }

        return val is not null;
    }

    public bool ContainsNameOrdIgnoreCase(string name)
    {
        return this.Any(e => e.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Appends at the end, keeping insertion order and allowing repeats.
    /// </summary>
    public void Add(string name, string value)
    {
        this.Add((name, value));
    }

    public IEnumerable<string> Keys() => this.Select(i => i.Name);
}
