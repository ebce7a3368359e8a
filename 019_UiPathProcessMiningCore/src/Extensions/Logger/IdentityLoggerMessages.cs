using Microsoft.Extensions.Logging;
using System;
using System.Net;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Extensions.Logger;

/// <summary>
/// Contains Identity specific log messages.
/// </summary>
public static partial class IdentityLoggerMessages
{
    /// <summary>
    /// Logs a user account id is not recognized as an acceptable id error.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="userId">User id</param>
    [LoggerMessage(EventId = 106, Level = LogLevel.Error, Message = "User {userId} has a bad account id")]
    public static partial void BadAccountIdUser(this ILogger logger, PrincipalId userId);

    /// <summary>
    /// Logs a bad organization id warning.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="organizationId">Organization id</param>
    /// <param name="tenantId">Tenant id</param>
    [LoggerMessage(EventId = 102, Level = LogLevel.Warning, Message = "Bad organization id {organizationId} (tenant {tenantId})")]
    public static partial void BadOrganizationId(this ILogger logger, string organizationId, TenantId tenantId);

    /// <summary>
    /// Logs a bad tenant id warning.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="tenantId">Tenant id</param>
    /// <param name="organizationId">Organization id</param>
    [LoggerMessage(EventId = 103, Level = LogLevel.Warning, Message = "Bad tenant id {tenantId} (organization {organizationId})")]
    public static partial void BadTenantId(this ILogger logger, TenantId tenantId, OrganizationId organizationId);

    /// <summary>
    /// Logs a retrieve user directory group error.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="ex">Exception</param>
    /// <param name="userId">User Id</param>
    [LoggerMessage(EventId = 107, Level = LogLevel.Error, Message = "Failure while retrieving DirectoryGroup information for user {userId}")]
    public static partial void FailureRetrievingDirectoryGroup(this ILogger logger, Exception ex, PrincipalId userId);

    /// <summary>
    /// Logs an organization not valid response warning.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="statusCode">Status code</param>
    /// <param name="organizationId">Organization id</param>
    /// <param name="tenantId">Tenant id</param>
    /// <param name="message">Message</param>
    /// <param name="response">Response</param>
    [LoggerMessage(EventId = 101, Level = LogLevel.Warning, Message = @"Invalid organization response:
                    StatusCode: {statusCode}
                    Organization: {organizationId}
                    Tenant: {tenantId}
                    Message: {message}
                    Response: {response}")]
    public static partial void InvalidOrganizationResponse(this ILogger logger, HttpStatusCode statusCode, OrganizationId organizationId, TenantId tenantId, string message, string response);

    /// <summary>
    /// Logs a tenant not available for audit error.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    [LoggerMessage(EventId = 109, Level = LogLevel.Error, Message = "No tenant available for audit")]
    public static partial void NoTenantForAudit(this ILogger logger);

    /// <summary>
    /// Logs a user not available for audit error.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    [LoggerMessage(EventId = 108, Level = LogLevel.Error, Message = "No user available for audit")]
    public static partial void NoUserForAudit(this ILogger logger);

    /// <summary>
    /// Logs a mismatch between the passed Tenant and the app passed tenant error.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="tenantId">Passed Tenant Id</param>
    /// <param name="appTenantId">Passed App Tenant Id</param>
    [LoggerMessage(EventId = 110, Level = LogLevel.Error, Message = "Passed Tenant {tenantId} and the passed apps tenant {appTenantId} do not match")]
    public static partial void TenantAndAppTenantMismatch(this ILogger logger, TenantId tenantId, TenantId appTenantId);
    
    /// <summary>
    /// Logs a tenant not in organization error.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="statusCode">Status code</param>
    /// <param name="organizationId">Organization id</param>
    /// <param name="tenantId">Tenant id</param>
    /// <param name="response">Response</param>
    [LoggerMessage(EventId = 104, Level = LogLevel.Error, Message = @"Tenant does not exist in organization:
                    StatusCode: {statusCode}
                    Organization: {organizationId}
                    Tenant: {tenantId}
                    Response: {response}")]
    public static partial void TenantDoesNotExistInOrganizationFromResponse(this ILogger logger, HttpStatusCode statusCode, OrganizationId organizationId,
        TenantId tenantId, string response);

    /// <summary>
    /// Log request to OMS has failed for some reason
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="statusCode">Status code</param>
    /// <param name="tenantId">Tenant id</param>
    /// <param name="organizationId">Organization id</param>
    [LoggerMessage(EventId = 111, Level = LogLevel.Information, Message = "Request to OMS failed with {statusCode} when trying to find Tenant Id {tenantId} in Organization Id {organizationId}")]
    public static partial void UnsuccesfulOMSResponse(this ILogger logger, HttpStatusCode statusCode, TenantId tenantId, OrganizationId organizationId);

    /// <summary>
    /// Logs a wrong service type response.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="serviceType">Wrong service type</param>
    [LoggerMessage(EventId = 112, Level = LogLevel.Warning, Message = "Wrong ServiceType {serviceType}")]
    public static partial void WrongServiceType(this ILogger logger, string serviceType);
}
