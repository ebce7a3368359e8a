/*
 * Holds the table mappings for a load; Newtonsoft requires Tables in the JSON, and UseInLoad
 * defaults to false.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Services.DataMapping;

public record DataMappingDto
{
    [JsonRequired]
    public IEnumerable<DataMappingTable> Tables { get; init; } = [];

    public bool UseInLoad { get; init; } = false;
}
