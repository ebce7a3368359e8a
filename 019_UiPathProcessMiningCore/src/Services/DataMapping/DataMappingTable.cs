/*
 * Describes one mapped table by its source and target names, optional source settings and its
 * fields, and builds an anonymous summary of table and column names.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.Services.DataMapping;

public record DataMappingTable
{
    [JsonRequired]
    public required string SourceName { get; init; }
    [JsonRequired]
    public required string TargetName { get; init; }
    public SourceType? Source { get; init; }
    public SourceSettings? SourceSettings { get; set; }
    public bool? IsMandatory { get; init; }
    public ValidationType? ValidationType { get; init; }
    public IReadOnlyCollection<MappingField> Fields { get; set; } = [];

    public object TableAndColumnsInfo() =>
        new {
            Table = TargetName ?? SourceName,
            Columns = Fields
                .Select(f => new {
                    Column = f.TargetName ?? f.SourceName,
                })
        };
}
