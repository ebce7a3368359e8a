/*
 * Adds overloads that log a plain string source and message through ILog, copying them into locals
 * for the by-ref logging calls.
 */
using System;

namespace Wellano.Logging;

/// <summary>
/// Provides string-source based extension methods for the ILog interface.
/// </summary>
public static class LogExtensions
{
    public static void Log(this ILog log, string source, LogLevel level, string message)
    {
        LogWithSource logSource = log.WithSource(ref source);
        // The message is passed as an argument rather than as the format, so braces in it are
        // logged literally and not read as placeholders.
        FormattableString messageStr = $"{message}";
        logSource.Log(ref level, ref messageStr);
    }

    public static void Log(this ILog log, string source, LogLevel level, string message, params object[] args)
    {
        log.WithSource(ref source).FormatAndLog(ref level, ref message, args);
    }
}
