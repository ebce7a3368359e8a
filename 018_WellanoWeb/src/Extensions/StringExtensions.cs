using System;
using Wellano.Persistence.Core;
using Wellano.Web.Error;

namespace Wellano.Web.Extensions;

public static class StringExtensions
{
    /// <summary>
    ///     Converts string to bool.
    /// </summary>
    public static bool ToBoolOrThrow(this string self, string elementName)
    {
        // bool.TryParse accepts only "true" or "false", ignoring case and surrounding whitespace,
        // so "1" or "yes" becomes 400.
        if (!bool.TryParse(self, out bool result))
            throw HttpException.BadRequest($"The value of {elementName} is not a valid boolean.");

        return result;
    }

    /// <summary>
    ///     Converts string to ValidPath
    /// </summary>
    public static ValidPath ToPath(this string self)
    {
        // Segments are comma-separated, e.g. "a,b,c" gives three segments; an empty string gives
        // one empty segment.
        string[] items = self.Split(',');
        return ValidPath.FromRawSegments(items);
    }

    /// <summary>
    ///     Used to turn a string into a log file path that is validated.
    /// </summary>
    public static ValidPath ToLogPath(this string self)
    {
        string[] items = self.Split(',');
        return ValidPath.FromRawSegments(items);
    }
}
