/*
 * Launches the executable named by CleanupExeName through CleanupProcess, unless EnableCleanup has
 * been set to false.
 */
using Wellano.Persistence.Cleanup;

namespace XtractCleanup.Core;

public static class Cleaner
{
    public static bool EnableCleanup = true;

    public static string CleanupExeName = "Cleaner.exe";

    public static void SpawnCleaningProcess()
    {
        if (EnableCleanup)
            CleanupProcess.FireAndForgetWithJob(CleanupExeName);
    }
}
