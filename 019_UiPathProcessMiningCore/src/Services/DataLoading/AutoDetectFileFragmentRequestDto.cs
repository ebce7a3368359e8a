/*
 * Request records for auto-detection: a base with optional parse settings and fields, and a
 * derived record adding required raw file text.
 */
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Services.DataMapping;

namespace UiPath.ProcessMining.Core.Services.DataLoading;

public record AutoDetectRequestBaseDto
{
    public SourceSettings? CsvFileParseSettings { get; init; }
    /// <summary>
    /// Defaults to an empty collection when not set in the initializer.
    /// </summary>
    public IReadOnlyCollection<MappingField> Fields { get; init; } = [];
}

public record AutoDetectFileFragmentRequestDto: AutoDetectRequestBaseDto
{
    public required string FileContent { get; init; }
}
