/*
 * Bundles app, tenant, build and stage identifiers with the build request, input and output
 * schemas, run options and a timestamp into one input record.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.Transformation;

namespace UiPath.ProcessMining.Core.Activities.Records;

/// <summary>
/// Session, datasink and project YAML may be null; every other value is declared non-nullable.
/// </summary>
public record BuiltActivityIn(AppId AppId,TenantId TenantId, BuildRequestDto BuildRequestDto, BuildId BuildId, StageId StageId,SessionDto? SessionDto,DatasinkDto? DatasinkDto, string InputSchema, string OutputSchema, Dictionary<string,string> DdbtRunOptions, DateTime TimeStamp, string? DbtProjectYaml);
