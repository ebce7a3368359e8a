/*
 * Holds a full SAS URI alongside its account, container and signature.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record SasUriInfo(string FullUri, string Account, string Container, string Signature);
