namespace Wellano.Rpc.Server;

/// <summary>
/// Holds the namespace that exchange files import; nothing of it is used.
/// </summary>
internal static class NamespaceMarker { }
