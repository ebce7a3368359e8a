using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Common;
using Wellano.Logging;

namespace Wellano.Server.Common;

public readonly struct ProcessAsync : IDisposable
{
    private readonly LogWithSource log;
    private readonly Process inner;

    /// <inheritdoc cref="Process.Id" />.
    public int ProcessId => inner.Id;

    /// <summary>Gets the path to the underlying module.</summary>
    public string ModulePath { get; }

    /// <summary>Gets the arguments provided to the module.</summary>
    public string Arguments { get; }

    /// <inheritdoc cref="Process.StandardInput" />
    public Stream StandardInput => inner.StandardInput.BaseStream;

    /// <inheritdoc cref="Process.StandardOutput" />
    public Stream StandardOutput => inner.StandardOutput.BaseStream;

    /// <inheritdoc cref="Process.StandardError" />
    public Stream StandardError => inner.StandardError.BaseStream;

    /// <inheritdoc cref="Process.ExitCode" />
    public int ExitCode => inner.ExitCode;

    /// <inheritdoc cref="Process.HasExited" />
    public bool IsAlive => ! inner.HasExited;

    /// <summary>Gets a description of the process.</summary>
    /// <remarks>Participates in logging.</remarks>
    public string ProcessDescription { get; }

    private ProcessAsync(Process p, string modPath, string args, ILog l)
    {
        inner = p;
        ModulePath = modPath;
        Arguments = args;
        var lws = new LogWithSource(in l, nameof(ProcessAsync));
        log = lws;

        // The description is captured in a local so the Exited handler below does not capture this
        // struct.
        string pName;
        try
        {
            pName = p.ProcessName;
        }
        catch (InvalidOperationException)
        {
            pName = Path.GetFileNameWithoutExtension(modPath);
        }

        var pDesc = ProcessDescription = FormattableString.Invariant($"{pName} ({p.Id})");

        log.Debug($"{ProcessDescription} started");

        // The handler captures p and lws, not the struct, since a struct's this cannot be captured
        // in a lambda.
        inner.Exited += (_, _) =>
        {
            var exitCode = p.ExitCode;
            // The exit code is read as a Win32 error only for the log text; codes that are not
            // system errors give a generic message.
            var win32Text = new Win32Exception(exitCode).Message;
            lws.Debug($"{pDesc} exited with 0x{exitCode:X} - {win32Text}");
        };
    }

    /// <summary>
    /// Writes the provided data to the process's standard input. This process is assumed to be detached, so you need to call
    /// <see cref="StopAsync" />.
    /// </summary>
    /// <param name="data"> The data to write. </param>
    /// <param name="cancellationToken"> The cancellation token for a clean wind-down. This can be <see cref="CancellationToken.None" />. </param>
    public async Task WriteToStandardInputAsync(ReadOnlyMemory<byte> data, CancellationToken cancellationToken)
    {
        await StandardInput.WriteAsync(data, cancellationToken);
    }

    /// <summary>
    /// Writes the provided data to the process's standard input, adding a null-termination byte. This process is assumed to be
    /// detached, so you need to call <see cref="StopAsync" />.
    /// </summary>
    /// <param name="value"> The value to write. </param>
    /// <param name="cancellationToken"> The cancellation token for a clean wind-down. This can be <see cref="CancellationToken.None" />. </param>
    public async Task WriteNullTerminatedStringToStandardInputAsync(string value, CancellationToken cancellationToken)
    {
        var bytes = Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetBytes(value);
        await WriteToStandardInputAsync(bytes, cancellationToken);
        // A single zero byte follows the UTF-8 bytes as the terminator; the flush then pushes both
        // out together.
        await WriteToStandardInputAsync(new byte[1], cancellationToken);
        await StandardInput.FlushAsync(cancellationToken);
    }

    /// <summary>Gracefully terminates the process, and kills it if it gets stuck.</summary>
    /// <returns> The exit code. </returns>
    public async Task<int> StopAsync()
    {
        // Returning early avoids waiting and logging for a process that is already gone.
        if (inner.HasExited)
        {
            return inner.ExitCode;
        }

        log.Debug($"Waiting for {ProcessDescription}...");

        // The following Task.Delay should suffice as it says it terminates when the underlying timer fires.

        var killTimerTask = Task.Delay(4_000);

        // The wait is not tied to any token; a stuck process is killed after 4,000 ms.
        if (await Task.WhenAny(inner.WaitForExitAsync(default), killTimerTask) == killTimerTask)
        {
            log.Debug($"Terminating {ProcessDescription}");
            inner.Kill();
            await inner.WaitForExitAsync(default);
        }

        // ExitCode is read only after the process has been observed to exit.
        return inner.ExitCode;
    }

    /// <summary>Waits for this process to exit.</summary>
    /// <param name="cancellationToken"> The cancellation token for a clean wind-down. This can be <see cref="CancellationToken.None" />. </param>
    public Task WaitAsync(CancellationToken cancellationToken)
    {
        return inner.WaitForExitAsync(cancellationToken);
    }

    /// <summary>Creates a new <see cref="ProcessAsync" />.</summary>
    /// <param name="logger"> The logger. </param>
    /// <param name="modulePath"> The path to the module. </param>
    /// <param name="arguments"> The arguments to the module. </param>
    /// <param name="redirectsStandardInput">
    /// When <see langword="true" />, redirects the value of <see cref="Process.StandardInput" /> to a <see cref="Stream" />.
    /// </param>
    /// <param name="redirectsStandardOutput">
    /// When <see langword="true" />, redirects the value of <see cref="Process.StandardOutput" /> to a <see cref="Stream" />.
    /// </param>
    /// <param name="redirectsStandardError">
    /// When <see langword="true" />, redirects the value of <see cref="Process.StandardError" /> to a <see cref="Stream" />.
    /// </param>
    /// <param name="waitForIdle">
    /// When true, waits until the process is in its "ready" state. Useful for graphical applications who otherwise terminate early.
    /// </param>
    public static ProcessAsync Spawn(
        ILog logger,
        string modulePath,
        string? arguments,
        bool redirectsStandardInput,
        bool redirectsStandardOutput,
        bool redirectsStandardError,
        bool waitForIdle = false
    )
    {
        // Both null and an empty path are rejected before anything is started.
        if (string.IsNullOrEmpty(modulePath))
        {
            throw new ArgumentNullOrEmptyException(nameof(modulePath));
        }

        // UseShellExecute must be false for redirection to be allowed; a null argument string
        // becomes empty.
        var ps = new ProcessStartInfo(modulePath, arguments ?? string.Empty)
        {
            RedirectStandardInput = redirectsStandardInput,
            RedirectStandardOutput = redirectsStandardOutput,
            RedirectStandardError = redirectsStandardError,

            CreateNoWindow = true,
            UseShellExecute = false,
        };

        var i = Process.Start(ps);

        if (i == null)
        {
            throw new InvalidOperationException("An existing process was reused unexpectedly.");
        }

        if (waitForIdle)
        {
            // Waits at most 300 ms, and only when the process has a message loop; the result is
            // ignored.
            i.WaitForInputIdle(300);
        }

        return new ProcessAsync(i, modulePath, arguments, logger);
    }

    /// <summary>
    /// Creates a new <see cref="ProcessAsync" /> and waits for its termination, concluding with <see cref="StopAsync" />.
    /// </summary>
    /// <param name="logger"> The logger. </param>
    /// <param name="modulePath"> The path to the module. </param>
    /// <param name="arguments"> The arguments to the module. </param>
    /// <param name="redirectsStandardInput">
    /// When <see langword="true" />, redirects the value of <see cref="Process.StandardInput" /> to a <see cref="Stream" />.
    /// </param>
    /// <param name="redirectsStandardOutput">
    /// When <see langword="true" />, redirects the value of <see cref="Process.StandardOutput" /> to a <see cref="Stream" />.
    /// </param>
    /// <param name="redirectsStandardError">
    /// When <see langword="true" />, redirects the value of <see cref="Process.StandardError" /> to a <see cref="Stream" />.
    /// </param>
    /// <param name="doWorkAsync">
    /// The closure for the work to do while waiting for the process to exit. You do not need to call
    /// <see cref="WaitAsync" />.
    /// </param>
    /// <param name="cancellationToken"> The cancellation token for a clean wind-down. This can be <see cref="CancellationToken.None" />. </param>
    public static async Task<int> RunAsync(
        ILog logger,
        string modulePath,
        string? arguments,
        bool redirectsStandardInput,
        bool redirectsStandardOutput,
        bool redirectsStandardError,
        Func<ProcessAsync, CancellationToken, Task> doWorkAsync,
        CancellationToken cancellationToken
    )
    {
        ProcessAsync pa = Spawn(logger, modulePath, arguments, redirectsStandardInput, redirectsStandardOutput, redirectsStandardError);
        int exitCode;

        try
        {
            await doWorkAsync(pa, cancellationToken);

            // With CancellationToken.None the process is not awaited here; StopAsync in finally
            // does the waiting and killing.
            if (cancellationToken.CanBeCanceled)
            {
                await pa.WaitAsync(cancellationToken);
            }
        }
        finally
        {
            // Always runs, even when the work fails or is cancelled, so the process is stopped,
            // and killed if it hangs.
            exitCode = await pa.StopAsync();
            pa.Dispose();
        }

        return exitCode;
    }

    /// <summary>
    /// Creates a new <see cref="ProcessAsync" />. When the <paramref name="cancellationToken" /> is signalled, the process is
    /// aborted regardless.
    /// </summary>
    /// <param name="logger"> The logger. </param>
    /// <param name="modulePath"> The path to the module. </param>
    /// <param name="arguments"> The arguments to the module. </param>
    /// <param name="redirectsStandardInput">
    /// When <see langword="true" />, redirects the value of <see cref="Process.StandardInput" /> to a <see cref="Stream" />.
    /// </param>
    /// <param name="redirectsStandardOutput">
    /// When <see langword="true" />, redirects the value of <see cref="Process.StandardOutput" /> to a <see cref="Stream" />.
    /// </param>
    /// <param name="redirectsStandardError">
    /// When <see langword="true" />, redirects the value of <see cref="Process.StandardError" /> to a <see cref="Stream" />.
    /// </param>
    /// <param name="doWorkAsync">
    /// The closure for the work to do while waiting for the process to exit. You do not need to call
    /// <see cref="WaitAsync" />.
    /// </param>
    /// <param name="cancellationToken"> The cancellation token for a clean wind-down. This can be <see cref="CancellationToken.None" />. </param>
    public static async Task<int> RunWithAbortOnCancellationAsync(
        ILog logger,
        string modulePath,
        string? arguments,
        bool redirectsStandardInput,
        bool redirectsStandardOutput,
        bool redirectsStandardError,
        Func<ProcessAsync, CancellationToken, Task> doWorkAsync,
        CancellationToken cancellationToken
    )
    {
        int exitCode;
        ProcessAsync pa = Spawn(logger, modulePath, arguments, redirectsStandardInput, redirectsStandardOutput, redirectsStandardError);
        // On cancellation the process is stopped from the callback, synchronously blocking on
        // StopAsync; errors there are discarded.
        var registration = cancellationToken.Register(
            () =>
            {
                try
                {
                    exitCode = pa.StopAsync().GetAwaiter().GetResult();
                }
                catch
                {
                    /* swallow */
                }
            }
        );
        try
        {
            await doWorkAsync(pa, cancellationToken);

            if (cancellationToken.CanBeCanceled)
            {
                await pa.WaitAsync(cancellationToken);
            }
        }
        finally
        {
            // The value set in the callback is overwritten here, so the returned exit code always
            // comes from this call.
            registration.Dispose();
            exitCode = await pa.StopAsync();
            pa.Dispose();
        }

        return exitCode;
    }

    /// <summary>
    /// Kills and then disposes the process; callers in this file call it only after StopAsync.
    /// </summary>
    public void Dispose()
    {
        // if my usage semantics are right, this is not necessary.

        inner.Kill();
        inner.Dispose();
    }
}
