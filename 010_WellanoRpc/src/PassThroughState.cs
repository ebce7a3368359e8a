using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Server.Common;

namespace Wellano.Rpc;

/// <summary>
/// Utilities for executing the worker more quickly, etc.
/// </summary>
internal readonly struct PassThroughState : IDisposable
{
    /// <summary>
    /// Started at spawn, so standard error is read in the background while standard output is
    /// forwarded.
    /// </summary>
    private readonly Task<string> readStderrTask;
    private readonly Task redirectStandardOutputTask;

    public ProcessAsync Process { get; }

    private PassThroughState(ProcessAsync process, Task<string> readStderrTask, Task redirectStandardOutputTask)
    {
        this.Process = process;
        this.readStderrTask = readStderrTask;
        this.redirectStandardOutputTask = redirectStandardOutputTask;
    }

    /// <summary>
    /// Also waits until standard output has been forwarded, so that nothing of the worker's is
    /// written after this returns, Dispose finds both tasks finished, and a failed or cancelled
    /// forwarding is raised here.
    /// </summary>
    public async Task<string> ReadStdErr()
    {
        var stderr = await readStderrTask;
        await redirectStandardOutputTask;
        return stderr;
    }

    private static async Task<string> ConsumeStandardError(ProcessAsync process)
    {
        var reader = new System.IO.StreamReader(process.StandardError, Encoding.UTF8);
        try
        {
            var standardError = await reader.ReadToEndAsync();
            return standardError;
        }
        finally
        {
            reader?.Dispose();
        }
    }

    /// <summary>
    /// Copies output in blocks of up to 2048 bytes. It stops when a read returns 0 bytes.
    /// </summary>
    private static async Task ForwardToSourceAsync<TIo>(ProcessAsync process, TIo io, CancellationToken cancellationToken) where TIo : Io.IWrite
    {
        var buffer = new byte[2048];
        var stdout = process.StandardOutput;

        while (true)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var didReadBytes = await stdout.ReadAsync(buffer, 0, buffer.Length, cancellationToken);
            if (didReadBytes <= 0)
                break;

            await io.WriteAsync(buffer.AsMemory(0, didReadBytes), cancellationToken);
        }
    }

    public static PassThroughState SpawnWorker<TIo>(ILog logger, string modulePath, string arguments, TIo io,  CancellationToken cancellationToken) where TIo : Io.IWrite
    {
        var processAsync = ProcessAsync.Spawn(logger, modulePath, arguments, true, true, true, false);
        // Neither task is awaited here. Both run from the moment SpawnWorker returns, and ReadStdErr
        // awaits both.
        Task<string> readStderrTask = ConsumeStandardError(processAsync);
        Task redirectStandardOutputTask = ForwardToSourceAsync(processAsync, io, cancellationToken);

        return new PassThroughState(processAsync, readStderrTask, redirectStandardOutputTask);
    }

    /// <summary>
    /// Task.Dispose throws for a task that has not completed, so call this only after both
    /// background tasks have finished.
    /// </summary>
    public void Dispose()
    {
        Process.Dispose();
        readStderrTask.Dispose();
        redirectStandardOutputTask.Dispose();
    }
}
