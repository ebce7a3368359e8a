using System.Linq;

namespace Wellano.Persistence.Infos.Transfer;

/// <summary>
/// The running application as stored usage data names it.
/// </summary>
public static class ApplicationExtensions
{
    /// <summary>
    /// The name of the process's entry assembly, cut to the characters a path segment allows.
    /// </summary>
    public static string Name { get; } = new(AppDomain.CurrentDomain.FriendlyName.Where(c => char.IsAsciiLetterOrDigit(c) || c is '_' or '-').ToArray());
}
