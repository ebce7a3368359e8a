using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Holds an export destination and the names of the tables to export. The parameterless constructor
/// leaves both values null, so object initializers can set them.
/// </summary>
public class TableExportConfig
{
    public TableExportConfig(string destination, List<string> tables)
    {
        Destination = destination;
        Tables = tables;
    }

    public TableExportConfig() : this(null, null)
    {
    }

    public string Destination { get; init; }

    public List<string> Tables { get; init; }
}
