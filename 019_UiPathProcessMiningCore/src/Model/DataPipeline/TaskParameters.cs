/*
 * Declares the JSON-serialized parameter records for two pipeline tasks: running a dbt project and
 * loading data. Each property has an explicit snake_case JSON name, so renaming a C# property
 * leaves the wire format unchanged. LoadOptions can be built field by field or from an ingest
 * dynamic DAG context, which supplies all values except the load override and the datasource list.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Services.DataMapping;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline
{
    /// <summary>
    /// Identifies a dbt project by name and version and locates it by URL, file name, container and
    /// folder.
    /// </summary>
    public record RunDbtTaskParameters(
        [property: JsonPropertyName("dbt_project_name")] string DbtProjectName,
        [property: JsonPropertyName("dbt_project_version")] string DbtProjectVersion,
        [property: JsonPropertyName("dbt_project_url")] Uri DbtProjectUrl,
        [property: JsonPropertyName("dbt_project_file_name")] string DbtProjectFileName,
        [property: JsonPropertyName("dbt_project_container")] string DbtProjectContainer,
        [property: JsonPropertyName("dbt_project_folder")] string DbtProjectFolder
    );

    /// <summary>
    /// DatasourcesToBeLoaded is left out of the JSON only when it is null. OrganizationId is also
    /// nullable but is still written when null.
    /// </summary>
    public record LoadOptions(
        [property: JsonPropertyName("load_override")] LoadOverride LoadOverride,
        [property: JsonPropertyName("load_parameters")] LoadParams LoadParameters,
        [property: JsonPropertyName("application_id")] StageId ApplicationId,
        [property: JsonPropertyName("tenant_id")] TenantId TenantId,
        [property: JsonPropertyName("operation_id")] PipelineOperationId OperationId,
        [property: JsonPropertyName("organization_id")] OrganizationId? OrganizationId,
        [property: JsonPropertyName("input_dataset_id")] DatasetId InputDatasetId,
        [property: JsonPropertyName("datasources_to_be_loaded")]
        [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        IEnumerable<DatasourceId>? DatasourcesToBeLoaded,
        [property: JsonPropertyName("app_type_key")] string AppTypeKey,
        [property: JsonPropertyName("load_data_mapping")] IEnumerable<DataMappingTable> LoadDataMapping) : IPipelineTaskParams
    {
        /// <summary>
        /// File location, format and format options come from IngestParams, and the fourth
        /// LoadParams argument is always a new empty dictionary. The identifiers come from
        /// AppContext.
        /// </summary>
        public LoadOptions(DynamicDags.IngestDynamicDagContext context, LoadOverride loadOverride, IEnumerable<DatasourceId>? datasourcesToBeLoaded)
            : this(loadOverride, new LoadParams(context.IngestParams.FileLocation, context.IngestParams.FileFormat, context.IngestParams.FileFormatOptions, new Dictionary<string, string>()),
                context.AppContext.StageId, context.AppContext.TenantId, context.AppContext.OperationId, context.AppContext.OrganizationId, context.AppContext.InputDatasetId,
                datasourcesToBeLoaded, context.IngestParams.AppTypeKey, context.IngestParams.DataMappingTables) { }

        /// <summary>
        /// Fixed to Load so that callers working through IPipelineTaskParams can tell which task
        /// these options belong to.
        /// </summary>
        public DdagTaskType Type => DdagTaskType.Load;
    }
}
