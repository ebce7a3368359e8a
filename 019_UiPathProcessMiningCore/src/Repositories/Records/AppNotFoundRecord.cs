/*
 * Declares an AppRecord subtype that adds no members, so callers can tell it apart by type.
 */
namespace UiPath.ProcessMining.Core.Repositories.Records;

public record AppNotFoundRecord : AppRecord;
