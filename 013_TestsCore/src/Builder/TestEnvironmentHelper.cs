/*
 * Holds DefaultLoader, a generic no-op usable as any one-argument callback.
 */
using Wellano.Persistence;


namespace Tests.Core.Builder
{
    public class TestEnvironmentHelper
    {
        public static void DefaultLoader<TAny>(TAny b) { }
    }
}
