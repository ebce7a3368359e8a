/*
 * Static abstract clock and collection-due check, called through generic type parameters.
 */
using System;
namespace Wellano.UsageData;
public interface IUsageTimeProvider
{
    abstract static DateTime Now();
    abstract static bool ShouldCollect(DateTime utcNow, DateTime last, TimeSpan expected);
}
