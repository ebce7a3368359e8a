namespace UiPath.ProcessMining.Core.Constants;

/// <summary>
/// Names that queries reserve for themselves. They start with a prefix that user identifiers may
/// not use, so they never clash with a table or column of the app.
/// </summary>
public static class QueryConstants
{
    public const string ReservedPrefix = "__";

    public static string ReservedName(string name) => ReservedPrefix + name;

    public static bool IsReservedName(string name) => name.StartsWith(ReservedPrefix, StringComparison.Ordinal);

    /// <summary>
    /// Prefix of the internal columns the product adds to user tables; unlike other internal
    /// names, user models may carry them.
    /// </summary>
    public const string KnownInternalPrefix = "__pm_";

    public static bool IsKnownInternalPrefixed(this string name) => name.StartsWith(KnownInternalPrefix, StringComparison.Ordinal);
}
