namespace UiPath.ProcessMining.Contracts.Pmt.Tables.ProcessMetadata;

/// <summary>
/// The kind of record stored in the process metadata table.
/// </summary>
public enum MetadataType
{
    PROCESS_MODEL
}
