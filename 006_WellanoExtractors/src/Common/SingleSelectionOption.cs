namespace Wellano.Extractors.Common
{
    /// <summary>
    /// The comparison of a single value selection.
    /// </summary>
    public enum SingleSelectionOption
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterOrEqual,
        LessThan,
        LessOrEqual,
        ContainsPattern,
        NotContainsPattern,
    }
}
