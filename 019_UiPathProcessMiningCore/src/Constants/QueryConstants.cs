namespace UiPath.ProcessMining.Core.Constants;

/// <summary>
/// Names that queries reserve for themselves. They start with a prefix that user identifiers may
/// not use, so they never clash with a table or column of the app.
/// </summary>
public static class QueryConstants
{
    public const string ReservedPrefix = "__";

    /// <summary>A name that is reserved already stays as it is.</summary>
    public static string ReservedName(string name) => IsReservedName(name) ? name : ReservedPrefix + name;

    public static bool IsReservedName(string name) => name.StartsWith(ReservedPrefix, StringComparison.Ordinal);

    /// <summary>
    /// Prefix of the internal columns the product adds to user tables; unlike other internal
    /// names, user models may carry them.
    /// </summary>
    public const string KnownInternalPrefix = "__pm_";

    public static bool IsKnownInternalPrefixed(this string name) => name.StartsWith(KnownInternalPrefix, StringComparison.Ordinal);

    public static string KnownInternalPrefixed(string name) => KnownInternalPrefix + name;

    /// <summary>Internal names share the reserved prefix, so user identifiers cannot take them.</summary>
    public static string InternalName(string name) => ReservedName(name);

    public static bool IsInternalName(string name) => IsReservedName(name);

    /// <summary>Prefix of the tables the query model writes while it materializes an app.</summary>
    public static readonly string QmPrefix = InternalName("qm_");

    public static string QmPrefixed(this string name) => QmPrefix + name;

    public static bool IsQmPrefixed(string name) => name.StartsWith(QmPrefix, StringComparison.Ordinal);

    /// <summary>Prefix of the tables and fields the process mining tool outputs.</summary>
    public static readonly string PmtPrefix = InternalName("pmt_");

    public static string PmtPrefixed(string name) => PmtPrefix + name;

    public static bool IsProcessFieldPrefixed(string name) => name.StartsWith(PmtPrefix, StringComparison.Ordinal);

    /// <summary>Result columns with this prefix are dropped from query results.</summary>
    public static readonly string NoResultPrefix = ReservedName("NoResult:");

    public const string BinColumnName = "Bin";

    public const string PreviewAppTemplateSuffix = "-preview";

    /// <summary>Most distinct activities an automation app supports.</summary>
    public const int MaxActivities = 1000;
}
