/*
 * Declares log messages for request handling and infrastructure calls as ILogger extension
 * methods, with bodies written by the LoggerMessage source generator. Each one has a fixed event
 * id between 1001 and 1008. Three of them describe one timed-out operation and differ by outcome:
 * it finished late, it faulted, or it was cancelled.
 */
using System;
using System.Net;

using Microsoft.Extensions.Logging;

namespace UiPath.ProcessMining.Core.Extensions.Logger;

public static partial class RequestsLoggerMessages
{
    [LoggerMessage(
        EventId = 1001,
        Level = LogLevel.Warning,
        Message = "User with claims {claims} made a funny request"
    )]
    public static partial void FunnyRequest(this ILogger logger, string claims);

    /// <summary>
    /// This is a Warning, not an Error, because the work succeeded and only the caller had stopped
    /// waiting; timeoutSeconds is a double, so a limit of 2.5 prints as 2.5.
    /// </summary>
    [LoggerMessage(
        EventId = 1002,
        Level = LogLevel.Warning,
        Message =
            "{policyKey} at {operationKey}: execution completed successfully, but too late (caller timed out after {timeoutSeconds} seconds)"
    )]
    public static partial void CompletedTaskExecutionTimeOut(
        this ILogger logger,
        string policyKey,
        string operationKey,
        double timeoutSeconds
    );

    /// <summary>
    /// The generator does not treat the Exception parameter as a template value; it attaches it as
    /// the entry's exception, so the stack trace is logged with the message.
    /// </summary>
    [LoggerMessage(
        EventId = 1004,
        Level = LogLevel.Error,
        Message = "{policyKey} at {operationKey}: execution timed out after {timeoutSeconds} seconds"
    )]
    public static partial void FaultedTaskExecutionTimeOut(
        this ILogger logger,
        Exception ex,
        string policyKey,
        string operationKey,
        double timeoutSeconds
    );

    [LoggerMessage(
        EventId = 1005,
        Level = LogLevel.Error,
        Message =
            "{policyKey} at {operationKey}: execution timed out after {timeoutSeconds} seconds, task cancelled"
    )]
    public static partial void CancelledTaskExecutionTimeOut(
        this ILogger logger,
        string policyKey,
        string operationKey,
        double timeoutSeconds
    );

    /// <summary>
    /// The template has no placeholders, but the Redis exception still reaches the log through the
    /// generator's exception slot.
    /// </summary>
    [LoggerMessage(
        EventId = 1006,
        Level = LogLevel.Warning,
        Message = "Redis cache timeout"
    )]
    public static partial void LogRedisCacheTimeout(
        this ILogger logger,
        StackExchange.Redis.RedisTimeoutException ex
    );

    /// <summary>
    /// The placeholders are capitalized and the parameters are not; the generator pairs them
    /// without regard to case.
    /// </summary>
    [LoggerMessage(
        EventId = 1007,
        Level = LogLevel.Error,
        Message = "Error calling Kubernetes API. Method: {Method}, StatusCode: {StatusCode}, Response: {Response}"
    )]
    public static partial void KubernetesApiRequestFailed(
        this ILogger logger,
        string method,
        HttpStatusCode statusCode,
        string response
    );

    /// <summary>
    /// Both flags print as True or False, so a call with (true, false) logs "TenantId (True) or
    /// AppId(False) is missing", meaning only the tenant was absent.
    /// </summary>
    [LoggerMessage(
        EventId = 1008,
        Level = LogLevel.Error,
        Message = "TenantId ({TenantIsMissing}) or AppId({AppIsMissing}) is missing"
    )]
    public static partial void AppOrTenantMissing(
        this ILogger logger,
        bool tenantIsMissing, bool appIsMissing
    );
}
