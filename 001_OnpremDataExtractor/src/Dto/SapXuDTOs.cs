namespace OnpremDataExtractor.Dto;

/// <summary>
/// An SAP connection as the extraction server's /v1/connections/sap route takes it.
/// </summary>
public class SapXuConnectionPayload
{
    public string? Host { get; set; }
    public int InstanceNo { get; set; }
    public string? User { get; set; }
    public string? Password { get; set; }
    public string? Language { get; set; }
    public string? Client { get; set; }
}

public class SapXuListExtractionsResponse
{
    public List<SapExtraction>? Extractions { get; set; }
}

public class SapExtraction
{
    public string? Name { get; set; }
}

public class SapXuTableMetadataResponse
{
    public List<SapTableInfo>? Tables { get; set; }
}

public class SapXuTableFieldsMetadataResponse
{
    public string? TableName { get; set; }
    public List<SapXuTableField>? Fields { get; set; }
}

public class SapXuTableField
{
    public string? Name { get; set; }
}

/// <summary>
/// One line of an extraction's log.
/// </summary>
public class SapExtractionLogEntry
{
    public string? Message { get; set; }
}
