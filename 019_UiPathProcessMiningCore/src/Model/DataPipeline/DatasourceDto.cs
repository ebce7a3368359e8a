/*
 * Describes one input table of a data pipeline, read either from stored files or from a query.
 * CreateDatasourceDto carries the settings, and its FromQuery and FromFile factories fill the
 * required members for each source kind. The serialized "targetTable" value is computed on every
 * read from the source kind. DatasourceDto adds an id and a target connection on top of the same
 * settings.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UiPath.ProcessMining.Core.Services;
using ApplicationDataLocationProvider = UiPath.ProcessMining.Core.Services.ApplicationDataLocationProvider;
using UiPath.ProcessMining.Core.Services.DataMapping;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record CreateDatasourceDto
{
    public InputTableDatasourceType RawDatasourceType { get; init; }

    public required string DataSchema { get; init; }

    public required string DataLocation { get; init; }

    public required string SourceTable { get; init; }

    /// <summary>
    /// Computed on every read and serialized as "targetTable". For File, SourceTable is passed with
    /// the postfix list to PathUtils, so the name comes from the file name without a known
    /// extension. For Query, MappedTargetTable is used, with SourceTable as the fallback when it is
    /// null. Any other enum value throws, so serializing such a record fails.
    /// </summary>
    [System.Text.Json.Serialization.JsonPropertyName("targetTable")]
    public string NotReallyTargetTable 
    {
        get
        {
            var val = RawDatasourceType switch
            {
                InputTableDatasourceType.File 
                    => PathUtils.GetFileNameWithoutKnownExtension(
                        SourceTable, 
                        DataMappingUtils.UnsupportedSourceNamePostfixes),
                InputTableDatasourceType.Query 
                    => MappedTargetTable ?? SourceTable,
                _ => throw new SwitchExpressionException(RawDatasourceType)
            };
            return val;
        }
    }

    public required string MappedTargetTable { get; init; }

    public string TargetType { get; init; }

    public required string DataType { get; init; }

    public required string Version { get; init; }

    public required string Params { get; init; }
    
    public required string CleanupOptions { get; init; }

    public required string FilePrefix { get; init; }

    public PipelineIngestionInfoDto IngestionInfo { get; init; }

    public LoadType LoadType
    {
        get;
        init;
    }

    public ProcessingStage? ProcessingStage { get; init; } 

    /// <summary>
    /// Starts as an empty field list, so readers get a collection rather than null unless an
    /// initializer sets null.
    /// </summary>
    public DataMappingOptions DataMappingOptions { get; init; } = new([]);

    public ValidationType? ValidationType { get; init; }

    /// <summary>
    /// Defaults to true. FromQuery sets it to false, and FromFile keeps the default.
    /// </summary>
    public bool? IsMandatory { get; init; } = true;

    public string MappedSchema { get; init; }

    /// <summary>
    /// A query source has no file, so the location, source table and prefix are empty. targetTable
    /// supplies the target name through MappedTargetTable. The record starts as a full reload in
    /// the Waiting stage.
    /// </summary>
    public static CreateDatasourceDto FromQuery(
        string dataSchema,
        string targetTable,
        string parameters,
        string dataType)
    {
        return new CreateDatasourceDto
        {
            RawDatasourceType = InputTableDatasourceType.Query,
            DataSchema = dataSchema,
            DataLocation = string.Empty,
            SourceTable = string.Empty,
            MappedTargetTable = targetTable,
            TargetType = string.Empty,
            DataType = dataType,
            Version = "1",
            Params = parameters,
            CleanupOptions = string.Empty,
            FilePrefix = string.Empty,
            LoadType = LoadType.FullReload,
            IsMandatory = false,
            ProcessingStage = Model.DataPipeline.ProcessingStage.Waiting
        };
    }

    /// <summary>
    /// The blob container becomes DataLocation and its prefix becomes FilePrefix. LoadType and
    /// ProcessingStage keep their defaults, and the target name is derived from sourceTable.
    /// </summary>
    public static CreateDatasourceDto FromFile(
        string dataSchema,
        ApplicationDataLocationProvider.BlobLocationForAirflowDto dataLocation,
        string sourceTable)
    {
        return new CreateDatasourceDto
        {
            RawDatasourceType = InputTableDatasourceType.File,
            DataSchema = dataSchema,
            DataLocation = dataLocation.Container,
            SourceTable = sourceTable,
            MappedTargetTable = sourceTable,
            TargetType = string.Empty,
            DataType = "csv",
            Version = "1",
            Params = string.Empty,
            CleanupOptions = string.Empty,
            FilePrefix = dataLocation.Prefix,
        };
    }
}

public record DataMappingOptions(IReadOnlyCollection<MappingField> Fields);

public record PipelineIngestionInfoDto(string EventTimestamp, string EventTimestampFormat, string[] PrimaryKeys);

/// <summary>
/// All required members of the base record must still be set, along with TargetConnection.
/// </summary>
public record DatasourceDto : CreateDatasourceDto
{
    public DatasourceId Id { get; init; }
    public required string TargetConnection { get; init; }
}
