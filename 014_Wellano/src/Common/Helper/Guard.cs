/*
 * Throws ArgumentNullException naming the given parameter when a reference argument is null.
 */
using System;

namespace Wellano.Common.Helper
{
    public static class Guard
    {
        public static void IsNotNull<T>(T value, string parameterName) where T : class
        {
            if (value is null) throw new ArgumentNullException(parameterName);
        }
    }
}
