namespace OnpremDataExtractor.Dto;

public class SqlServerConnectionConfig
{
    public required string Name { get; set; }
    public required string ConnectionString { get; set; }
}

/// <summary>
/// One SQL Server extraction run; with IncrementalLoad its tables load only what changed since the
/// last run recorded in the extraction history.
/// </summary>
public class SqlServerExtractionConfig
{
    public required string ExtractionName { get; set; }
    public required List<SqlTable> Tables { get; set; }
    public Uri? AzureBlobUri { get; set; }
    public bool IncrementalLoad { get; set; }
}

public class SqlTable
{
    public required string Name { get; set; }
    public string? DestinationName { get; set; }
    public List<string>? JoinedTables { get; set; }
    public List<string> Fields { get; set; } = [];
    public string Where { get; set; } = string.Empty;
    public string Join { get; set; } = string.Empty;
    public IncrementalLoadType IncrementalLoadType { get; set; }
    public string? PrimaryKey { get; set; }
    public string? Watermark { get; set; }
    public WatermarkType WatermarkType { get; set; }
    public string? WatermarkMinValue { get; set; }
}

public enum IncrementalLoadType
{
    None,
    Watermark,
    ChangeTracking
}

/// <summary>
/// Numerical watermarks go into the query as they are; the others are quoted.
/// </summary>
public enum WatermarkType
{
    String,
    Numerical
}

/// <summary>
/// Per table, the last watermark or change tracking version an extraction loaded.
/// </summary>
public class SqlServerExtractionHistory
{
    public Dictionary<string, string> TableWatermarks { get; set; } = new();
    public Dictionary<string, string> TableChangeTrackingVersion { get; set; } = new();
}
