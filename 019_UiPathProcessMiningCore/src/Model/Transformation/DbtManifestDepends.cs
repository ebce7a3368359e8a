/*
 * Holds the array of node identifiers listed as a manifest entry's dependencies.
 */
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Model.Transformation;

public record DbtManifestDepends(string[] Nodes);
