namespace UiPath.ProcessMining.Core.Utils;

public static class PathUtils
{
    /// <summary>
    /// The file name without the first of the given extensions it ends with (case ignored);
    /// a name that ends with none of them is returned as it is.
    /// </summary>
    public static string GetFileNameWithoutKnownExtension(string fileName, IEnumerable<string> knownExtensions) =>
        knownExtensions.FirstOrDefault(e => fileName.EndsWith(e, StringComparison.OrdinalIgnoreCase)) is { } extension
            ? fileName[..^extension.Length]
            : fileName;
}
