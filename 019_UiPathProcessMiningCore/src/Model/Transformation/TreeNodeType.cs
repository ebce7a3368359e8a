/*
 * Marks a tree node as a file or a folder, serialized by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.Transformation;

[JsonConverter(typeof(StringEnumConverter))]
public enum TreeNodeType
{
    File,
    Folder
}
