namespace Wellano.Extractors.Common;

/// <summary>
/// Chooses whether output columns use technical codes, texts or both.
/// </summary>
public enum ColumnNameStyle
{
    Code,
    PrefixedCode,
    CodeAndText,
    TextAndCode,
    Text,
    // Another version's name: the technical name unchanged.
    LeaveAsIs,
}
