/*
 * Carries a file's ETag as a plain string, with no other file details.
 */
namespace UiPath.ProcessMining.Core.Model.Transformation;

public record FileEtagDetailsDto(string Etag);
