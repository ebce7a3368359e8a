/*
 * Plain data shapes for SAP extraction: connection settings, extraction requests that list tables
 * and their fields, and the state and logs of a finished extraction. Some classes describe a
 * connection-list response and others describe Xtract Universal connection and extraction
 * payloads. The classes hold data only and contain no logic. Members marked required must be set
 * in the object initializer when an instance is created.
 */
using System.ComponentModel.DataAnnotations;

namespace OnpremDataExtractor.Dto;

public class SapAzureConnectionConfig
{
    public required string Account { get; set; }
    public required string Token { get; set; }
    public required string Container { get; set; }
}

public class SapConnectionResponse
{
    /// <summary>
    /// The lowercase property names here and in XtractCoreConnection are the exact names a
    /// name-matching serializer binds to.
    /// </summary>
    public required List<XtractCoreConnection> connections { get; set; }
}

public class XtractCoreConnection
{
    public required string name { get; set; }
    public required string type { get; set; }
}

public class SapExtractionConfig
{
    /// <summary>
    /// Unless the caller overrides them, AppId and ExtractionName keep these test values.
    /// </summary>
    public string AppId { get; set; } = "TestAppId";
    public string ExtractionName { get; set; } = "Test Extraction";
    public List<SapTable>? Tables { get; set; }
    public string? ExtractionFilePath { get; set; }
    public string? AzureBlobUri { get; set; }
    public string? AzureBlobSasToken { get; set; }
    public string? FunctionModule { get; set; }
}

public class SapTable
{
    public string? Name { get; set; }
    public List<string>? Fields { get; set; }
}

public class SapExtractionLogsResponse
{
    public int RowCount { get; set; }
    /// <summary>
    /// Duration and StartedAt are kept as raw strings and are never parsed into time types.
    /// </summary>
    public required string Duration { get; set; }
    public required string State { get; set; }
    public required string WebServerLog { get; set; }
    public required string StartedAt { get; set; }
    public List<SapExtractionLogEntry>? LogEntries { get; set; }
}

public class SapTableInfo
{
    public string? Name { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// Fields is a single string here, unlike the list of field names in SapTable.
    /// </summary>
    public string? Fields { get; set; }
}

// Xtract Universal version DTOs

public class SapXuConnectionConfig
{
    public string? ConnectionName { get; set; }
    public SapXuConnectionPayload? ConnectionPayload { get; set; }

    public string? FunctionModule { get; set; }
}

public class SapXuExtractionConfig
{
    public required string Name { get; set; }
    /// <summary>
    /// Payload is neither required nor initialized, so it stays null until it is assigned.
    /// </summary>
    public SapXuExtractionPayload Payload { get; set; }
}

public class SapXuExtractionPayload
{
    public required string Table { get; set; }
    /// <summary>
    /// Where defaults to an empty string rather than null, so it always has a value.
    /// </summary>
    public string Where { get; set; } = "";
    public string? Source { get; set; }
    public string? Destination { get; set; }
    public List<string>? Columns { get; set; }
    public string? FolderPath { get; set; }
    public string? ResultName { get; set; }
    public string? FunctionModule { get; set; }
}
