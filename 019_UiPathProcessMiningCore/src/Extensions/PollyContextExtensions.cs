/*
 * Stores and retrieves typed loggers in a Polly execution Context, keyed by the logger's category
 * type name.
 */
using Microsoft.Extensions.Logging;
using Polly;

namespace UiPath.ProcessMining.Core.Extensions;

// ReSharper disable once InconsistentNaming
public static class PollyContextExtensions
{
    public static Context WithLogger<T>(this Context context, ILogger<T> logger)
    {
        context[LoggerKey<T>()] = logger;
        return context;
    }

    public static ILogger<T> GetLogger<T>(this Context context) => 
        context.TryGetLogger<T>() ?? throw new KeyNotFoundException(LoggerKey<T>());
    
    public static ILogger<T>? TryGetLogger<T>(this Context context) => 
        context.TryGetValue(LoggerKey<T>(), out var loggerObj) ? loggerObj as ILogger<T> : null as ILogger<T>;

    /// <summary>
    /// Only the short type name is used, so two types with the same name in different namespaces
    /// share one key.
    /// </summary>
    private static string LoggerKey<T>() => "ILogger<$" + typeof(T).Name + ">";
}
