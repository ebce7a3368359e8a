/*
 * Starts a Win32 process with CREATE_NO_WINDOW and owns the handles and pipes that result.
 * CreateProcess can connect any of the child's standard input, output and error to anonymous
 * pipes; the parent keeps the server ends and passes the client ends to the child by inheritance.
 * The returned object wraps the process and thread handles as waitable handles, can read the exit
 * code or terminate the process, and releases the handles and pipes on Dispose.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using static Wellano.Win32.HandleApi;
using static Wellano.Win32.ProcessEnv;
using static Wellano.Win32.ProcessThreadsApi;
using static Wellano.Win32.WinBase;

namespace Wellano.Win32
{
    /// <summary>
    /// Provides methods for manipulating Win32-based processes and its sub-resources.
    /// </summary>
    /// <remarks>
    /// This class holds a native Win32 process information to release when disposing.
    /// </remarks>
    public sealed class ProcessInformation
        : IDisposable
    {
        public ProcessWaitHandle ProcessHandle { get; }
        public ProcessWaitHandle ThreadHandle { get; }
        public uint ProcessId { get; }
        public uint ThreadId { get; }
        public string ModulePath { get; }
        public string Arguments { get; }
        /// <summary>
        /// The three streams are null for any standard stream that was not redirected.
        /// </summary>
        public AnonymousPipeServerStream StandardInput { get; }
        public AnonymousPipeServerStream StandardOutput { get; }
        public AnonymousPipeServerStream StandardError { get; }

        private ProcessInformation(
            in PROCESS_INFORMATION nativeProcessInformation,
            in string modulePath,
            in string arguments,
            in AnonymousPipeServerStream standardInput,
            in AnonymousPipeServerStream standardOutput,
            in AnonymousPipeServerStream standardError)
        {
            // Each ProcessWaitHandle owns its native handle, so both handles are closed when this
            // object is disposed, and ProcessHandle can be waited on to detect that the process
            // has exited.
            ProcessHandle = new ProcessWaitHandle(nativeProcessInformation.hProcess);
            ThreadHandle = new ProcessWaitHandle(nativeProcessInformation.hThread);
            ProcessId = nativeProcessInformation.dwProcessId;
            ThreadId = nativeProcessInformation.dwThreadId;
            ModulePath = modulePath;
            Arguments = arguments;
            StandardInput = standardInput;
            StandardOutput = standardOutput;
            StandardError = standardError;
        }

        #region Mamagement

        private static IntPtr GetStdHandle(StandardHandle standardHandle)
        {
            var handle = ProcessEnv.GetStdHandle(standardHandle);
            if (INVALID_HANDLE_VALUE == handle)
            {
                throw new Win32Exception();
            }
            return handle;
        }

        public static unsafe ProcessInformation CreateProcess(
            in string modulePath,
            in string arguments,
            in bool redirectsStandardInput,
            in bool redirectsStandardOutput,
            in bool redirectsStandardError)
        {
            AnonymousPipeServerStream standardInputStream = null;
            AnonymousPipeServerStream standardOutputStream = null;
            AnonymousPipeServerStream standardErrorStream = null;
            var startupInfo = new STARTUPINFOW { };
            // CreateProcessW requires cb to hold the structure's size, redirected or not.
            startupInfo.cb = checked((uint)Marshal.SizeOf(startupInfo));
            if (redirectsStandardInput || redirectsStandardOutput || redirectsStandardError)
            {
                // With STARTF_USESTDHANDLES the child takes all three handles from the structure,
                // so any stream that is not redirected still needs the parent's own handle filled
                // in below.
                startupInfo.dwFlags |= StartupInfoFlags.STARTF_USESTDHANDLES;
                if (redirectsStandardInput)
                {
                    // The parent writes to this pipe, and the child's standard input gets the
                    // read-side client handle.
                    standardInputStream = new AnonymousPipeServerStream(
                        PipeDirection.Out,
                        HandleInheritability.Inheritable);
                    startupInfo.hStdInput = standardInputStream.ClientSafePipeHandle.DangerousGetHandle();
                }
                else
                {
                    startupInfo.hStdInput = GetStdHandle(StandardHandle.STD_INPUT_HANDLE);
                }
                if (redirectsStandardOutput)
                {
                    // The parent reads from this pipe, and the child writes its standard output to
                    // the client handle.
                    standardOutputStream = new AnonymousPipeServerStream(
                        PipeDirection.In,
                        HandleInheritability.Inheritable);
                    startupInfo.hStdOutput = standardOutputStream.ClientSafePipeHandle.DangerousGetHandle();
                }
                else
                {
                    startupInfo.hStdOutput = GetStdHandle(StandardHandle.STD_OUTPUT_HANDLE);
                }
                if (redirectsStandardError)
                {
                    standardErrorStream = new AnonymousPipeServerStream(
                        PipeDirection.In,
                        HandleInheritability.Inheritable);
                    startupInfo.hStdError = standardErrorStream.ClientSafePipeHandle.DangerousGetHandle();
                }
                else
                {
                    startupInfo.hStdError = GetStdHandle(StandardHandle.STD_ERROR_HANDLE);
                }
            }
            PROCESS_INFORMATION processInformation;
            bool result;
            // Pinning the string lets its characters be passed as a pointer; a null string gives a
            // null pointer, and CreateProcessW then uses modulePath alone.
            fixed (char* argumentsPointer = arguments)
            {
                result = CreateProcessW(
                    modulePath,
                    argumentsPointer,
                    null,
                    null,
                    redirectsStandardInput || redirectsStandardOutput || redirectsStandardError,
                    ProcessCreationFlags.CREATE_NO_WINDOW,
                    null,
                    null,
                    &startupInfo,
                    &processInformation);
            }
            // The child now holds its own inherited copies, so the parent closes its client ends.
            // Once the child exits, reads on the output and error pipes can then reach end of
            // stream instead of waiting on the parent's open write handle.
            standardErrorStream?.ClientSafePipeHandle.Close();
            standardOutputStream?.ClientSafePipeHandle.Close();
            standardInputStream?.ClientSafePipeHandle.Close();
            if (!result)
            {
                throw new Win32Exception();
            }
            return new ProcessInformation(
                in processInformation,
                in modulePath,
                in arguments,
                in standardInputStream,
                in standardOutputStream,
                in standardErrorStream);
        }

        /// <summary>
        /// Returns GetExitCodeProcess's value; while the process is still running this is the
        /// STILL_ACTIVE code, not a real exit code.
        /// </summary>
        public uint GetExitCode()
        {
            var result = GetExitCodeProcess(ProcessHandle.SafeWaitHandle.DangerousGetHandle(), out var exitCode);
            if (!result)
            {
                throw new Win32Exception();
            }
            return exitCode;
        }

        /// <summary>
        /// TerminateProcess ends the process at once, and exitCode becomes the value that
        /// GetExitCode reports afterwards.
        /// </summary>
        public void Terminate(uint exitCode)
        {
            if (!TerminateProcess(ProcessHandle.SafeWaitHandle.DangerousGetHandle(), exitCode))
            {
                throw new Win32Exception();
            }
        }

        #endregion Mamagement

        /// <summary>
        /// The pipe streams are null-checked because they exist only for redirected streams, while
        /// both handles always exist after a successful CreateProcess.
        /// </summary>
        public void Dispose()
        {
            ProcessHandle.Dispose();
            ThreadHandle.Dispose();
            StandardInput?.Dispose();
            StandardOutput?.Dispose();
            StandardError?.Dispose();
        }
    }
}
