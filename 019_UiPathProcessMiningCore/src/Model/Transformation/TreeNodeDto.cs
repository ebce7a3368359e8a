/*
 * Models a file tree for JSON. An abstract node holds a path and a type, files are leaves, and
 * folders hold child nodes, so the tree can nest to any depth.
 */
using JsonSubTypes;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Model.Transformation;

/// <summary>
/// When deserializing, JsonSubtypes reads Type to choose FileTreeNodeDto or FolderTreeNodeDto.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), nameof(TreeNodeDto.Type))]
[JsonSubtypes.KnownSubTypeAttribute(typeof(FileTreeNodeDto), TreeNodeType.File)]
[JsonSubtypes.KnownSubTypeAttribute(typeof(FolderTreeNodeDto), TreeNodeType.Folder)]
[KnownType(typeof(FileTreeNodeDto))]
[KnownType(typeof(FolderTreeNodeDto))]
public abstract record TreeNodeDto(
    string Path,
    TreeNodeType Type)
{
    /// <summary>
    /// Takes the last path segment, so "models/orders.sql" gives "orders.sql".
    /// </summary>
    public string Name => System.IO.Path.GetFileName(Path);
}

public record FileTreeNodeDto(string Path) : TreeNodeDto(Path, TreeNodeType.File);

public record FolderTreeNodeDto(
    string Path,
    ICollection<TreeNodeDto> Contents) : TreeNodeDto(Path, TreeNodeType.Folder);
