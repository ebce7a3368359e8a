/*
 * Returns the top-level tree nodes, with each folder's children nested inside it.
 */
using JsonSubTypes;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Model.Transformation;

public record TreeResponseDto(
    ICollection<TreeNodeDto> Tree);
