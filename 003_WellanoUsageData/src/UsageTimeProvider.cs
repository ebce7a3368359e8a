/*
 * Uses UTC wall-clock time; collection is due once the elapsed time reaches the interval.
 */
using System;
namespace Wellano.UsageData;
public class UsageTimeProvider : IUsageTimeProvider
{
    public static DateTime Now() => DateTime.UtcNow;
    /// <summary>
    /// With expected one hour, 59:59 elapsed gives false and 60:00 gives true.
    /// </summary>
    public static bool ShouldCollect(DateTime utcNow, DateTime last, TimeSpan expected) => (utcNow - last).TotalSeconds >= expected.TotalSeconds;
}
