namespace Wellano.Rpc.Communication;

/// <summary>
/// Holds the namespace that 020 XuExtractionExchanges imports; nothing of it is used yet.
/// </summary>
internal static class NamespaceMarker { }
