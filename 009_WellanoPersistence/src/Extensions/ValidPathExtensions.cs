/*
 * Returns a copy of a path where every segment is replaced by its ToFNV1aString value, keeping the
 * segment order.
 */
using Wellano.Persistence.Core;
using Wellano.Persistence.Helper;

namespace Wellano.Persistence.Extensions;

public static class ValidPathExtensions
{
    public static ValidPath AsHashed(this ValidPath self)
    {
        var paths = self.GetSegmentIter().ToArray();
        for (int i = 0; i < paths.Length; i++)
            paths[i] = paths[i].ToFNV1aString();

        // FromRawSegments only receives a non-empty array; a path with no segments becomes a new
        // empty ValidPath.
        return paths.Length > 0
            ? ValidPath.FromRawSegments(paths)
            : new ValidPath();
    }
}
