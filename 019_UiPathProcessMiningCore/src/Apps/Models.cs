/*
 * Defines the records that app and data pipeline code pass around. Source and target credentials
 * each carry either a connection name or a connection string. A parameterized query and these
 * credentials make up the options for a pipeline task or a query data load. Extension methods sort
 * data source types into automation apps and importable/exportable apps.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using CsvHelper.Configuration.Attributes;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Versioning;
using TaskType = UiPath.ProcessMining.Core.Model.DataPipeline.DdagTaskType;

namespace UiPath.ProcessMining.Core.Apps;

public record SourceCredentials
{
    /// <summary>
    /// The private constructor is marked for JSON deserialization, so other code creates instances
    /// through the two factory methods.
    /// </summary>
    [JsonConstructor]
    private SourceCredentials(string sourceConnectionName, string sourceConnectionString)
    {
        // A null argument becomes an empty string, so a credential from either factory holds one
        // set value and one empty property instead of a null.
        SourceConnectionName = sourceConnectionName ?? string.Empty;
        SourceConnectionString = sourceConnectionString ?? string.Empty;
    }

    public string SourceConnectionName { get; init; }

    public string SourceConnectionString { get; init; }

    public static SourceCredentials FromConnectionName(string sourceConnectionName) =>
        new(sourceConnectionName, sourceConnectionString: null);

    public static SourceCredentials FromConnectionString(string sourceConnectionString) =>
        new(sourceConnectionName: null, sourceConnectionString);
}

public record TargetCredentials
{
    [JsonConstructor]
    private TargetCredentials(string targetConnectionName, string targetConnectionString)
    {
        TargetConnectionName = targetConnectionName ?? string.Empty;
        TargetConnectionString = targetConnectionString ?? string.Empty;
    }

    public string TargetConnectionName { get; init; } = string.Empty;
    public string TargetConnectionString { get; init; } = string.Empty;

    public static TargetCredentials FromConnectionName(string targetConnectionName) =>
        new(targetConnectionName, targetConnectionString: null);

    public static TargetCredentials FromConnectionString(string targetConnectionString) =>
        new(targetConnectionName: null, targetConnectionString);
}

public record ParameterizedQuery(IEnumerable<object> QueryArgs, string QueryText);

/// <summary>
/// Groups what a pipeline task needs: the query to run, credentials for both ends, and where the
/// result lands, given as a table name within a stage.
/// </summary>
public record DataPipelineTaskOptions(
    ParameterizedQuery QueryMetadata,
    SourceCredentials SourceCredentials,
    TargetCredentials TargetCredentials,
    string TargetTablename,
    StageId TargetLocation,
    TaskType TaskType);

public record QueryDataLoadParams(ParameterizedQuery QueryMetadata, SourceCredentials SourceCredentials);

public static class DataSourceTypeExt
{
    /// <summary>
    /// Returns true for exactly six source types; any other value, including Custom and
    /// Transactions, returns false.
    /// </summary>
    public static bool IsAutomationApp(this DataSourceType dataSourceType) =>
        dataSourceType is DataSourceType.Orchestrator or DataSourceType.RealTime or DataSourceType.AgenticAutomation
            or DataSourceType.Automation or DataSourceType.AutomationOrchestration or DataSourceType.ProcessOrchestration;

    /// <summary>
    /// Only Custom and Transactions qualify, so no type counts as both this and an automation app.
    /// </summary>
    public static bool IsImportableExportableApp(this DataSourceType dataSourceType) =>
        dataSourceType is DataSourceType.Custom or DataSourceType.Transactions;
}

public record DataSourceSettings(DataSourceType Type, string Argument);

public record UploadConnectionDto(AppId Id, DataWarehouseInfo Connection);
