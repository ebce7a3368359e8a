/*
 * Holds a datasource's file format and its options, serialized under snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Services.DataMapping;

public record DatasourceParams(
    [property: JsonProperty("file_format")] string FileFormat,
    [property: JsonProperty("file_format_options")] FileFormatOptions FileFormatOptions);
