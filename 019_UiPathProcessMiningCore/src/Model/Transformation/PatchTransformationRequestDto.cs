/*
 * Request body giving a tree node's type (file or folder) and its name.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core;

namespace UiPath.ProcessMining.Core.Model.Transformation;


public record PatchTransformationRequestDto(
    TreeNodeType Type,
    string Name);
