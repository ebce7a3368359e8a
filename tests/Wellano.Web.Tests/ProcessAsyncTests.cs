/*
 * Runs a 30-second sleep through ProcessAsync.RunAsync, with a no-op output callback and no
 * cancellation token, and expects exit code 137.
 */
using Tests.Core.Stores;
using Wellano.Server.Common;

namespace Wellano.Web.Tests;

public class ProcessAsyncTests
{
    [Fact]
    public async Task RunAsyncKillsAProcessThatDoesNotEndAndReturnsItsExitCode()
    {
        var exitCode = await ProcessAsync.RunAsync(new LogDummy(), "sleep", "30", false, false, false, (_, _) => Task.CompletedTask, CancellationToken.None);
        Assert.Equal(137, exitCode);
    }
}
