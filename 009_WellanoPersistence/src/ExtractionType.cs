namespace Wellano.Persistence;

/// <summary>
/// Types of extractions.
/// </summary>
public enum ExtractionType
{
    /// <summary>
    /// Unknown extraction type.
    /// </summary>
    Unknown,

    /// <summary>
    /// A table.
    /// </summary>
    Table,

    /// <summary>
    /// A BAPI.
    /// </summary>
    BAPI,

    /// <summary>
    /// An SAP query.
    /// </summary>
    Query,

    /// <summary>
    /// A Business Warehouse cube.
    /// </summary>
    BWCube,

    /// <summary>
    /// An Open Hub Service (OHS).
    /// </summary>
    OHS,

    /// <summary>
    /// A hierarchy.
    /// </summary>
    Hierarchy,

    /// <summary>
    /// A delta queue (DeltaQ).
    /// </summary>
    DeltaQ,

    /// <summary>
    /// A report.
    /// </summary>
    Report,

    /// <summary>
    /// A table or view join.
    /// </summary>
    TableJoin,

    /// <summary>
    /// An Operational Data Provider (ODP).
    /// </summary>
    ODP,

    /// <summary>
    /// A transaction.
    /// </summary>
    Transaction,

    /// <summary>
    /// Change Data Capture (CDC) enabled table.
    /// </summary>
    TableCDC,
    
    /// <summary>
    /// An extraction from an OData source.
    /// </summary>
    OData,
    
    /// <summary>
    /// An extraction from an ODP through OData.
    /// </summary>
    OdpOData,

    // Kinds that other versions' callers name.
    Preview,
    Scripting,
    CustomCode,
    Metadata,
    Metadata20,
    Metadata40,

    // Names the runtime's callers use (another version's vocabulary).
    None = Unknown,
    Bapi = BAPI,
    Cube = BWCube,
    Ohs = OHS,
    Odp = ODP,
    ODPOData = OdpOData,
}
