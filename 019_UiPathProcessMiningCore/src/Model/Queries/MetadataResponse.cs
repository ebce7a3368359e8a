using System.Collections.Generic;
using System.Linq;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Information about tables, fields, and values, keyed by name.
/// </summary>
public class MetadataResponse : Dictionary<string, List<object>>
{
    public MetadataResponse()
    {
    }

    /// <summary>
    /// Each pair becomes a one-item value list. A repeated key throws while the dictionary is
    /// built.
    /// </summary>
    public MetadataResponse(IEnumerable<(string key, object val)> collection)
        : base(collection.Select(c => new KeyValuePair<string, List<object>>(c.key, new List<object> { c.val })))
    {
    }
}
