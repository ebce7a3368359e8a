/*
 * Immutable record pairing a volume name and mount path with a persistent volume claim name; equal
 * field values make requests compare equal.
 */
namespace UiPath.ProcessMining.Core.Migrations;

public record VolumeMountRequest(string Name, string MountPath, string PersistentVolumeClaimName);
