using System;
using UiPath.ProcessMining.Core.Extensions;

namespace UiPath.ProcessMining.Core.Apps;

public static class FieldIdExtensions
{
    /// <summary>
    /// Derives a unique column name from <paramref name="id"/> by prefixing it with <paramref name="prefix"/> and appending a guid
    /// </summary>
    public static FieldId DeriveUniqueId(this FieldId id, string prefix)
    {
        var guid = Guid.NewGuid().ToString("N");
        var rest = prefix + "__" + id.ToString();
        // Only the prefix-and-id part is cut, so "__" and the 32-character guid always fit. For
        // example, prefix "p" and id "x" give "p__x__" followed by 32 hex digits.
        var restLength = Math.Min(rest.Length, AppModelExtensions.MaximumIdentifierLength - 2 - guid.Length);
        return new(rest[..restLength] + "__" + guid);
    }
}
