/*
 * Makes a directory name from a version number by swapping dots for underscores: if ToString gives
 * "1.2.3", the result is "1_2_3".
 */
using Wellano.Common.VersionHistory;

namespace Wellano.Persistence.Extensions;

public static class VersionNumberExtensions
{
    public static string AsDirectoryName(this VersionNumber self)
    {
        return self.ToString().Replace(".", "_");
    }
}
