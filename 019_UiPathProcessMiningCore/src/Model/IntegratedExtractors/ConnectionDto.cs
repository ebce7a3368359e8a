/*
 * Immutable records that describe a connection and the tables extracted from it, where each table
 * may carry a field map, a key set and an incremental field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

/// <summary>
/// Count is a separate value from Value, and nothing here keeps it equal to the number of items in
/// Value.
/// </summary>
public record ConnectionTablesDto(IEnumerable<ConnectionTableDto> Value, int Count);

/// <summary>
/// Fields, Keys and IncrementalField default to null, not to empty collections, so callers must
/// handle null.
/// </summary>
public record ConnectionTableDto(
        string Name,
        IDictionary<string, ConnectionTableField> Fields = null,
        ISet<string> Keys = null,
        string IncrementalField = null
    );

public record ConnectionTableField(string Name, string DataType);

/// <summary>
/// Id is nullable, so a connection can be described without an identifier.
/// </summary>
public record ConnectionDto(
        ConnectionId? Id,
        ConnectionType Type,
        ConnectionStatus Status,
        /// <summary>
        /// The list of tables extracted from the connection
        /// </summary>
        ConnectionTablesDto Tables,
        string Name,
        /// <summary>
        /// Optional string for versioning.
        /// </summary>
        string Version
    );
