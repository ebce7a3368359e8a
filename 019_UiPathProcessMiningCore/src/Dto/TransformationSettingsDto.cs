/*
 * Immutable record carrying one flag telling whether Databricks is ready.
 */
namespace UiPath.ProcessMining.Core.Dto;

public record TransformationSettingsDto(bool DatabricksReady);
