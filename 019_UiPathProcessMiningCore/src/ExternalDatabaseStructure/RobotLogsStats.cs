using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;

/// <summary>
/// Contains column definitions for the ROBOTLOGS table in the external Insights database.
/// </summary>
[ExcludeFromCodeCoverage]
public record RobotLogsTable() : ExternalTable("ROBOTLOGS")
{
    /// <summary>
    /// Column for the Job Key of the robot log. Column type: Guid?
    /// </summary>
    public ExternalColumn JobKey => new(this, "JOBKEY");

    /// <summary>
    /// Column for the Message of the robot log. Column type: string? (max 512 characters)
    /// </summary>
    public ExternalColumn Message => new(this, "MESSAGE");

    /// <summary>
    /// Column for the Last Modified of the robot log. Column type: DateTime?
    /// </summary>
    public ExternalColumn LastModified => new(this, "TIMESTAMP");

    /// <summary>
    /// Column for the Tenant Key of the robot log. Column type: Guid?
    /// </summary>
    public ExternalColumn TenantKey => new(this, "TENANTKEY");

    /// <summary>
    /// Column for the Organization Unit Id of the robot log. Column type: int?
    /// </summary>
    public ExternalColumn OrganizationUnitId => new(this, "ORGANIZATIONUNITID");

    /// <summary>
    /// Column for the Process Name of the robot log. Column type: string? (max 512 characters)
    /// </summary>
    public ExternalColumn ProcessName => new(this, "PROCESSNAME");
}

/// <summary>
/// Contains column definitions for the ROBOTLOGS_MESSAGE_COUNT table in the external Insights database.
/// </summary>
[ExcludeFromCodeCoverage]
public record RobotLogsMessageCount() : ExternalTable("ROBOTLOGS_MESSAGE_COUNT")
{
    /// <summary>
    /// Column for the Organization Unit Id of the robot log message count. Column type: int?
    /// </summary>
    public ExternalColumn OrganizationUnitId => new(this, Insights.RobotLogs.OrganizationUnitId.ColumnName);

    /// <summary>
    /// Column for the Process Name of the robot log message count. Column type: string? (max 512 characters)
    /// </summary>
    public ExternalColumn ProcessName => new(this, Insights.RobotLogs.ProcessName.ColumnName);

    /// <summary>
    /// Column for the Tenant Key of the robot log message count. Column type: Guid?
    /// </summary>
    public ExternalColumn TenantKey => new(this, Insights.RobotLogs.TenantKey.ColumnName);

    /// <summary>
    /// Column for the Number of Unique Messages of the robot log message count. Column type: int?
    /// </summary>
    public ExternalColumn NumberOfUniqueMessages => new(this, "NUMBER_OF_UNIQUE_MESSAGES");
}

/// <summary>
/// Contains column definitions for the AUTOMATIONTRACKER table in the external Insights database.
/// </summary>
[ExcludeFromCodeCoverage]
public record AutomationTracker() : ExternalTable("AUTOMATIONTRACKER")
{
    /// <summary>
    /// Column for the Tenant Key of the automation tracker. Column type: Guid?
    /// </summary>
    public ExternalColumn TenantKey => new(this, "TENANTKEY");

    /// <summary>
    /// Column for the Operation Id of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn OperationId => new(this, "OPERATIONID");

    /// <summary>
    /// Column for the Parent Operation of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn ParentOperation => new(this, "PARENTOPERATION");

    /// <summary>
    /// Column for the Transaction Name of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn TransactionName => new(this, "TRANSACTIONNAME");

    /// <summary>
    /// Column for the Transaction Id of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn TransactionId => new(this, "TRANSACTIONID");

    /// <summary>
    /// Column for the Attributes of the automation tracker. Column type: string?
    /// </summary>
    public ExternalColumn Attributes => new(this, "ATTRIBUTES");

    /// <summary>
    /// Column for the New Attributes of the automation tracker. Column type: string?
    /// </summary>
    public ExternalColumn NewAttributes => new(this, "NEW_ATTRIBUTES");

    /// <summary>
    /// Column for the Event Type of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn EventType => new(this, "EVENTTYPE");

    /// <summary>
    /// Column for the Timestamp of the automation tracker. Column type: DateTime?
    /// </summary>
    public ExternalColumn Timestamp => new(this, "TIMESTAMP");

    /// <summary>
    /// Column for the Reference of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn Reference => new(this, "REFERENCE");

    /// <summary>
    /// Column for the Operation Name of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn OperationName => new(this, "OPERATIONNAME");

    /// <summary>
    /// Column for the Object Type of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn ObjectType => new(this, "OBJECTTYPE");

    /// <summary>
    /// Column for the Object Key of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn ObjectKey => new(this, "OBJECTKEY");

    /// <summary>
    /// Column for the Interaction Type of the automation tracker. Column type: string? (max 255 characters)
    /// </summary>
    public ExternalColumn InteractionType => new(this, "INTERACTIONTYPE");
}

/// <summary>
/// Contains column definitions for the tenant_robotlogs CTE table in the external Insights database.
/// </summary>
[ExcludeFromCodeCoverage]
public record TenantRobotLogsCteLogMonitor() : ExternalTable("tenant_robotlogs")
{
    /// <summary>
    /// Column for the Message of the tenant_robotlogs CTE. Column type: string? (max 512 characters)
    /// </summary>
    public ExternalColumn Message => new(this, Insights.RobotLogs.Message.ColumnName);

    /// <summary>
    /// Column for the Last Modified of the tenant_robotlogs CTE. Column type: DateTime?
    /// </summary>
    public ExternalColumn LastModified => new(this, Insights.RobotLogs.LastModified.ColumnName);
}
