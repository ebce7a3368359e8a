namespace Wellano.Rpc.Server;

/// <summary>
/// Holds the namespace that exchange files import; its types (JsonPersistence, Readable,
/// WritingFormats, Writable of ExtractionExchanges.cs) are not in the build yet.
/// </summary>
internal static class NamespaceMarker { }
